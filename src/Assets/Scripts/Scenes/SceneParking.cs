/*
 * Runs the parking scene's puzzle chain, from unlocking the truck's motor and feeding it the eyes,
 * through the fuel tank key and energy jar, to the doorman chase and the fly on the pillar. Each
 * step's handler checks the boolean progress flags, sets its own flag and writes it to
 * GameSaveSystem under the matching key. Initialize reloads every flag with a default of false and
 * replays the visible results of finished steps. It reads references that Start looks up by
 * Identity name, so Start must run first. The static IsPushBakhtak property and instance let the
 * chase reach PushBakhtak once the player stands on waypoint "5".
 */
using Spine;
using UnityEngine;

internal class SceneParking : SceneScript
{
	/// <summary>
	/// Only assigned when still null, so it holds the first SceneParking whose Start runs; the
	/// IsPushBakhtak setter calls PushBakhtak through it.
	/// </summary>
	private static SceneParking instance = null;

	/// <summary>
	/// Save keys, one per progress flag; each is written when its step completes and read back in
	/// Initialize.
	/// </summary>
	private const string InMotorUnit_Key = "InMotorUnit";

	private const string UnlockMotor_Key = "UnlockMotor";

	private const string DialogAfterCapoot_Key = "DialogAfterCapoot";

	private const string FirstEyeOnCapoot_Key = "FirstEyeOnCapoot";

	private const string OpenCapoot_Key = "OpenCapoot";

	private const string ReleaseMotor_Key = "ReleaseMotor";

	private const string GetFuelTankKey_Key = "GetFuelTankKey";

	private const string UseFuelTankKey_Key = "UseFuelTankKey";

	private const string GetEmptyJar_Key = "GetEmptyJar";

	private const string GetEnergyJar_Key = "GetEnergyJar";

	private const string UseEnergyJar_Key = "UseEnergyJar";

	/// <summary>
	/// Backed by a static field, so the value is shared through the class rather than held by one
	/// scene object. Setting it to true while the player's current waypoint is "5" runs the push at
	/// once; setting it true elsewhere only records the flag.
	/// </summary>
	public static bool IsPushBakhtak
	{
		get
		{
			return SceneParking.isPushBakhtak;
		}
		set
		{
			SceneParking.isPushBakhtak = value;
			if (SceneParking.isPushBakhtak && GameController.Player.Movement.CurrentWaypointName == "5")
			{
				SceneParking.instance.PushBakhtak();
			}
		}
	}

	/// <summary>
	/// "Truck" is fetched twice: once as an AnimationController for clips and once as a
	/// SkeletonAnimation to find its "lock" slot. The bike starts hidden and is shown only when the
	/// motor is released.
	/// </summary>
	private void Start()
	{
		this.doorman = Identity.GetObject<ParkingDoorman>("Doorman", false);
		this.mamali = Identity.GetObject<Mamali>("Mamali", false);
		this._truckAnim = Identity.GetObject<AnimationController>("Truck", false);
		this.motorLockSlot = Identity.GetObject<SkeletonAnimation>("Truck", false).skeleton.FindSlot("lock");
		this._capoot = Identity.GetObject<Transform>("Capoot", false);
		this._fuelTankDoor = Identity.GetObject<Transform>("FuelTankDoor", false);
		this._fuelTankKey = Identity.GetObject<Transform>("FuelTankKey", false);
		this._emptyJar = Identity.GetObject<Transform>("EmptyJar", false);
		this._energyJar = Identity.GetObject<Transform>("EnergyJar", false);
		this._bike = Identity.GetObject<Transform>("Bike", false);
		this._bike.gameObject.SetActive(false);
		this._pillar = Identity.GetObject<Transform>("Pillar", false);
		this._fly = Identity.GetObject<Transform>("Fly", true);
		if (instance == null)
		{
			instance = this;
		}
	}

	/// <summary>
	/// The sender recorded on the PopUp is the scene object the popup belongs to: the capoot, the
	/// fuel tank door or the fly's first child.
	/// </summary>
	private void OpenPopup(string Name, Transform Sender)
	{
		ResourcesManager.LoadPopup(Name, null).GetComponent<PopUp>().sender = Sender;
	}

	/// <summary>
	/// Each dialog start hook calls Talk on its speaker, and the matching end hook returns that
	/// speaker to Idle.
	/// </summary>
	private void PlayerDialogStart()
	{
		GameController.Player.Talk(true);
	}

	private void PlayerDialogEnd(string NextName)
	{
		GameController.Player.Idle(false);
	}

	private void MamaliDialogStart()
	{
		this.mamali.Talk();
	}

	private void MamaliDialogEnd(string NextName)
	{
		this.mamali.Idle();
	}

	private void DoormanDialogStart()
	{
		this.doorman.Talk();
	}

	private void DoormanDialogEnd()
	{
		this.doorman.Idle();
	}

	/// <summary>
	/// Returns early once the flag is set, so the save write happens at most once while it stays
	/// true.
	/// </summary>
	private void InMotorUnit()
	{
		if (this._inMotorUnit)
		{
			return;
		}
		this._inMotorUnit = true;
		GameSaveSystem.Instance.SetBool(InMotorUnit_Key, this._inMotorUnit);
	}

	private void MotorUnitMonologue()
	{
	}

	/// <summary>
	/// Leaves the unlock state change to UnlockMotorMonoDialogue, then removes hint "53" and plays
	/// dialog entry 0 without a completion callback.
	/// </summary>
	private void UseWrenchOverLock()
	{
		this.UnlockMotorMonoDialogue();
		MonoBehaviourInstance<HintSystem>.Instance.RemoveHint("53");
		MonoBehaviourSingleton<DialogManager>.Instance.Play(0, null);
	}

	/// <summary>
	/// Hides the lock by setting the Spine slot's alpha to 0; Initialize restores the alpha from
	/// the saved flag (0 when unlocked, 1 otherwise). It also arms the capoot to accept "DirtyEye".
	/// </summary>
	private void UnlockMotorMonoDialogue()
	{
		this.motorLockSlot.A = 0f;
		this._unlockMotor = true;
		this._capoot.GetComponent<InventoryUseTarget>().ItemToUse = "DirtyEye";
		GameSaveSystem.Instance.SetBool(UnlockMotor_Key, this._unlockMotor);
	}

	private void Truck_BodyInteract()
	{
		MonoBehaviourSingleton<DialogManager>.Instance.Play(0, null);
	}

	private void DialogAfterCapoot()
	{
		this._dialogAfterCapoot = true;
		GameSaveSystem.Instance.SetBool(DialogAfterCapoot_Key, this._dialogAfterCapoot);
	}

	private void GotoMainhallAnimation()
	{
	}

	/// <summary>
	/// Deletes the eye from the inventory before anything else. At waypoint "7" the truck plays
	/// "Eat" and then "Idle". Anywhere else, _eye is raised and the player walks to "7", and
	/// OnFrontTruck plays the same sequence the next time it runs with _eye set.
	/// </summary>
	private void EyeOnCapoot()
	{
		MonoBehaviourInstance<Inventory>.Instance.DeleteItem("DirtyEye");
		if (GameController.Player.Movement.CurrentWaypointName == "7")
		{
			this._truckAnim.PlayClip("Eat").Complete(delegate
			{
				this._truckAnim.PlayClip("Idle", true);
			});
			this.FirstEyeDialog();
		}
		else
		{
			this._eye = true;
			GameController.Player.Movement.MoveToWaypoint("7");
		}
	}

	/// <summary>
	/// Consumes deferred requests. Each flag is cleared before its animation starts, so a second
	/// call does nothing, and both sequences start in one call if both flags were set.
	/// </summary>
	private void OnFrontTruck()
	{
		if (this._eye)
		{
			this._eye = false;
			this._truckAnim.PlayClip("Eat").Complete(delegate
			{
				this._truckAnim.PlayClip("Idle", true);
			});
			this.FirstEyeDialog();
		}
		if (this._dirtyEye)
		{
			this._dirtyEye = false;
			this._truckAnim.PlayClip("EatDirty").Complete(delegate
			{
				this._truckAnim.PlayClip("OpenCapoot", true).Complete(delegate
				{
					this.OpenPopup("CaputMachinePopUp", this._capoot);
				});
			});
		}
	}

	/// <summary>
	/// Records only the first feeding. On reload, Initialize uses this flag to switch the capoot's
	/// target item to "CrapBucket_DirtyEye" and its message to "DirtyEyeOnCapoot".
	/// </summary>
	private void FirstEyeDialog()
	{
		if (this._firstEyeOnCapoot)
		{
			return;
		}
		this._firstEyeOnCapoot = true;
		GameSaveSystem.Instance.SetBool(FirstEyeOnCapoot_Key, this._firstEyeOnCapoot);
	}

	/// <summary>
	/// Ignored once the capoot is open. At waypoint "7" it chains "EatDirty", then "OpenCapoot",
	/// then opens CaputMachinePopUp with the capoot as sender. Elsewhere it defers through
	/// _dirtyEye and walks the player to "7".
	/// </summary>
	private void DirtyEyeOnCapoot()
	{
		if (this._openCapoot)
		{
			return;
		}
		if (GameController.Player.Movement.CurrentWaypointName == "7")
		{
			this._truckAnim.PlayClip("EatDirty").Complete(delegate
			{
				this._truckAnim.PlayClip("OpenCapoot", true).Complete(delegate
				{
					this.OpenPopup("CaputMachinePopUp", this._capoot);
				});
			});
		}
		else
		{
			this._dirtyEye = true;
			GameController.Player.Movement.MoveToWaypoint("7");
		}
	}

	/// <summary>
	/// Guarded by _releaseMotor, which is set at the end, so a repeated call returns early. The
	/// truck clips start after a 2-second delay while ReleaseMotorDialog plays at once. The bike
	/// appears only after "ReleaseMotor" completes, but the flags are saved immediately, so a
	/// reload goes straight to the "ReleaseMotor" clip with the bike shown.
	/// </summary>
	private void Truck_BodyPopupDone()
	{
		if (this._releaseMotor)
		{
			return;
		}
		MonoBehaviourSingleton<MonolougeSystem>.Instance.Show("Done", false, null);
		this._openCapoot = true;
		GameSaveSystem.Instance.SetBool(OpenCapoot_Key, this._openCapoot);
		MonoBehaviourInstance<Inventory>.Instance.DeleteItem("CrapBucket_DirtyEye");
		base.DelayedCall(2f, delegate
		{
			this._truckAnim.PlayClip("SwitchOn").Complete(delegate
			{
				this._truckAnim.PlayClip("ReleaseMotor", true).Complete(delegate
				{
					this._bike.gameObject.SetActive(true);
				});
			});
		});
		this.ReleaseMotorDialog();
		this._releaseMotor = true;
		GameSaveSystem.Instance.SetBool(ReleaseMotor_Key, this._releaseMotor);
	}

	private void ReleaseMotorDialog()
	{
		MonoBehaviourSingleton<DialogManager>.Instance.Play(1, null);
	}

	private void CarBodyInteract()
	{
		if (!this._releaseMotor)
		{
			return;
		}
		if (this._useFuelTankKey)
		{
			return;
		}
	}

	/// <summary>
	/// The first call plays dialog 9. Its callback saves SceneMainHall.TalkedToGaurd_Key as true
	/// unless the fuel tank key is already held. Every later call plays dialog 3. Hint "61" is
	/// removed in both cases.
	/// </summary>
	private void KeyBoxInteract()
	{
		if (!this._keyBoxDialogPlayed)
		{
			MonoBehaviourSingleton<DialogManager>.Instance.Play(9, delegate
			{
				if (!this._getFuelTankKey)
				{
					GameSaveSystem.Instance.SetBool(SceneMainHall.TalkedToGaurd_Key, true);
				}
			});
			this._keyBoxDialogPlayed = true;
		}
		else if (this._keyBoxDialogPlayed)
		{
			MonoBehaviourSingleton<DialogManager>.Instance.Play(3, null);
		}
		MonoBehaviourInstance<HintSystem>.Instance.RemoveHint("61");
	}

	/// <summary>
	/// Reached through the doorman's use target, which Initialize's listener sets to
	/// "ReportOnDoorman" when "Report" is selected. It gives the key item, hides the key object,
	/// plays dialog 5, saves the flag and clears hint "63".
	/// </summary>
	private void ReportOnDoorman()
	{
		MonoBehaviourInstance<Inventory>.Instance.AddItem("Key", "InvSwitch", string.Empty, "InvSwitch");
		this._fuelTankKey.gameObject.SetActive(false);
		MonoBehaviourSingleton<DialogManager>.Instance.Play(5, null);
		this._getFuelTankKey = true;
		GameSaveSystem.Instance.SetBool(GetFuelTankKey_Key, this._getFuelTankKey);
		MonoBehaviourInstance<HintSystem>.Instance.RemoveHint("63");
	}

	/// <summary>
	/// Plays dialog 4 and changes no progress state, so the wrong report can be tried again.
	/// </summary>
	private void WrongReportOnDoorman()
	{
		MonoBehaviourSingleton<DialogManager>.Instance.Play(4, null);
	}

	/// <summary>
	/// Disables only the door's renderer, so the object stays active. Initialize repeats this on
	/// reload when the key has been both taken and used.
	/// </summary>
	private void KeyOnFuelTank()
	{
		this._fuelTankDoor.GetComponent<MeshRenderer>().enabled = false;
		MonoBehaviourSingleton<MonolougeSystem>.Instance.Show("Done", false, null);
		this._useFuelTankKey = true;
		GameSaveSystem.Instance.SetBool(UseFuelTankKey_Key, this._useFuelTankKey);
	}

	private void EnergyDialog()
	{
		if (!this._getEmptyJar)
		{
			this.NotGetEmptyJar();
		}
	}

	private void NotGetEmptyJar()
	{
	}

	/// <summary>
	/// Adds the empty jar under item key "EmptyEnergyJar", which TankDoorPopupDone later deletes.
	/// </summary>
	private void EmptyJarInteract()
	{
		MonoBehaviourInstance<Inventory>.Instance.AddItem("EmptyEnergyJar", string.Empty, string.Empty, "InvEmtyJar");
		this._emptyJar.gameObject.SetActive(false);
		this._getEmptyJar = true;
		GameSaveSystem.Instance.SetBool(GetEmptyJar_Key, this._getEmptyJar);
	}

	/// <summary>
	/// Three gates, checked in order: the tank must be unlocked, the empty jar held (otherwise
	/// NotGetEmptyJar runs), and the energy jar not yet taken. Only then does WackaMolePopup open
	/// with the tank door as sender.
	/// </summary>
	private void TankDoorInteract()
	{
		if (!this._useFuelTankKey)
		{
			return;
		}
		if (!this._getEmptyJar)
		{
			this.NotGetEmptyJar();
			return;
		}
		if (this._getEnergyJar)
		{
			return;
		}
		this.OpenPopup("WackaMolePopup", this._fuelTankDoor);
	}

	/// <summary>
	/// Swaps "EmptyEnergyJar" for "EnergyJar" in the inventory, hides the jar object and enables
	/// the bike's collider; Initialize re-enables that collider when the flag is saved.
	/// </summary>
	private void TankDoorPopupDone()
	{
		MonoBehaviourInstance<Inventory>.Instance.DeleteItem("EmptyEnergyJar");
		MonoBehaviourInstance<Inventory>.Instance.AddItem("EnergyJar", string.Empty, string.Empty, "InvJar");
		this._energyJar.gameObject.SetActive(false);
		this._bike.GetComponent<BoxCollider>().enabled = true;
		MonoBehaviourSingleton<MonolougeSystem>.Instance.Show("Done", false, null);
		this._getEnergyJar = true;
		GameSaveSystem.Instance.SetBool(GetEnergyJar_Key, this._getEnergyJar);
	}

	/// <summary>
	/// Puts Mamali under scripted control while she walks to waypoint "11". Her facing is the sign
	/// of her x minus the target x: at x=20 with a target at x=5 it is 1, and equal x gives 0. On
	/// arrival she faces 1, plays Fix1 and then Fix2, then starts Fix3 and hands control back.
	/// </summary>
	private void UseJarOnMotor()
	{
		this.mamali.Manual = true;
		this._useEnergyJar = true;
		GameSaveSystem.Instance.SetBool(UseEnergyJar_Key, this._useEnergyJar);
		Vector3 position = GameController.Player.Movement.GetWaypoint("11").transform.position;
		this.mamali.Direction = System.Math.Sign(this.mamali.transform.position.x - position.x);
		this.mamali.WalkTo(position.x, position.y, delegate
		{
			this.mamali.Direction = 1;
			this.mamali.PlayClip("Fix1").Complete(delegate
			{
				this.mamali.PlayClip("Fix2").Complete(delegate
				{
					this.mamali.PlayClip("Fix3");
					this.mamali.Manual = false;
				});
			});
		});
	}

	private void MamaliJarOnMotorDialog()
	{
	}

	private void DoorManChameleonAnimation()
	{
	}

	/// <summary>
	/// Removes hint "67" first, then requires both the fuel tank key and the used energy jar before
	/// playing dialog 6.
	/// </summary>
	private void DoormanInteract()
	{
		MonoBehaviourInstance<HintSystem>.Instance.RemoveHint("67");
		if (!this._getFuelTankKey)
		{
			return;
		}
		if (!this._useEnergyJar)
		{
			return;
		}
		MonoBehaviourSingleton<DialogManager>.Instance.Play(6, delegate
		{
			// If the player already stands on waypoint "5", the push runs here; otherwise the
			// chase's arrival callback sets the flag again at "5".
			SceneParking.IsPushBakhtak = true;
			this.MamaliDoormanDialog();
		});
	}

	/// <summary>
	/// Nested callbacks fix the order: Lati1 while moving to (50, -42), then Lati2, dialog 7,
	/// Lati3, dialog 8, then the escape. The trailing RemoveHint runs as soon as the chain starts,
	/// not when it ends.
	/// </summary>
	private void MamaliDoormanDialog()
	{
		this.mamali.Manual = true;
		this.mamali.PlayClip("Lati1", true);
		this.mamali.MoveTo(50f, -42f, delegate
		{
			this.mamali.PlayClip("Lati2", delegate
			{
				MonoBehaviourSingleton<DialogManager>.Instance.Play(7, delegate
				{
					this.mamali.PlayClip("Lati3", delegate
					{
						MonoBehaviourSingleton<DialogManager>.Instance.Play(8, delegate
						{
							this.doorman.GoToFuckThem();
							// Input stays disabled through the escape; PushBakhtak re-enables it
							// once the player lands on "4B".
							InputManager.SetAllowAll(false);
							GameController.Player.ChangePlayerAnimationSet("Parking");
							GameController.Player.Movement.movementSpeed = 9f;
							GameController.Player.Movement.Direction = -1;
							GameController.Player.PlayClip("Fear", false);
							this.mamali.PlayClip("Rid", delegate
							{
								MonoBehaviourInstance<CameraController>.Instance.Manual = true;
								this.mamali.Direction = -1;
								this.mamali.PlayClip("Run", true);
								// The player runs to waypoint "5" at speed 8, and setting
								// IsPushBakhtak on arrival triggers PushBakhtak, since the player
								// is at "5".
								GameController.Player.PlayClip("StartRun", false).Complete(delegate
								{
									GameController.Player.PlayClip("Run", true);
									GameController.Player.Movement.MoveTo(GameController.Player.Movement.GetWaypoint("5").transform.position, 8f, delegate
									{
										GameController.Player.PlayClip("FearIdle", true);
										SceneParking.IsPushBakhtak = true;
									});
								});
								// Runs alongside the player's run. When Mamali reaches (191, -43),
								// every listed numbered waypoint except "5" is disabled and "4A"
								// and "4B" are enabled. Waypoint "5"'s left move clip then becomes
								// "DodgeForward".
								this.mamali.MoveTo(191f, -43f, delegate
								{
									GameController.Player.Movement.SetWaypointActive(false, new string[]
									{
										"0",
										"1",
										"2",
										"3",
										"4",
										"6",
										"7",
										"8",
										"9",
										"10",
										"11",
										"12",
										"13",
										"14",
										"15",
										"16",
										"17",
										"18"
									});
									GameController.Player.Movement.SetWaypointActive(true, new string[]
									{
										"4A",
										"4B"
									});
									GameController.Player.Movement.GetWaypoint("5").CustomMoveAnimation.Left.ClipName = "DodgeForward";
									this.MamaliBackToWall();
								});
								// Scheduled 9 seconds after the Rid clip completes, independent of
								// either character's arrival.
								base.DelayedCall(9f, delegate
								{
									MonoBehaviourInstance<CameraController>.Instance.MoveTo(153.109f, -23f, 7f);
								});
							});
						});
					});
				});
			});
		});
		MonoBehaviourInstance<HintSystem>.Instance.RemoveHint("67");
	}

	/// <summary>
	/// Repeats BackToWall1 then BackToWall2 indefinitely by calling itself from the last callback.
	/// </summary>
	private void MamaliBackToWall()
	{
		this.mamali.Direction = 1;
		this.mamali.PlayClip("BackToWall1", delegate
		{
			this.mamali.PlayClip("BackToWall2", delegate
			{
				this.MamaliBackToWall();
			});
		});
	}

	private void OstadSamuariInScene()
	{
	}

	/// <summary>
	/// Uses the fly's first child as the popup sender, so _fly needs at least one child.
	/// </summary>
	private void FlyInteract()
	{
		Messenger.Broadcast("GetFlyByPlayer", false);
		this.OpenPopup("TapTapFlyPopup", this._fly.GetChild(0));
	}

	/// <summary>
	/// The close and fail outcomes both broadcast "FlyScape", so either one makes the fly escape
	/// the same way.
	/// </summary>
	private void FlyPopupClosed()
	{
		Messenger.Broadcast("FlyScape", false);
	}

	private void FlyPopupFail()
	{
		Messenger.Broadcast("FlyScape", false);
	}

	/// <summary>
	/// Enables the pillar's collider for FlyOnPillar and clears IsPushBakhtak, so a later
	/// PushBakhtak call returns early. It then walks the player back to waypoint "5" at speed 10.
	/// </summary>
	private void FlyPopupDone()
	{
		this._pillar.GetComponent<BoxCollider>().enabled = true;
		MonoBehaviourInstance<Inventory>.Instance.AddItem("UnconsciousFly", string.Empty, string.Empty, "InvFly");
		this._fly.GetComponent<ParkingFly>().Entangle();
		SceneParking.IsPushBakhtak = false;
		GameController.Player.Movement.Direction = 1;
		GameController.Player.Walk();
		GameController.Player.Movement.MoveTo(GameController.Player.Movement.GetWaypoint("5").transform.position, 10f, delegate
		{
			GameController.Player.Idle(false);
		});
		Messenger.Broadcast("FlyInInventory", false);
		Identity.GetObject<Transform>("Chameleon", false).GetComponent<Chameleon>().PlayIdle();
	}

	/// <summary>
	/// Disables the pillar's collider again so the fly can be placed only once, then releases it at
	/// the pillar's position.
	/// </summary>
	private void FlyOnPillar()
	{
		this._pillar.GetComponent<BoxCollider>().enabled = false;
		this._fly.GetComponent<ParkingFly>().ReleaseOnPillar(this._pillar.position);
	}

	private void ElevatorHandler()
	{
		SceneLoader.LoadLevel(Constants.Scene_Elevator);
	}

	/// <summary>
	/// Both characters play "Push". After 0.6 seconds the player moves to "4B" at speed 30. On
	/// arrival the player is unlocked, the current waypoint is set to "4B" by hand, DoormanBody's
	/// Brain is enabled and input is allowed again.
	/// </summary>
	private void PushBakhtak()
	{
		if (!SceneParking.IsPushBakhtak)
		{
			return;
		}
		this.mamali.PlayClip("Push");
		GameController.Player.Movement.Direction = -1;
		GameController.Player.PlayClip("Push", false);
		base.DelayedCall(0.6f, delegate
		{
			GameController.Player.Movement.MoveTo(GameController.Player.Movement.GetWaypoint("4B").transform.position, 30f, delegate
			{
				GameController.Player.Locked = false;
				GameController.Player.Movement.CurrentWaypointName = "4B";
				Identity.GetObject("DoormanBody", false).GetComponent<Brain>().enabled = true;
				InputManager.SetAllowAll(true);
			});
		});
	}

	private void Eye2BinCombinPopUpComplete()
	{
		MonoBehaviourSingleton<MonolougeSystem>.Instance.Show("Done", false, null);
		MonoBehaviourInstance<HintSystem>.Instance.RemoveHint("59");
	}

	/// <summary>
	/// Preloads the three popups, places the player at waypoint "17", loads every flag and then
	/// restores each finished step's visible result.
	/// </summary>
	public override void Initialize()
	{
		ResourcesManager.LoadPopupPrefab(new string[]
		{
			"CaputMachinePopUp",
			"WackaMolePopup",
			"TapTapFlyPopup"
		});
		GameController.Player.Movement.CurrentWaypointName = "17";
		this._inMotorUnit = GameSaveSystem.Instance.GetBool(InMotorUnit_Key, false);
		this._unlockMotor = GameSaveSystem.Instance.GetBool(UnlockMotor_Key, false);
		this.motorLockSlot.A = ((!this._unlockMotor) ? 1 : 0);
		this._dialogAfterCapoot = GameSaveSystem.Instance.GetBool(DialogAfterCapoot_Key, false);
		this._firstEyeOnCapoot = GameSaveSystem.Instance.GetBool(FirstEyeOnCapoot_Key, false);
		this._openCapoot = GameSaveSystem.Instance.GetBool(OpenCapoot_Key, false);
		this._releaseMotor = GameSaveSystem.Instance.GetBool(ReleaseMotor_Key, false);
		this._getFuelTankKey = GameSaveSystem.Instance.GetBool(GetFuelTankKey_Key, false);
		this._useFuelTankKey = GameSaveSystem.Instance.GetBool(UseFuelTankKey_Key, false);
		this._getEmptyJar = GameSaveSystem.Instance.GetBool(GetEmptyJar_Key, false);
		this._getEnergyJar = GameSaveSystem.Instance.GetBool(GetEnergyJar_Key, false);
		this._useEnergyJar = GameSaveSystem.Instance.GetBool(UseEnergyJar_Key, false);
		// After the first eye, the capoot expects the dirty-eye bucket and routes it to
		// DirtyEyeOnCapoot.
		if (this._firstEyeOnCapoot)
		{
			InventoryUseTarget useTarget = this._capoot.GetComponent<InventoryUseTarget>();
			useTarget.ItemToUse = "CrapBucket_DirtyEye";
			useTarget.MessageName = "DirtyEyeOnCapoot";
		}
		if (this._getFuelTankKey)
		{
			if (this._useFuelTankKey)
			{
				this._fuelTankDoor.GetComponent<MeshRenderer>().enabled = false;
			}
			this._fuelTankKey.gameObject.SetActive(false);
		}
		if (this._getEmptyJar)
		{
			this._emptyJar.gameObject.SetActive(false);
		}
		if (this._getEnergyJar)
		{
			this._fuelTankDoor.GetComponent<MeshRenderer>().enabled = false;
			this._energyJar.gameObject.SetActive(false);
			this._bike.GetComponent<BoxCollider>().enabled = true;
		}
		// Both branches can run; when the motor is released, the later "ReleaseMotor" clip
		// replaces "OpenCapoot".
		if (this._openCapoot)
		{
			this._truckAnim.PlayClip("OpenCapoot", true);
		}
		if (this._releaseMotor)
		{
			this._truckAnim.PlayClip("ReleaseMotor", true);
			this._bike.gameObject.SetActive(true);
		}
		MonoBehaviourInstance<HintSystem>.Instance.ShowIcon = true;
		// Re-targets the use targets on every inventory selection. Until the motor is unlocked,
		// the capoot accepts nothing. The capoot and doorman branches are independent, so
		// selecting "Report" changes only the doorman's target. "DirtyEye" removes itself on use
		// (AutoRemove), while the bucket does not.
		Messenger.AddListener("SelectInventoryItem", delegate
		{
			if (!this._unlockMotor)
			{
				this._capoot.GetComponent<InventoryUseTarget>().ItemToUse = string.Empty;
			}
			else if (MonoBehaviourInstance<Inventory>.Instance.SelectedItem.key == "DirtyEye")
			{
				InventoryUseTarget useTarget = this._capoot.GetComponent<InventoryUseTarget>();
				useTarget.ItemToUse = "DirtyEye";
				useTarget.MessageName = "EyeOnCapoot";
				useTarget.AutoRemove = true;
			}
			else if (MonoBehaviourInstance<Inventory>.Instance.SelectedItem.key == "CrapBucket_DirtyEye")
			{
				InventoryUseTarget useTarget = this._capoot.GetComponent<InventoryUseTarget>();
				useTarget.ItemToUse = "CrapBucket_DirtyEye";
				useTarget.MessageName = "DirtyEyeOnCapoot";
				useTarget.AutoRemove = false;
			}
			if (MonoBehaviourInstance<Inventory>.Instance.SelectedItem.key == "Report")
			{
				InventoryUseTarget useTarget = this.doorman.gameObject.GetComponent<InventoryUseTarget>();
				useTarget.ItemToUse = "Report";
				useTarget.MessageName = "ReportOnDoorman";
			}
			else if (MonoBehaviourInstance<Inventory>.Instance.SelectedItem.key == "WrongReport")
			{
				InventoryUseTarget useTarget = this.doorman.gameObject.GetComponent<InventoryUseTarget>();
				useTarget.ItemToUse = "WrongReport";
				useTarget.MessageName = "WrongReportOnDoorman";
			}
		});
	}

	private void MamaliUseTargetInteract()
	{
	}

	private ParkingDoorman doorman;

	private bool _inMotorUnit;

	private bool _unlockMotor;

	private bool _dialogAfterCapoot;

	private bool _firstEyeOnCapoot;

	private bool _openCapoot;

	private bool _releaseMotor;

	private bool _getFuelTankKey;

	private bool _useFuelTankKey;

	private bool _getEmptyJar;

	private bool _getEnergyJar;

	private bool _useEnergyJar;

	private Mamali mamali;

	private Slot motorLockSlot;

	private Transform _capoot;

	private Transform _fuelTankKey;

	private Transform _fuelTankDoor;

	private Transform _emptyJar;

	private Transform _energyJar;

	private Transform _bike;

	private Transform _pillar;

	private Transform _fly;

	private AnimationController _truckAnim;

	/// <summary>
	/// Not saved, so the key box plays dialog 9 again after the scene reloads.
	/// </summary>
	private bool _keyBoxDialogPlayed;

	private static bool isPushBakhtak;

	/// <summary>
	/// Deferred request from EyeOnCapoot, consumed by OnFrontTruck.
	/// </summary>
	private bool _eye;

	/// <summary>
	/// Deferred request from DirtyEyeOnCapoot, consumed by OnFrontTruck.
	/// </summary>
	private bool _dirtyEye;
}
