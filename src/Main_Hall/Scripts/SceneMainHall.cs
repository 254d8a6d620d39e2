/*
 * Runs the main hall in a day or night state: Start reads the saved state and caches scene
 * objects, and Initialize applies it by switching lights, objects, waypoints and hints. Most other
 * methods are callbacks for popups, dialogs, hotspots and waypoints, and they act through the
 * Identity lookup and singleton systems. By day the operator's dialog events unlock the scanners,
 * the coordination device and the portal. The correct-coordinates dialog saves the night state,
 * then plays two comics and loads the credits. At night the first visit plays a scripted fall, and
 * pickups are saved as flags so later visits hide taken items.
 */
using System;
using UnityEngine;
using Object=UnityEngine.Object;

class SceneMainHall : SceneScript
{
	/// <summary>
	/// Public; Initialize reads it at night and enables the booth hotspot only once it has been
	/// saved true.
	/// </summary>
	public const string TalkedToGaurd_Key = "TalkedToGaurd_Key";
	const string NightTime_Key = "MainHallDone";
	const string ShooterDone_Key = "ShooterDone";
	const string GotWrench_Key = "GotWrench";
	const string GotChain_Key = "GotChain";
	const string GotCrapBucket_Key = "GotCrapBucket";

	#region Editable stuff

	const float Background_Width = 464;
	const float Z_Difference = 18f;

	#endregion

	/// <summary>
	/// Read once in Start, and Initialize branches on it, so Start must have run before Initialize.
	/// </summary>
	DayNightSwitch.SceneTime now;


	Vector3 _backgroundStartPos;
	Transform _background;
	GameObject _balledPaper;
	GameObject _scanners;
	CoordinationDevice _coordinationDevice;
	BoothOperator _operator;
	Mamali mamali;
	Repairman _repairman;

	GameObject chain;


	void Start()
	{
		mamali = Identity.GetObject<Mamali>("Mamali");
		mamali.gameObject.SetActive(false);
		_background = Identity.GetObject<Transform>("FarBackground");
		_backgroundStartPos = _background.position;
		_coordinationDevice = Identity.GetObject<CoordinationDevice>("CoordinationDevice");
		_scanners = Identity.GetObject("ScannersTank");
		_operator = Identity.GetObject<BoothOperator>("Operator");
		_operator.BriefingDialogComplete += OperatorBriefingDialogHandler;
		_operator.WrongCoordsDialogComplete += OperatorWrongCoordsDialogHandler;
		_operator.CorrectCoordsDialogComplete += OperatorCorrectCoordsDialogHandler;
		_repairman = Identity.GetObject<Repairman>("Repairman");
		_balledPaper = Identity.GetObject("BalledPaper");
		_balledPaper.SetActive(false);
		chain = Identity.GetObject("Chain", true);
		now = (DayNightSwitch.SceneTime)GameSaveSystem.Instance.GetInt(NightTime_Key, 0);

	}

	void LateUpdate()
	{
		// Parallax: the far background moves 100 units for every Background_Width of camera
		// travel. For example, camera x 232 puts it 232 / 464 * 100 = 50 right of its start. Its y
		// is forced to 0 and its z is kept.
		_background.SetPosition(_backgroundStartPos.x + (CameraController.Instance.transform.position.x / Background_Width * 100), 0, _backgroundStartPos.z);
	}

	void FirstMoveCallback()
	{
		// Destroys waypoint 0's WaypointLeaveCallback component, then plays Samad's sucked
		// animation, whose completion runs SamadSuckedComplete.
		Object.DestroyObject(GameController.Player.Movement.GetWaypoint("0").GetComponent<WaypointLeaveCallback>());
		Identity.GetObject<MainHallSamad>("Samad").GetSucked().Complete(SamadSuckedComplete);
	}

	void SamadSuckedComplete()
	{
		_balledPaper.SetActive(true);
		SoundSystem.Instance.PlaySFX(Identity.GetObject<Transform>("BalledPaper"), "MainHall/portal bakhtak ha", 0);
		SoundSystem.Instance.PlaySFX(Identity.GetObject<Transform>("BalledPaper"), "MainHall/oftadane kaghaz 03", 0);
		Identity.GetObject("Samad").SetActive(false);
	}

	void OperatorBriefingDialogHandler()
	{
		// Unsubscribes itself so these unlocks happen once; the wrong and correct handlers stay
		// subscribed.
		_operator.BriefingDialogComplete -= OperatorBriefingDialogHandler;
		_scanners.GetComponent<InventoryItem>().enabled = true;
		_scanners.GetComponent<MonolougeItem>().InteractKeys = new[]{"UseScanners"};
		Identity.GetObject<MonolougeItem>("Counter").InteractKeys = new[]{"Act1Counter"};
		_coordinationDevice.GetComponent<InventoryItem>().enabled = true;
		_coordinationDevice.GetComponent<MonolougeItem>().InteractKeys = null;
		var portal = Identity.GetObject<Transform>("Portal");
		var objectItem = portal.GetComponent<MonolougeItem>();
		objectItem.InteractKeys = new string[1];
		objectItem.InteractKeys[0] = "Act2Portal";
		// Every child of the portal that has a MonolougeItem gets the same key, so any of its
		// parts shows the same line.
		for(int i=0;i<portal.childCount;i++)
		{
			objectItem = portal.GetChild(i).GetComponent<MonolougeItem>();
			if(objectItem != null)
			{
				objectItem.InteractKeys = new string[1];
				objectItem.InteractKeys[0] = "Act2Portal";
			}
		}
		HintSystem.Instance.RemoveHint("16");
	}

	/// <summary>
	/// Undoes CoordinationDevicePopupFail: the device's inventory item and collider come back and
	/// the invalid card is removed, so another print can be tried.
	/// </summary>
	void OperatorWrongCoordsDialogHandler()
	{
		_coordinationDevice.GetComponent<InventoryItem>().enabled = true;
		_coordinationDevice.collider.enabled = true;
		Inventory.Instance.DeleteItem(BoothOperator.InvalidCard_Key);
		HintSystem.Instance.RemoveHint("20");
	}

	/// <summary>
	/// Night is saved before the comics start, so the next load of this scene takes the night
	/// branch of Initialize.
	/// </summary>
	void OperatorCorrectCoordsDialogHandler()
	{
		HintSystem.Instance.RemoveHint("22");
		Inventory.Instance.DeleteItem(BoothOperator.ValidCard_Key);
		Inventory.Instance.DeleteItem("OpenedPaper");
		Inventory.Instance.DeleteItem("CoordinatesPaper");
		GameSaveSystem.Instance.SetInt(NightTime_Key, (int)DayNightSwitch.SceneTime.Night);
		GameSaveSystem.Instance.SaveSceneState();
		
		SoundSystem.Instance.Pause(true, true, true);
		ComicPlayer.Instance.Play("EndOfMainHall", false, null, delegate ()
		{
			ComicPlayer.Instance.Play("EndOfPart1", false, null, delegate ()
			{
				SceneLoader.LoadCredits();
			});
		});
	}

	/// <summary>
	/// Nested delays: 2 after the call Mamali falls, the chain appears 0.14 later, and the player
	/// falls 1 after Mamali. Another 4.4 later the camera moves to x 10. Then Mamali idles, and 3
	/// after that she is placed at the player's waypoint z plus 3, the camera is released and the
	/// player unlocked. Dialog 5 starts 2 later and clears Mamali's Manual flag when it ends.
	/// </summary>
	void PlayFallSequence()
	{
		mamali.Manual = true;
		GameController.Player.gameObject.SetActive(false);
		DelayedCall(2f, delegate
		{
			CameraController.Instance.Manual = true;
			mamali.gameObject.SetActive(true);
			mamali.PlayClip("Fall");
			DelayedCall(0.14f, delegate
			{
				chain.SetActive(true);
			});
			DelayedCall(1f, delegate
			{
				GameController.Player.gameObject.SetActive(true);
				GameController.Player.Movement.Direction = -1;
				GameController.Player.PlayClip("Fall").Complete(delegate
				{
					GameController.Player.Movement.CurrentWaypointName = "14";
					GameController.Player.Movement.SetWaypointActive(false, new[] {"14B"});
				});
				DelayedCall(4.4f, delegate
				{
					CameraController.Instance.MoveToX(10 ,1f).Complete(delegate
					{
						mamali.Idle();
						DelayedCall(3f, delegate
						{
							Vector3 pos = mamali.transform.position;
							pos.z = GameController.Player.Movement.CurrentWaypoint.transform.position.z + 3;
							mamali.transform.position = pos;
							CameraController.Instance.Manual = false;
							DelayedCall(2f, delegate
							{
								MonoBehaviourSingleton<DialogManager>.Instance.Play(5, mamali.transform, false, delegate
								{
									mamali.Manual = false;
								});
							});
							GameController.Player.Locked = false;
							HintSystem.Instance.ShowIcon = true;
						});
					});
				});
			});
		});
	}

	void EnterElevatorHandler()
	{
		GameSaveSystem.Instance.SetBool("FromMainHall", true);
		SceneLoader.LoadLevel(Constants.Scene_Elevator);
	}
	
	/// <summary>
	/// A correct entry: the operator waits for correct coordinates, and the device is disabled so
	/// it can't print twice. The paper becomes pickable only through DevicePrintComplete.
	/// </summary>
	void CoordinationDevicePopupDone()
	{
		_operator.WaitForCorrectCoords();
		_coordinationDevice.GetComponent<InventoryItem>().enabled = false;
		_coordinationDevice.PrintCorrectPapers(()=>{
			DevicePrintComplete();
		});
	}

	void CorrectCoordinatesInteract()
	{
		Identity.GetObject<Transform>("CorrectCoordinates").localPosition = Vector3.zero;
		Inventory.Instance.AddItem(BoothOperator.ValidCard_Key, "TrueCoordPaper");
		HintSystem.Instance.RemoveHint("21");
		HintSystem.Instance.RemoveHint("20");
		HintSystem.Instance.RemoveHint("19");
	}

	void WrongCoordinatesInteract()
	{
		Identity.GetObject<Transform>("WrongCoordinates").localPosition = Vector3.zero;
		Inventory.Instance.AddItem(BoothOperator.InvalidCard_Key, "WrongCoordPaper");
	}
	
	/// <summary>
	/// Mirror of CoordinationDevicePopupDone for a wrong entry; OperatorWrongCoordsDialogHandler
	/// later re-enables the device.
	/// </summary>
	void CoordinationDevicePopupFail()
	{
		_operator.WaitForWrongCoords();
		_coordinationDevice.GetComponent<InventoryItem>().enabled = false;
		_coordinationDevice.PrintWrongPapers(() => {
			DevicePrintComplete();
		});
		HintSystem.Instance.RemoveHint("19");
	}

	void DevicePrintComplete() 
	{
		// The printed paper's collider is enabled only after the print callback, so the paper
		// can't be clicked while it is still printing.
		_coordinationDevice.PrintedPaper.GetComponent<Collider>().enabled = true;
	}

	void ScannersTankPopupDone()
	{
		_scanners.GetComponent<InventoryItem>().enabled = false;
		_scanners.GetComponent<ScannersTank>().Drop();
		MonoBehaviourSingleton<MonolougeSystem>.Instance.Show("Done");
		HintSystem.Instance.RemoveHint("17");
	}
	
	/// <summary>
	/// OpenedPaper is added here and deleted by the correct-coordinates dialog.
	/// </summary>
	void BalledPaperPopupDone()
	{
		Destroy(_balledPaper);
		Inventory.Instance.AddItem("OpenedPaper", "", "PaperUnBalledPopup", "BalledPaperItem");
	}

	void IDBoardPopupDone()
	{
		Inventory.Instance.DeleteItem("Scanner");
		Inventory.Instance.AddItem("CoordinatesPaper", "", "PaperMamaliPopup", "PaperCodeItem");
		Identity.GetObject<MonolougeItem>("ID_Board").InteractKeys = null;
		MonoBehaviourSingleton<MonolougeSystem>.Instance.Show("Done");
	}

	/// <summary>
	/// The leak gets worse at once, and 1.5 later the repairman fixes it and the wrench becomes
	/// pickable. The device and wrench lines and the leak sound switch immediately.
	/// </summary>
	void LeakingDevicePopupDone()
	{
		Identity.GetObject<InventoryItem>("LeakingDevice").enabled = false;
		Identity.GetObject("Drop").SetActive(false);
		Identity.GetObject("BigLeak", true).SetActive(true);
		DelayedCall(1.5f, ()=> {
			_repairman.FixTheLeak();
			Identity.GetObject<InventoryItem>("Wrench").enabled = true;
			Identity.GetObject<Interactive>("Wrench").enabled = true;
		});
		HintSystem.Instance.RemoveHint("50");
		MonoBehaviourSingleton<MonolougeSystem>.Instance.Show("Act1LeackNight");
		var objectItem = Identity.GetObject<MonolougeItemNight>("LeakingDevice");
		objectItem.InteractKeys = new string[1];
		objectItem.InteractKeys[0] = "Act1LeackNight";
		objectItem = Identity.GetObject<MonolougeItemNight>("Wrench");
		objectItem.InteractKeys = new string[1];
		objectItem.InteractKeys[0] = "Act1Wrench";
		Identity.GetObject<SoundPlayer>("LeakingDevice").Clip = "MainHall_Night/rikhtaneAbbaFeshar";
	}
	
	/// <summary>
	/// Holding either report blocks entry. Away from waypoint 9, the player first walks there after
	/// 0.2. At 9, the player is shifted in world z by waypoint 8-1's z, the booth waypoints and 9's
	/// custom animation are enabled, and the player steps back one waypoint into the booth.
	/// </summary>
	void BoothEnterHotspotInteract()
	{
		if(Inventory.Instance.HasItem("Report") || Inventory.Instance.HasItem("WrongReport"))
			return;
		
		if(GameController.Player.Movement.CurrentWaypointName != "9")
		{
			DelayedCall(0.2f, ()=>{
				GameController.Player.Movement.MoveToWaypoint("9");
			});
		}
		else
		{
			GameController.Player.transform.Translate(0,0, GameController.Player.Movement.GetWaypoint("8-1").transform.position.z, Space.World);
			GameController.Player.Movement.SetWaypointActive(true, new[]{"8-1", "8-2"});
			GameController.Player.Movement.GetWaypoint("9").CustomMoveAnimation.enabled = true;
			DelayedCall(0.2f, ()=>{
				GameController.Player.Movement.MoveToPrevWaypoint(1);
			});
		}
	}

	void AutoEnterBooth()
	{
		GameController.Player.Movement.MoveToPrevWaypoint(1);
	}

	void AutoExitBooth()
	{
		GameController.Player.Movement.GetWaypoint("8-2").CustomMoveAnimation.enabled = true;
		GameController.Player.Movement.MoveToNextWaypoint(1);
	}
	
	void BoothEnterComplete()
	{
		Identity.GetObject<InventoryItem>("Computer").OnGrab(null);
		GameController.Player.PlayClip("Type");
		DelayedCall(0.2f, ()=>{
			GameController.Player.Idle(true);
			GameController.Player.Locked = false;
		});
	}
	
	void ComputerPopupDone()
	{
		Inventory.Instance.AddItem("Report", "", "", "InvReport");
		MonoBehaviourSingleton<MonolougeSystem>.Instance.Show("Done");
		HintSystem.Instance.RemoveHint("62");
	}
	
	void ComputerPopupFail()
	{
		Inventory.Instance.AddItem("WrongReport", "", "", "InvReport");
	}

	void ComputerPopupClosed()
	{
		GameController.Player.Idle(true);
	}
	
	void BoothExitComplete()
	{
		// Translates by -18 in the player's local space, then closes the booth waypoints that
		// BoothEnterHotspotInteract opened.
		GameController.Player.transform.Translate(0, 0, -Z_Difference);
		GameController.Player.Movement.GetWaypoint("9").CustomMoveAnimation.enabled = false;
		GameController.Player.Movement.SetWaypointActive(false, new[]{"8-1", "8-2"});
	}

	void WrenchInteract()
	{
		// Saved so that on later night visits Initialize hides the wrench and disables the leaking
		// device.
		GameSaveSystem.Instance.SetBool(GotWrench_Key, true);
	}

	void ChainInteract()
	{
		GameSaveSystem.Instance.SetBool(GotChain_Key, true);
	}

	void CrapBucketInteract()
	{
		GameSaveSystem.Instance.SetBool(GotCrapBucket_Key, true);
		Inventory.Instance.AddItem("CrapBucket", "DirtyEye", "Eye2BinCombinPopUp", "InvBin");
		Identity.GetObject("CrapBucket").SetActive(false);
	}

	public override void LevelStarted()
	{
		// Mamali is active here on night visits after the fall, because Initialize shows her on
		// that branch; Start hides her otherwise.
		if(mamali.gameObject.activeSelf)
			mamali.EnterTheFrame();
	}

	void OperatorDialogStart()
	{
		_operator.PlayTalkAnimationLoop = true;
	}

	void OperatorDialogEnd(string NextName)
	{
		// Keeps the talk loop running when the operator also speaks the next line, so it doesn't
		// stop between consecutive lines.
		if(NextName != "Operator")
		{
			_operator.PlayTalkAnimationLoop = false;
			_operator.PlayAutoIdleClips();
		}
	}

	void PlayerDialogStart()
	{
		GameController.Player.Talk(true);
	}

	void PlayerDialogEnd(string NextName)
	{
		GameController.Player.Idle(false);
	}

	void MamaliDialogStart()
	{
		mamali.PlayClip("Talk", true);
	}

	void MamaliDialogEnd(string NextName)
	{
		mamali.PlayClip("Idle1", true);
	}

	void CoordinationDeviceInteract()
	{
		// Acts only while the device's inventory item is enabled; the briefing and
		// wrong-coordinates handlers turn it on and both print popups turn it off.
		if(_coordinationDevice.GetComponent<InventoryItem>().enabled)
		{
			MonoBehaviourSingleton<MonolougeSystem>.Instance.Show("UseCoordination");
			_coordinationDevice.GetComponent<Interactive>().enabled = false;
		}
	}

	void MamaliUseTargetInteract()
	{
		MonoBehaviourSingleton<DialogManager>.Instance.Play(6);
	}

	void Eye2BinCombinPopUpComplete()
	{
		MonoBehaviourSingleton<MonolougeSystem>.Instance.Show("Done");
		HintSystem.Instance.RemoveHint("59");
	}

	/// <summary>
	/// Each DayNightSwitch stays active only if its EnableJustIn matches the saved time. Day sets
	/// the light to 0.4 and starts at waypoint 0. Night sets it to 0.05, removes the day items and
	/// closes waypoints 0 to 2.
	/// </summary>
	public override void Initialize()
	{
		var lights = FindObjectsOfType<DayNightSwitch>();
		foreach(var dayNightSwitch in lights)
		{
			dayNightSwitch.gameObject.SetActive(dayNightSwitch.EnableJustIn == now);
		}
		var sceneLight = Identity.GetObject<Light>("SceneLight");
		if(now == DayNightSwitch.SceneTime.Day)
		{
			sceneLight.intensity = 0.4f;
			Destroy(Identity.GetObject("Alarms"));
			GameController.Player.Movement.CurrentWaypointName = "0";
			HintSystem.Instance.ShowIcon = true;
			Identity.GetObject<InventoryItem>("LeakingDevice").enabled = false;
			ResourcesManager.LoadPopupPrefab("PaperMamaliPopup");
		}
		else
		{
			GameController.Player.HideNose = true;
			Identity.GetObject<Interactive>("BoothEnterHotspot").enabled = GameSaveSystem.Instance.GetBool(TalkedToGaurd_Key, false);
			sceneLight.intensity = 0.05f;
			Destroy(Identity.GetObject<RotationMotor>("FanSprite"));
			Destroy(_scanners.GetComponent<InventoryItem>());
			Destroy(_coordinationDevice.gameObject.GetComponent<InventoryItem>());
			Destroy(GameController.Player.Movement.GetWaypoint("0").Leave);
			GameController.Player.Movement.SetWaypointActive(false, new[]{"0", "1", "2"});
			GameController.Player.Movement.SetWaypointActive(true, new[]{"17"});
			mamali.PlayClip("Idle1");
			// On later visits the player starts at 17 and steps back one, and the chain shows only
			// if it hasn't been taken. On the first visit the flag is saved before the fall
			// sequence, so the fall plays only once.
			if(GameSaveSystem.Instance.GetBool(ShooterDone_Key, false))
			{
				GameController.Player.Movement.SetWaypointActive(false, new[]{"14B"});
				GameController.Player.Movement.CurrentWaypointName = "17";
				GameController.Player.Movement.MoveToPrevWaypoint(1);
				mamali.gameObject.SetActive(true);
				chain.SetActive(!GameSaveSystem.Instance.GetBool(GotChain_Key, false));
			}
			else
			{
				GameController.Player.Movement.CurrentWaypointName = "14B";
				GameSaveSystem.Instance.SetBool(ShooterDone_Key, true);
				PlayFallSequence();
			}
			if(GameSaveSystem.Instance.GetBool(GotWrench_Key, false))
			{
				Identity.GetObject<InventoryItem>("LeakingDevice").enabled = false;
				Identity.GetObject("Wrench").SetActive(false);
			}
			if(GameSaveSystem.Instance.GetBool(GotCrapBucket_Key, false))
			{
				Identity.GetObject("CrapBucket").SetActive(false);
			}
			HintSystem.Instance.ShowIcon = true;
			// Runs only on the first night, since the flag is saved right after.
			if(!GameSaveSystem.Instance.GetBool("MainHallNight_Key"))
			{
				HintSystem.Instance.RemoveHintFromStartTo("-1");
				GameSaveSystem.Instance.SetBool("MainHallNight_Key", true);
			}
		}
	}
	void ShowRatePopup()
	{
		var popUp = ResourcesManager.LoadPopup("RatePopup").GetComponent<PopUp>();
		popUp.gameObject.SetActive(true);
		popUp.Show();
	}
}
