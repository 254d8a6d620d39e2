/*
 * Scene script for the elevator level. Its handlers react to the control box puzzle, the chain
 * repair and climbing with Mamali, and save progress as GameSaveSystem flags. Initialize rebuilds
 * the scene from those flags on each load, and ElevatorExitHandler picks the next scene from the
 * elevator's position. Start caches the elevator, chain hot spot and Mamali by identity for the
 * handlers.
 */
using UnityEngine;

internal class SceneElevator : SceneScript
{
    private const string FromMainHall_Key = "FromMainHall";
    private const string PuzzleDone_Key = "ElevatorPuzzleDone";
    private const string CrawlSpacePassed_Key = "CrawlSpacePassed";
    private const string ChainFixed_Key = "ChainFixed";

    private const string ChainPopup_Name = "ChainPopup";
 
    private Elevator elevator;
    private InventoryUseTarget chainHotSpot;
    private AnimationController mamali;
    
  
    void Start()
    {
        elevator = Identity.GetObject<Elevator>("Elevator");
        chainHotSpot = Identity.GetObject<InventoryUseTarget>("ChainHotSpot");
        mamali = Identity.GetObject<AnimationController>("Mamali");
    }
  
    private void ControlBoxPopupDone()
    {
        elevator.PuzzleDone();
        elevator.Toggle(UnblockElevatorDoor);
        UnblockElevatorDoor();

        // Saved so that Initialize can restore the solved puzzle, open trap door and unblocked
        // door on later loads.
        GameSaveSystem.Instance.SetBool(PuzzleDone_Key, true);
        
        MonoBehaviourSingleton<MonolougeSystem>.Instance.Show("UseSwitch");
    }

    private void ControlBoxInteract()
    {
        elevator.Toggle(null);
    }

    private void UnblockElevatorDoor()
    {
        GameObject.Destroy(GameController.Player.Movement.GetWaypoint("1").Blocker);
    }
    
    private void FadeOutHandler()
    {
        MonoBehaviourInstance<CameraController>.Instance.FadeOut(0.5f);
    }

    /// <summary>
    /// Up leads to the main hall and down to parking. The saved FromMainHall flag decides whether
    /// Initialize starts the elevator Up or Down next time. If neither IsUp nor IsDown holds,
    /// nothing loads.
    /// </summary>
    private void ElevatorExitHandler()
    {
        if (elevator.IsUp)
        {
            GameSaveSystem.Instance.SetBool(FromMainHall_Key, true);
            SceneLoader.LoadLevel(Constants.Scene_Main_Hall);
        }
        else if (elevator.IsDown)
        {
            GameSaveSystem.Instance.SetBool(FromMainHall_Key, false);
            SceneLoader.LoadLevel(Constants.Scene_Parking);
        }
    }

    private void MamaliPopupDone()
    {
        MonoBehaviourInstance<Inventory>.Instance.DeleteItem("FragmentChain");
        // Replaces the fragment chain with the fixed chain and makes the hot spot accept the new
        // item.
        MonoBehaviourInstance<Inventory>.Instance.AddItem("FixedChain", string.Empty, string.Empty, "InvChain");
        chainHotSpot.ItemToUse = "FixedChain";
        
        GameSaveSystem.Instance.SetBool(ChainFixed_Key, true);
        
        MonolougeItem controlBox = Identity.GetObject<MonolougeItem>("ControlBox");
        controlBox.InteractKeys = new string[] {"Act1Sulakhi"};
    }

    /// <summary>
    /// FromMainHall is cleared so that coming back here starts the elevator in the Down state.
    /// </summary>
    private void GoToCrawlSpace()
    {
        GameSaveSystem.Instance.SetBool(FromMainHall_Key, false);
        GameSaveSystem.Instance.SetBool(CrawlSpacePassed_Key, true);

        mamali.PlayClip("ClimbSuccessful");
        GameController.Player.PlayClip("ClimbSuccessful", false).Complete(() => SceneLoader.LoadLevel(Constants.Scene_Crawl_Space));
    }
    
    /// <summary>
    /// Works only with the elevator down. With the chain fixed, it uses up the chain, plays dialog
    /// 1 and then goes to the crawl space. Otherwise both characters play the failure clip and the
    /// chain popup opens at Mamali.
    /// </summary>
    private void MamaliUseTarget()
    {
		if (!elevator.IsDown)
			return;
        
        if (GameSaveSystem.Instance.GetBool(ChainFixed_Key, false))
        {
            MonoBehaviourInstance<Inventory>.Instance.DeleteItem("FixedChain");
            MonoBehaviourSingleton<DialogManager>.Instance.Play(1, () => GoToCrawlSpace());
            MonoBehaviourInstance<HintSystem>.Instance.RemoveHint("56");
        }
        else
        {
            mamali.PlayClip("ClimbFailure");
            GameController.Player.PlayClip("ClimbFailure", false).Complete(() => ResourcesManager.LoadPopup(ChainPopup_Name, mamali.transform));
            MonoBehaviourInstance<HintSystem>.Instance.RemoveHint("55");
        }
    }

    /// <summary>
    /// Plain interaction: plays dialog 0 while the chain isn't fixed, otherwise starts the
    /// crawl-space transition after a 0.2 s delay.
    /// </summary>
    private void MamaliUseTargetInteract()
    {
		if (!elevator.IsDown)
			return;
        
        if (!GameSaveSystem.Instance.GetBool(ChainFixed_Key, false))
        {
            MonoBehaviourSingleton<DialogManager>.Instance.Play(0);
        }
        else
        {
            DelayedCall(0.2f, () => GoToCrawlSpace());
        }
    }

    private void Eye2BinCombinPopUpComplete()
    {
        MonoBehaviourSingleton<MonolougeSystem>.Instance.Show("Done");
        MonoBehaviourInstance<HintSystem>.Instance.RemoveHint("59");
    }
    
	public override void Initialize ()
	{
        MonoBehaviourInstance<CameraController>.Instance.Manual = true;
        GameController.Player.Movement.CurrentWaypointName = "1";
        GameController.Player.Movement.Direction = -1;

        // Read once, because it affects both the cabin top and the chain hot spot below.
        bool crawlSpacePassed = GameSaveSystem.Instance.GetBool(CrawlSpacePassed_Key, false);

        if (GameSaveSystem.Instance.GetBool(PuzzleDone_Key, false))
        {
            elevator.PuzzleDone();
            elevator.OpenTrapDoor();

            if (crawlSpacePassed)
            {
                Interactive cabinTop = Identity.GetObject<Interactive>("CabinTop");
                cabinTop.enabled = true;
            }
            
            UnblockElevatorDoor();
        }

        if (crawlSpacePassed)
        {
            chainHotSpot.enabled = false;
            chainHotSpot.GetComponent<Interactive>().enabled = true;
        }
        else
        {
            // The chain popup prefab is preloaded only while the crawl space hasn't been passed.
            ResourcesManager.LoadPopupPrefab(ChainPopup_Name);
        }

        GameController.Player.SetPlayerParent(elevator.transform);

        // Defaults to true, so a first visit with no saved flag starts the elevator Up.
        if (GameSaveSystem.Instance.GetBool(FromMainHall_Key, true))
        {
            elevator.SetState(Elevator.ElevatorState.Up);
        }
        else
        {
            elevator.SetState(Elevator.ElevatorState.Down);
        }

        MonoBehaviourInstance<HintSystem>.Instance.ShowIcon = true;
    }
}
