/*
 * Scene script for the house. Its handlers take the player through the lamp, drapes and tin-can
 * climbing sections by toggling InputManager.MovementAllow, player locking and waypoints, and they
 * open the door, air duct and charger steps as items are used. Progress that must survive a reload
 * lives in GameSaveSystem flags. Initialize checks FromAirDuct_Key to choose between a first-visit
 * intro cutscene from waypoint 10 and a restored state at waypoint 1 with solved steps reapplied.
 * Handlers that wait for the player to arrive subscribe to Constants.Player_Stopped and remove
 * themselves when it fires.
 */
using UnityEngine;
using System.Collections;

internal class SceneHouse : SceneScript
{
    public const string FromAirDuct_Key = "FromAirDuct";
    private const string GotMobile_Key = "GotMobile";
    
    private GameObject _tinCanUseSpot;
    private GameObject _plankUseSpot;
    private GameObject _chandelier;
    private GameObject _airduct;
    /// <summary>
    /// Lets the Done monologue show only once; Initialize clears it on a return visit, so
    /// reapplying AirDuctPopupDone stays silent.
    /// </summary>
    private bool airDuctMonolog = true;
    /// <summary>
    /// Set by ChargerUseHandler; until then, placing the plank just returns it to the inventory.
    /// </summary>
    private bool _canDoBakhtaking;    
    
    void Start()
    {
        _chandelier = Identity.GetObject("Chandelier");
        _tinCanUseSpot = Identity.GetObject("TinCanUseSpot");
        _plankUseSpot = Identity.GetObject("PlankUseSpot");
        _airduct = Identity.GetObject("AirDuct");
    }

    /// <summary>
    /// Hides the player for 5.5 s while the intro plays, then restores them, shows the hint icon
    /// and removes the Fall object.
    /// </summary>
    private IEnumerator RunCutScene()
    {
        GameController.Player.gameObject.SetActive(false);
        yield return new WaitForSeconds(5.5f);
        GameController.Player.gameObject.SetActive(true);
        MonoBehaviourInstance<HintSystem>.Instance.ShowIcon = true;
        DestroyFall();
    }

    private void DestroyFall()
    {
        GameObject.Destroy(Identity.GetObject("Fall"), 0.02f);
    }
    
    private void LampToWindowStartCallback()
    {
        _chandelier.SetActive(false);
    }
    
    /// <summary>
    /// The player hangs on the lamp: movement input is allowed and LampIdle loops until
    /// LampLeaveCallback runs.
    /// </summary>
    private void LampCallback()
    {
        InputManager.MovementAllow = true;
        GameController.Player.PlayClip("LampIdle", true);
        MonoBehaviourInstance<HintSystem>.Instance.RemoveHint("36");
    }

    /// <summary>
    /// Leaving a hanging section turns movement input off again and unlocks the player.
    /// </summary>
    private void LampLeaveCallback()
    {
        InputManager.MovementAllow = false;
        GameController.Player.Locked = false;
    }

    private void DrapesRightGrabCallback()
    {
        InputManager.MovementAllow = true;

        // Chandelier visibility follows these transitions: it is shown here and in
        // LampToWindowJumpHandler, and hidden in LampToWindowStartCallback and
        // DrapesRightLeaveCallback.
        _chandelier.SetActive(true);
        GameController.Player.PlayClip("LampToDrapesGrab", false).Complete(() => GameController.Player.PlayClip("DrapesIdle", true));
    }

    private void DrapesRightLeaveCallback()
    {
        InputManager.MovementAllow = false;
        _chandelier.SetActive(false);
        GameController.Player.Locked = false;
    }

    private void LampToWindowJumpHandler()
    {
        InputManager.MovementAllow = true;
        _chandelier.SetActive(true);
    }

    private void DrapesLeftFromRightCallback()
    {
        InputManager.MovementAllow = true;
        // The move to the previous waypoint starts at once while the two drop clips play in
        // sequence; FinishManualMove runs only after the second clip ends.
        GameController.Player.PlayClip("DrapesToFloorDropTransition", false).Complete(()=>GameController.Player.PlayClip("DrapesToFloor", false).Complete(()=>GameController.Player.Movement.FinishManualMove()));
        GameController.Player.Movement.MoveToPrevWaypoint(1);
    }

    private void DrapesRightFromLeftCallback()
    {
        InputManager.MovementAllow = true;
        GameController.Player.PlayClip("DrapesToLampDropTransition", false).Complete(()=>GameController.Player.PlayClip("DrapesToLamp", false).Complete(()=>GameController.Player.Movement.FinishManualMove()));
        GameController.Player.Movement.MoveToNextWaypoint(1);
    }

    private void DrapesLeftGrabCallback()
    {
        InputManager.MovementAllow = true;
        // Unlike the drop handlers, the move here waits until the grab clip finishes.
        GameController.Player.PlayClip("FloorToDrapesGrab", false).Complete(()=>GameController.Player.Movement.MoveToNextWaypoint(1));
    }

    private void DrapesMoveAlongLeaveCallback()
    {
        InputManager.MovementAllow = false;
        GameController.Player.Locked = false;
    }

    private void DoorLockPopupDone()
    {
        MonoBehaviourSingleton<MonolougeSystem>.Instance.Show("Act1Door");
        UnlockDoor();
    }

    /// <summary>
    /// Removes waypoint 4's blocker and hides the door objects; Initialize also calls it on a
    /// return visit.
    /// </summary>
    private void UnlockDoor()
    {
        GameObject.Destroy(GameController.Player.Movement.GetWaypoint("4").Blocker);
        Identity.GetObject("middle").SetActive(false);
        Identity.GetObject("DoorLock").SetActive(false);
    }

    private void TinCanInPlaceHandler()
    {
        _tinCanUseSpot.renderer.enabled = true;
        _tinCanUseSpot.GetComponent<Interactive>().enabled = true;
        
        // Changes the air duct's first monologue key in place, so its InteractKeys array must hold
        // at least one entry.
        Identity.GetObject<MonolougeItem>("AirDuct").InteractKeys[0] = "Act1Cooler";
    }
    
	private void PlankInteract()
    {
		Identity.GetObject<Collider>("TinCan").enabled = true;
    }
    
    /// <summary>
    /// Activates the temporary waypoints 2A to 2C, then after 0.2 s steps one waypoint away:
    /// forward when the player's index is 0 or 1, back otherwise.
    /// </summary>
    private void TinCanUseSpotInteract()
    {
		GameController.Player.Movement.GetWaypoint("2A").gameObject.SetActive(true);
		GameController.Player.Movement.GetWaypoint("2B").gameObject.SetActive(true);
		GameController.Player.Movement.GetWaypoint("2C").gameObject.SetActive(true);

        DelayedCall(0.2f, () =>
        {
            if (GameController.Player.Movement.CurrentWaypointIndex<=1)
                GameController.Player.Movement.MoveToNextWaypoint(1);
            else
                GameController.Player.Movement.MoveToPrevWaypoint(1);
        });
        
		Identity.GetObject<MonolougeItem>("TinCanUseSpot").enabled = true;
	}
    
    private void TinCanRightArriveHandler()
    {
        GameController.Player.Movement.MoveToPrevWaypoint(1);
    }

    private void TinCanLeftArriveHandler()
    {
        GameController.Player.Movement.MoveToNextWaypoint(1);
    }

    /// <summary>
    /// Getting off the can hides 2B and continues the move; TinCanLeaveHandler later hides 2A and
    /// 2C.
    /// </summary>
    private void TinCanDropRightHandler()
    {
		GameController.Player.Movement.GetWaypoint("2B").gameObject.SetActive(false);
        GameController.Player.Movement.MoveToNextWaypoint(1);
    }

    private void TinCanDropLeftHandler()
    {
		GameController.Player.Movement.GetWaypoint("2B").gameObject.SetActive(false);
        GameController.Player.Movement.MoveToPrevWaypoint(1);
    }

    private void TinCanLeaveHandler()
    {
		GameController.Player.Movement.GetWaypoint("2A").gameObject.SetActive(false);
		GameController.Player.Movement.GetWaypoint("2C").gameObject.SetActive(false);
    }

    private void MobileInteract()
    {
        GameSaveSystem.Instance.SetBool(GotMobile_Key, true);
    }

    /// <summary>
    /// Turns off the duct's monologue, removes the screwdriver and hides the vent. The duct's
    /// Interactive is enabled only before the duct has been used; after that, OnTheTinCanHandler
    /// toggles it.
    /// </summary>
    private void AirDuctPopupDone()
    {
        if (airDuctMonolog)
        {
            MonoBehaviourSingleton<MonolougeSystem>.Instance.Show("Done");
            airDuctMonolog = false;
        }

        Identity.GetObject("AirDuct").GetComponent<MonolougeItem>().enabled = false;
        MonoBehaviourInstance<Inventory>.Instance.DeleteItem("Screwdriver");
        
        Identity.GetObject("Vent").SetActive(false);
        
		if (!GameSaveSystem.Instance.GetBool(FromAirDuct_Key, false)){
             _airduct.GetComponent<Interactive>().enabled = true;
		}
			
    }

    private void AirDuctInteract()
    {
        // The jump clip starts after 0.2 s; at 2.5 s the flag is saved and the camera pans up 5
        // units over 1.5 s before the roof scene loads.
        DelayedCall(0.2f, () => GameController.Player.PlayClip("AirDuctJump", false));
        DelayedCall(2.5f, () =>
        {
            GameSaveSystem.Instance.SetBool(FromAirDuct_Key, true);
            MonoBehaviourInstance<CameraController>.Instance.MoveToRelative(0f, 5f, 1.5f).Complete(() => SceneLoader.LoadLevel(Constants.Scene_Roof));
        });
    }

    /// <summary>
    /// Before the charger step, the plank goes back to the inventory. After it, the sequence runs
    /// at waypoint 3: at once if the player is already there, or on the next Player_Stopped event
    /// after walking there.
    /// </summary>
    private void PlankInPlaceHandler()
    {
        if (_canDoBakhtaking)
        {
            if (GameController.Player.Movement.CurrentWaypointName == "3")
            {
                DoBakhtaking();
            }
            else
            {
                Messenger.AddListener(Constants.Player_Stopped, DoBakhtaking);
                GameController.Player.Movement.MoveToWaypoint("3");
            }
        }
        else
        {
            MonoBehaviourInstance<Inventory>.Instance.AddItem("Plank", string.Empty, string.Empty, string.Empty);
        }
    }
    
    private void DoBakhtaking()
    {
        // Removed first so that later Player_Stopped events don't run this again.
        Messenger.RemoveListener(Constants.Player_Stopped, DoBakhtaking);
        Identity.GetObject("PlankSprit", true).SetActive(true);
        
        MonoBehaviourSingleton<MonolougeSystem>.Instance.Show("Act1BradPit", false, () => ComicPlayer.Instance.Play("AttackToMamali", false, null, ()=>
            {
            }));
    }

    private void ChargerGunCombinPopUpComplete()
    {
        MonoBehaviourInstance<Inventory>.Instance.DeleteItem("GunCapsule");
        MonoBehaviourInstance<Inventory>.Instance.DeleteItem("Charger");

        MonoBehaviourInstance<HintSystem>.Instance.RemoveHint("47");
    }

    /// <summary>
    /// _canDoBakhtaking is set wherever the player stands, so the plank step unlocks as soon as the
    /// charger is used.
    /// </summary>
    private void ChargerUseHandler()
    {
        if (GameController.Player.Movement.CurrentWaypointName == "4")
        {
            PlayerStopped();
        }
        else
        {
            GameController.Player.Movement.MoveToWaypoint(3);
            Messenger.AddListener(Constants.Player_Stopped, PlayerStopped);
        }
        
        _canDoBakhtaking = true;
    }

    /// <summary>
    /// Sets Direction to -1, changes Mamali's first monologue key and shows Act1Please. After the
    /// GunCharge clip, it enables the plank spot's collider and unlocks the player.
    /// </summary>
    void PlayerStopped()
    {
        Messenger.RemoveListener(Constants.Player_Stopped, PlayerStopped);

        GameController.Player.Movement.Direction = -1;
        MonolougeItem mamali = Identity.GetObject<MonolougeItem>("Mamali");
        mamali.InteractKeys[0] = "Act1Mamali";
        
        MonoBehaviourSingleton<MonolougeSystem>.Instance.Show("Act1Please");
        
        GameController.Player.PlayClip("GunCharge", false).Complete(() =>
            {
                _plankUseSpot.collider.enabled = true;
                GameController.Player.Locked = false;
            });
    }

    /// <summary>
    /// Flips the duct collider on every call, so calls must pair up between getting on and off the
    /// can; once the duct has been used, its Interactive flips too.
    /// </summary>
    void OnTheTinCanHandler()
    {
        Collider airductCollider = _airduct.collider;
        airductCollider.enabled = !airductCollider.enabled;
        
        if (GameSaveSystem.Instance.GetBool(FromAirDuct_Key, false))
        {
            Interactive airductInteractive = _airduct.GetComponent<Interactive>();
            airductInteractive.enabled = !airductInteractive.enabled;
        }
    }
    public override void Initialize()
    {
        // On a return visit each solved step is replayed so the scene matches the save;
        // airDuctMonolog is cleared first so that AirDuctPopupDone shows no monologue.
        if (GameSaveSystem.Instance.GetBool(FromAirDuct_Key, false))
        {
            airDuctMonolog = false;
            
            TinCanInPlaceHandler();
            UnlockDoor();
            AirDuctPopupDone();                  
            
            Identity.GetObject("Screwdriver").SetActive(false);
            Identity.GetObject("TinCan").SetActive(false);
            Identity.GetObject("Marmulak").SetActive(false);

            // Hides the scene plank when it is already in the inventory.
            if (MonoBehaviourInstance<Inventory>.Instance.HasItem("Plank"))
            {
                Identity.GetObject("Plank").SetActive(false);
            }

            if (GameSaveSystem.Instance.GetBool(GotMobile_Key, false))
            {
                Identity.GetObject("Mobile").SetActive(false);
            }

            // Depends on SceneCage's flag: when it is set, the charger becomes clickable at a
            // fixed position and the gun and Toghi are shown.
            if (GameSaveSystem.Instance.GetBool(SceneCage.ToghiGone_Key, false))
            {
                Collider charger = Identity.GetObject<Collider>("Charger");
                charger.enabled = true;
                charger.transform.position = new Vector3(-75.16382f, -22.46846f);
                
                GameController.Player.HideGun = false;
                Identity.GetObject("Toghi", true).SetActive(true);
            }
            DestroyFall();
            GameController.Player.Movement.CurrentWaypointName = "1";
            MonoBehaviourInstance<HintSystem>.Instance.ShowIcon = true;
            // Waypoints 5 through 10 are turned off for the return visit.
            GameController.Player.Movement.SetWaypointActive(false, "5", "6", "7", "8", "9", "10");
        }
        else
        {
            // The first visit starts at waypoint 10, with the charger spot hidden and the gun
            // hidden.
            GameController.Player.Movement.CurrentWaypointName = "10";
            Identity.GetObject("ChargerUseSpot").SetActive(false);

            StartCoroutine(RunCutScene());
            
            GameController.Player.HideGun = true;
        }
    }

    private void UseScrewdriver()
    {
        MonoBehaviourSingleton<MonolougeSystem>.Instance.Show("Act2Cooler", true);
    }
}
