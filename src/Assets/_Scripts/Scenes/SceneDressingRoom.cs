/*
 * Runs the dressing-room scene as a chain of handlers. Initialize reads a saved flag and takes one
 * of two paths. On a return visit it unlocks the short layout and starts music. On the first visit
 * it strips the player to a naked look, registers Messenger listeners, and plays an intro comic
 * followed by timed camera and conveyer moves. The other handlers advance the sequence by setting
 * monitor stats, editing the inventory, toggling waypoints and notifying an optional Tutorial;
 * some are reached through string names such as MessageName. Reaching the last waypoint saves the
 * flag, so later visits take the short path.
 */
using System;
using UnityEngine;

class SceneDressingRoom : SceneScript
{
	#region  Inspector Members
	/// <summary>
	/// Saved bool that makes Initialize skip the first-visit sequence; it is set only in
	/// ReachedLastWaypointHandler.
	/// </summary>
	const string FirstTimePassed_Key = "DressingRoomFirstTimePassed";

	/// <summary>
	/// These sprites are resolved under the player only in Initialize's first-visit branch, so
	/// SetHandTexture relies on that branch having run.
	/// </summary>
	tk2dSprite leftShoulder;
	tk2dSprite rightShoulder;
	tk2dSprite leftHand;
	tk2dSprite rightHand;
	string handSprite;
	/// <summary>
	/// Copy of the player's own hand textures, kept so PlayerSuitedUpHandler can put them back
	/// after the naked arm texture has been applied.
	/// </summary>
	Texture2D[] armTex;
	
	StatScreen _monitor;
	Cabinet _cabinet;
	ConveyerBelt conveyer;
	ClothingMachine pantsDevice;
	BatteryDispenser batteryDispenser;
	DressingRoomPlatform platform;
	tk2dSprite human;
	/// <summary>
	/// Target tint for the human sprite; SetHumanPurple blends from white toward it.
	/// </summary>
	readonly Color Human_Fuckin_Color = new Color(0.29f, 0.16f, 0.67f);

	Tweener tweener;
	/// <summary>
	/// Set when the capsule is used away from waypoint index 5; the next
	/// PlayerDescendCompleteHandler call then runs FuckThatHuman and clears it.
	/// </summary>
	bool waitToReach;
	#endregion
	
	public SceneDressingRoom()
	{ 
	}
	
	void Awake()
	{
		tweener = Tweener.Create(gameObject);
		
		// Autoplay is turned off because Initialize starts the music itself: at once on return
		// visits, or after the intro comic on the first visit.
		MonoBehaviourSingleton<SoundSystem>.Instance.AutoPlayMusic = false;
	}
	
	void Start()
	{
		// Handlers use these fields, so they assume Start has already looked the objects up by
		// identity name.
		_monitor = Identity.GetObject<StatScreen>("Screen");
		conveyer = Identity.GetObject<ConveyerBelt>("Conveyer");
		_cabinet = Identity.GetObject<Cabinet>("Cabinet");
		pantsDevice = Identity.GetObject<ClothingMachine>("PantsDevice");
		batteryDispenser = Identity.GetObject<BatteryDispenser>("BatteryDispenser");
		platform = Identity.GetObject<DressingRoomPlatform>("Platform");
		human = Identity.GetObject<tk2dSprite>("HumanSprite");
	}
	
	/// <summary>
	/// Sets both hands and both shoulders to the given sprite names and scales the shoulders
	/// uniformly. It then gives the i-th child under each hand's Renderers node the texture
	/// ArmTextures[i], so each node needs at least ArmTextures.Length children.
	/// </summary>
	void SetHandTexture(string HandSprite, string ShoulderSprite, float ShoulderScale, Texture2D[] ArmTextures)
	{
		leftHand.SetSprite(HandSprite);
		rightHand.SetSprite(HandSprite);
		
		leftShoulder.SetSprite(ShoulderSprite);
		rightShoulder.SetSprite(ShoulderSprite);
		
		leftShoulder.transform.localScale = Vector3.one * ShoulderScale;
		rightShoulder.transform.localScale = Vector3.one * ShoulderScale;
		
		Transform left = GameController.Player.transform.FindChild("LeftHand/Hand/Renderers").transform;
		Transform right = GameController.Player.transform.FindChild("RightHand/Hand/Renderers").transform;
		
		for (int i = 0; i < ArmTextures.Length; i++)
		{
			left.GetChild(i).renderer.material.mainTexture = ArmTextures[i];
			right.GetChild(i).renderer.material.mainTexture = ArmTextures[i];
		}
	}

	#region Event Handlers

	public void MoveCameraToSamadComplete()
	{
		// This undoes the player lock and manual camera set in Initialize's comic callback, 2 s
		// after the pan ends.
		DelayedCall(2f, delegate
		{
			GameController.Player.Locked = false;
			MonoBehaviourInstance<CameraController>.Instance.Manual = false;
			MonoBehaviourInstance<HintSystem>.Instance.ShowIcon = true;
		});
	}

	/// <summary>
	/// Called from the conveyer's RollAndBack callback in Initialize, after the pan is over.
	/// </summary>
	void MoveCameraBackComplete()
	{
		MonoBehaviourInstance<CameraController>.Instance.Manual = false;
		
		Tutorial _tut = Identity.GetObject<Tutorial>("Tutorial");
		if (_tut)
			_tut.Tut_InsertYourHand();
	}

	void HandIdentifiedHandler()
	{
		// The listener removes itself first, so a repeated PlayerHandIdentified message cannot
		// open the cabinet again or restart the screen wipe.
		Messenger.RemoveListener("PlayerHandIdentified", HandIdentifiedHandler);
		
		_cabinet.OpenTopCabinet();
		// Starts the monitor's scanline wipe; when it ends, the ID stat shows as ready.
		_monitor.SwitchScreen();
		
		MonoBehaviourSingleton<SoundSystem>.Instance.PlaySFX(Identity.GetObject<Transform>("IdentificationDevice"), "DressingRoom/scan dast 01", 0f);

		Tutorial _tut = Identity.GetObject<Tutorial>("Tutorial");
		if (_tut)
			_tut.Hand_tut_off();

	}

	void PlayerSuitedUpHandler()
	{
		MonoBehaviourSingleton<SoundSystem>.Instance.PlaySFX(GameController.Player.transform, "DressingRoom/poshidane shalvar", 0f);
		// This is a one-shot listener, like HandIdentifiedHandler.
		Messenger.RemoveListener("PlayerSuitedUp", PlayerSuitedUpHandler);

		_monitor.SetStat(StatScreen.STAT_SUIT, StatScreen.READY);
		MonoBehaviourInstance<Inventory>.Instance.DeleteItem("Suit");

		GameController.Player.ChangePlayerAnimationSet("HalfNaked");
		
		// Restores the original textures kept in armTex, with normal hand and shoulder sprites at
		// scale 1.
		SetHandTexture("Hand", "Shoulder", 1f, armTex);

		GameController.Player.HideGun = true;
		
		// Destroys waypoint 2's blocker, so the route past it to the conveyer opens once the suit
		// is on.
		Destroy(GameController.Player.Movement.GetWaypoint("2").Blocker);

		Tutorial _tut = Identity.GetObject<Tutorial>("Tutorial");
		if (_tut)
			_tut.DragToPickUP_Off();

	}

	public void PlayerAscendCompleteHandler()
	{
		GameController.Player.Movement.SetWaypointActive(true, "3");
		// The rod takes two callbacks. RodCompleteHandler plays the put-on clip and then marks the
		// pants ready. ClothingCompleteHandler unlocks the player, steps back one waypoint and
		// opens the bottom cabinet.
		pantsDevice.RaiseTheRod(RodCompleteHandler, ClothingCompleteHandler);	
		GameController.Player.PlayClip("ConveyerIdle");
	}

	void RodCompleteHandler()
	{
		GameController.Player.PlayClip("ConveyerPutOn", false).Complete(PutOnCompleteHandler);
	}

	void PutOnCompleteHandler()
	{
		_monitor.SetStat(StatScreen.STAT_PANTS, StatScreen.READY);
		MonoBehaviourSingleton<SoundSystem>.Instance.PlaySFX(Identity.GetObject<Transform>("RodTopClamp"), "DressingRoom/poshidane shalvar", 0f);
	}

	void ClothingCompleteHandler()
	{
		GameController.Player.Locked = false;
		GameController.Player.Movement.MoveToPrevWaypoint(1);
		_cabinet.OpenBottomCabinet();
		
		MonoBehaviourInstance<HintSystem>.Instance.RemoveHint("2");
	}

	void ConveyerDropBackHandler()
	{
		//Release the suit
		GameController.Player.ChangePlayerAnimationSet("Normal");
		
		// Waypoints are rewired for the return trip. Waypoint 3 closes, and waypoint 2's rightward
		// move uses the clothed ascend clip behind a new right-facing blocker. Entering waypoint 4
		// now sends ConveyerSecondJumpHandler.
		GameController.Player.Movement.MoveToPrevWaypoint(1);
		GameController.Player.Movement.SetWaypointActive(false, "3");
		platform.MergeToBackground();
		
		GameController.Player.Movement.GetWaypoint("2").CustomMoveAnimation.Right.ClipName = "ConveyerAscendClothed";
		// GunCapsuleCombinPopUpComplete destroys this blocker again once the gun capsule is built.
		GameController.Player.Movement.GetWaypoint("2").gameObject.AddComponent<WaypointBlocker>().ToRight = true;
		GameController.Player.Movement.GetWaypoint("4").Enter.MessageName = "ConveyerSecondJumpHandler";

		Tutorial _tut = Identity.GetObject<Tutorial>("Tutorial");
		if (_tut)
			_tut.GoToNaghaleOff();

	}

	void GunCapsuleCombinPopUpComplete()
	{
		GameController.Player.HideGun = false;

		// Both source items are replaced by the single GunCapsule item.
		MonoBehaviourInstance<Inventory>.Instance.DeleteItem("Capsule");
		MonoBehaviourInstance<Inventory>.Instance.DeleteItem("Gun");
		MonoBehaviourInstance<Inventory>.Instance.AddItem("GunCapsule", string.Empty, string.Empty, "InvGunCapsul");
		platform.RestoreNormalPositions();
		
		_monitor.SetStat(StatScreen.STAT_GUN, StatScreen.READY);

		Destroy(GameController.Player.Movement.GetWaypoint("2").Blocker);
		// Waypoints 5 to 9 open only after the blocker added in ConveyerDropBackHandler is gone.
		GameController.Player.Movement.SetWaypointActive(true, "5", "6", "7", "8", "9");
		
		MonoBehaviourSingleton<MonolougeSystem>.Instance.Show("Done");
		MonoBehaviourInstance<HintSystem>.Instance.RemoveHint("6");
	}

	void ConveyerSecondJumpHandler()
	{
		RollPlayerToToolsRoom();
	}

	void RollPlayerToToolsRoom()
	{
		GameController.Player.PlayClip("ConveyerIdlePants");
		conveyer.GrabPlayer();
		// The roll runs on its own. The first waypoint step starts now, and
		// ConveyerRollCompleteHandler releases the player and takes the second step when the roll
		// ends.
		conveyer.Roll(ConveyerRollCompleteHandler);
		GameController.Player.Movement.MoveToNextWaypoint(1);
		
		MonoBehaviourInstance<HintSystem>.Instance.RemoveHint("7");
	}

	void ConveyerRollCompleteHandler()
	{
		conveyer.LetPlayerGo();
		GameController.Player.Movement.FinishManualMove();
		GameController.Player.Movement.MoveToNextWaypoint(1);
		
		Tutorial _tut = Identity.GetObject<Tutorial>("Tutorial");
		if (_tut)
			_tut.InDressingRoom();
	}

	void PlayerDescendCompleteHandler()
	{
		Destroy(GameController.Player.Movement.GetWaypoint("2").CustomMoveAnimation);
		conveyer.Reverse();

		//Fuck that human
		if (waitToReach)
		{
			waitToReach = false;
			FuckThatHuman();
		}
	}

	void GunCapsuleUseHandlerNoBattery()
	{
		// While a tutorial is busy, the use is ignored entirely and nothing is disabled.
		if (Tutorial.IsBusy)
			return;

		// Both lever components stay disabled until the monologue's completion callback turns them
		// back on, so the lever cannot be used while it plays.
		Identity.GetObject<Interactive>("Lever").enabled = false;
		Identity.GetObject<MonolougeItem>("Lever").enabled = false;

		MonoBehaviourSingleton<MonolougeSystem>.Instance.Show("Act1Fake", false, delegate 
		{ 
			Tutorial _tut = Identity.GetObject<Tutorial>("Tutorial");
			if (_tut)
				_tut.InDressingRoomAfterFirstUse();

			GameObject lever = Identity.GetObject("Lever");
			lever.GetComponent<Interactive>().enabled = true;
			lever.GetComponent<MonolougeItem>().enabled = true;
		});
	}

	void GunCapsuleUseHandler()
	{
		if (Tutorial.IsBusy)
			return;

		// At waypoint index 5 the effect plays at once. Otherwise the player is walked there, and
		// waitToReach defers the effect to PlayerDescendCompleteHandler.
		if (GameController.Player.Movement.CurrentWaypointIndex == 5)
			FuckThatHuman();
		else
		{
			waitToReach = true;
			GameController.Player.Movement.MoveToWaypoint(5);
		}
		Identity.GetObject<MonolougeItem>("OutDoor").InteractKeys = null;
	}

	void FuckThatHuman()
	{
		//Focking The human
		GameController.Player.PlayClip("Bakhtaking", false).Complete(delegate
		{
			GameController.Player.Locked = false;
		});
		
		DelayedCall(0.7f, delegate
		{
			// The fades are chained: white to purple over 3 s, then back over 3 s, starting 0.7 s
			// in. For example, Percent is 0.5 at 2.2 s and again at 5.2 s.
			tweener.Tween(0f, 1f, 3f).UpdateWithValue(SetHumanPurple).Complete(delegate
			{
				tweener.Tween(1f, 0f, 3f).UpdateWithValue(SetHumanPurple);
			});
		});
		
		MonoBehaviourSingleton<MonolougeSystem>.Instance.Show("Act2Fake", false, delegate 
		{
			Tutorial _tut = Identity.GetObject<Tutorial>("Tutorial");
			if (_tut)
				_tut.InDressingRoomAfterBanafshShodan();
		});

		Identity.GetObject("OutDoor").GetComponent<MonolougeItem>().enabled = false;

		MonoBehaviourSingleton<SoundSystem>.Instance.PlaySFX(Identity.GetObject<Transform>("Human"), "ToolsRoom/teste bakhtak ha", 0f);
		
		// The capsule is used up, and waypoint 10 opens as the way on.
		MonoBehaviourInstance<Inventory>.Instance.DeleteItem("GunCapsule");

		GameController.Player.Movement.SetWaypointActive(true, "10");
		DelayedCall(2f, delegate
		{
			GameController.Player.Idle(false);
		});
		
		MonoBehaviourInstance<HintSystem>.Instance.RemoveHint("13");
	}

	void SetHumanPurple(float Percent)
	{
		// Percent 0 gives white and 1 gives the full tint; Color.Lerp clamps values outside that
		// range.
		human.color = Color.Lerp(Color.white, Human_Fuckin_Color, Percent);		
	}

	void DoorsPopupDone()
	{
		batteryDispenser.CloseMachineryDoors();
		
		Identity.GetObject<InventoryItem>("Doors").enabled = false;
		MonoBehaviourSingleton<MonolougeSystem>.Instance.Show("Done");
		MonoBehaviourInstance<HintSystem>.Instance.RemoveHint("10");
	}

	void ReachedLastWaypointHandler()
	{
		// The flag is saved before the level loads, so every later Initialize takes the
		// return-visit branch.
		GameSaveSystem.Instance.SetBool(FirstTimePassed_Key, true);
		MonoBehaviourInstance<HintSystem>.Instance.RemoveHint("14");
		SceneLoader.LoadLevel(Constants.Scene_Main_Hall);
	}

	void TankInteract()
	{
		// The HasItem check keeps repeated tank interactions from adding a second DirtyEye.
		if (!MonoBehaviourInstance<Inventory>.Instance.HasItem("DirtyEye"))
			MonoBehaviourInstance<Inventory>.Instance.AddItem("DirtyEye", "CrapBucket", "Eye2BinCombinPopUp", "InvEye");
	}

	void CrawlSpaceDoorInteract()
	{
		SceneLoader.LoadLevel(Constants.Scene_Crawl_Space);
	}

	void Eye2BinCombinPopUpComplete()
	{
		MonoBehaviourSingleton<MonolougeSystem>.Instance.Show("Done");
		MonoBehaviourInstance<HintSystem>.Instance.RemoveHint("59");
	}

	#endregion

	#region Booring Stuff

	public override void Initialize()
	{
		GameController.Player.Movement.CurrentWaypointName = "0";

		// Return visit: the first-visit waypoints and the identification collider are disabled,
		// the exploration interactives are enabled, and the music starts right away.
		if (GameSaveSystem.Instance.GetBool(FirstTimePassed_Key))
		{
			GameController.Player.Movement.SetWaypointActive(false, "4", "5", "6", "7", "8", "9");

			Identity.GetObject<Collider>("IdentificationDevice").enabled = false;

			Identity.GetObject("Samad").SetActive(false);				
			Identity.GetObject<Interactive>("CrawlSpaceDoor").enabled = true;
			Identity.GetObject<Interactive>("Tank").enabled = true;

			MonoBehaviourInstance<HintSystem>.Instance.ShowIcon = true;

			MonoBehaviourSingleton<SoundSystem>.Instance.PlayMusic();
		}
		else
		{

			Messenger.AddListener("PlayerHandIdentified", HandIdentifiedHandler);
			Messenger.AddListener("PlayerSuitedUp", PlayerSuitedUpHandler);
			// The two named handlers remove themselves after running, but this delegate is not
			// removed here. It retargets the Human so the capsule triggers GunCapsuleUseHandler
			// instead of the no-battery handler.
			Messenger.AddListener("PlayerGotBattery", delegate
			{
				Identity.GetObject<InventoryUseTarget>("Human").ItemToUse = "GunCapsule";
				Identity.GetObject<InventoryUseTarget>("Human").MessageName = "GunCapsuleUseHandler";
			});

			Texture2D[] HandTex = GameController.Player.GetComponent<PlayerHandController>().HandTextures;

			// The original textures are copied into armTex before the naked arm texture replaces
			// them on the renderers.
			armTex = new Texture2D[HandTex.Length];
			for (int i = 0; i < HandTex.Length; i++)
			{
				armTex[i] = HandTex[i];
			}

			Transform player = GameController.Player.transform;
			leftShoulder = player.FindChild("LeftHand/Shoulder").GetComponent<tk2dSprite>();
			rightShoulder = player.FindChild("RightHand/Shoulder").GetComponent<tk2dSprite>();

			leftHand = player.FindChild("LeftHand/Hand/Sprite").GetComponent<tk2dSprite>();
			rightHand = player.FindChild("RightHand/Hand/Sprite").GetComponent<tk2dSprite>();

			handSprite = leftHand.CurrentSprite.name;

			GameController.Player.ChangePlayerAnimationSet("Naked");

			// Three copies of one texture, so each Renderers node must have at least three
			// children.
			Texture2D[] nakedArm = new Texture2D[3];
			nakedArm[0] = nakedArm[1] = nakedArm[2] = ResourcesManager.LoadTexture("SceneDressingRoom/NakedArm");

			SetHandTexture("NakedHand", "NakedShoulder", 0.6f, nakedArm);

			// Input stays off until the intro comic's callback turns it back on.
			InputManager.SetAllowAll(false);
			Identity.GetObject<Interactive>("Tank").enabled = false;
			MonoBehaviourInstance<HintSystem>.Instance.ShowIcon = true;

			// Its own saved flag makes this hint trimming happen only on the first pass through
			// this branch.
			if (!GameSaveSystem.Instance.GetBool("DressingRoomNight_Key"))
			{
				MonoBehaviourInstance<HintSystem>.Instance.RemoveHintFromStartTo("-1");
				GameSaveSystem.Instance.SetBool("DressingRoomNight_Key", true);
			}

			// After the comic, the player is locked and the camera set to manual. At 2 s the
			// camera pans 22 units over 0.5 s, and its handler unlocks the player about 2 s after
			// the pan. At 3.9 s the conveyer rolls out and back, and its callback returns the
			// camera, destroys the looked-up scene object and clears the monitor.
			ComicPlayer.Instance.Play("StartOfDressRoom", true, null, delegate
			{
				MonoBehaviourSingleton<SoundSystem>.Instance.PlayMusic();
				InputManager.SetAllowAll(true);
				
				if (!GameSaveSystem.Instance.TutorialDone)
					ResourcesManager.CreateFromPrefab("TutorialStandalone");
				
				GameController.Player.Locked = true;
				MonoBehaviourInstance<CameraController>.Instance.Manual = true;
				DelayedCall(2f, delegate
				{
					MonoBehaviourInstance<CameraController>.Instance.MoveToRelative(22f, 0f, 0.5f).Complete(MoveCameraToSamadComplete);
					DelayedCall(1.9f, delegate
					{
						conveyer.RollAndBack(delegate
						{
							MoveCameraBackComplete();
							Destroy(Identity.GetObject("Samad"));
							_monitor.Clear();
						});
					});
				});
			});
		}
	}

	#endregion
}
