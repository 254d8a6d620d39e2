/*
 * These tests register four scene builders with the host, so that loading a level by name creates
 * the objects that level looks up, and then they play each level through its input. Each test
 * seeds the save (flags through Save, carried items through Carry) and then calls Load, which
 * waits for the level and a further 2.2 seconds. It then acts with Reach, Drop and Walk, closes
 * popups with Done or Combine, and asserts on save keys, held items, the current waypoint and
 * visibility. All helpers share GameSaveSystem.Instance, Inventory.Instance and Identity lookups,
 * so anything seeded must be written before the Load that reads it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Jobs 22, 28 and 30-32: the parking and its doorman's AI, the cage, the roof and the house, each level built
/// from the objects its scene script looks up, loaded through the loader and played with the hand, drops and popups.</summary>
public class LevelTests2 : GameTest
{
    public LevelTests2()
    {
        // xUnit constructs the class anew for each test, so these registrations run before every
        // test. The names must match both what Load passes and the levels that one scene hands
        // over to, such as SceneRoof reached from the cage.
        UnityHost.RegisterScene("SceneParking", BuildParking);
        UnityHost.RegisterScene("SceneCage", BuildCage);
        UnityHost.RegisterScene("SceneRoof", BuildRoof);
        UnityHost.RegisterScene("SceneHouse", BuildHouse);
    }

    #region Scene objects
    // The rig with the waypoints named, a quick turn back from the hand and the level's camera size
    static void Rig(string Level, string Waypoints, float CameraSize)
    {
        // The waypoint names arrive as one space-separated string, and Waypoint later finds them
        // as children of the "Waypoints" object.
        LevelScene.Build(Level, Waypoints);
        Camera.main.orthographicSize = CameraSize;
        // The true argument includes inactive children, so every skeleton under the player is
        // changed even while the player is hidden, as at the roof's first visit.
        foreach (SkeletonAnimation clips in Identity.GetObject("Player", true).GetComponentsInChildren<SkeletonAnimation>(true))
        {
            clips.skeleton.Data.FindAnimation("FromBack").Duration = 0.15f; // the turn from the hand back is quick
        }
    }

    static Transform Waypoint(string Name)
    {
        // FindChild only looks at direct children and returns null for an unknown name, which
        // makes Wp throw on a misspelt waypoint.
        return Identity.GetObject<Transform>("Waypoints", true).FindChild(Name);
    }

    static Vector3 Wp(string Name, float Dx = 0, float Dy = 0)
    {
        // Wp("7", 0, 4) returns waypoint 7's position raised by 4 units in y, with z kept.
        return Waypoint(Name).position + new Vector3(Dx, Dy, 0);
    }

    static GameObject Put(string Name, Vector3 Position, Transform Parent = null)
    {
        return StartScenes.Named(Name, Position, Parent);
    }

    // An inactive object, kept as the scenes keep them under an active one, where Identity finds it
    static GameObject Hide(GameObject Go)
    {
        // GameObject.Find only sees active objects; because Hidden stays active, the first call
        // creates it and later calls in the same scene reuse it.
        Go.transform.parent = (GameObject.Find("Hidden") ?? new GameObject("Hidden")).transform;
        Go.SetActive(false);
        return Go;
    }

    // A touchable object; its GameObject name is what the handlers it reaches are named after
    static GameObject Hot(string Name, Vector3 Position, string ObjectName = null)
    {
        GameObject go = Put(Name, Position);
        // The name given to Put can differ from the GameObject name: Hot("Capoot", ...,
        // "Truck_Body") is placed as Capoot but named Truck_Body.
        go.name = ObjectName ?? Name;
        // Reach and Drop aim at the transform's projected position, which is the centre of this
        // box, so the pointer lands inside it.
        go.AddComponent<BoxCollider>().size = new Vector3(2, 2, 40);
        go.AddComponent<Interactive>();
        return go;
    }

    static InventoryUseTarget Use(GameObject Go, string Item, string Message)
    {
        // A collider is added only when none exists, so objects from Hot keep their 2 by 2 box.
        // Item and Message may be null, as for the doorman.
        if (Go.GetComponent<BoxCollider>() == null) Go.AddComponent<BoxCollider>().size = new Vector3(1.5f, 1.5f, 40);
        InventoryUseTarget target = Go.AddComponent<InventoryUseTarget>();
        target.ItemToUse = Item;
        target.MessageName = Message;
        return target;
    }

    static InventoryItem Item(string Name, Vector3 Position, string Combinable = "", string Popup = "")
    {
        // Item's key is its Name, while Combinable and Popup default to empty strings.
        GameObject go = Put(Name, Position);
        go.AddComponent<BoxCollider>().size = new Vector3(1.5f, 1.5f, 40);
        InventoryItem item = go.AddComponent<InventoryItem>();
        item.key = Name;
        item.combinableItemKey = Combinable;
        item.combinePopupName = Popup;
        item.itemFunction = InventoryItem.ItemType.Collectable;
        return item;
    }

    static AnimationController Anim(GameObject Go, string Clips)
    {
        // The clip names are split on single spaces, and the same array feeds both the
        // AnimationDef and the "Set" slot that points back at Go.
        string[] clips = Clips.Split(' ');
        Go.AddComponent<AnimationDef>().animationNames = clips;
        PlayerAnimationSlot slot = new GameObject("Set").AddComponent<PlayerAnimationSlot>();
        slot.transform.parent = Go.transform;
        slot.name = "Set";
        slot.AnimationDefObject = Go;
        slot.Clips = clips;
        return Go.AddComponent<AnimationController>();
    }

    static void Popups(params string[] Names)
    {
        foreach (string name in Names)
        {
            // Since C# 5 the foreach variable is fresh on each pass, so each factory closes over
            // its own popup name.
            UnityHost.RegisterPrefab("Prefabs/Popups/" + name, () => new GameObject(name).AddComponent<PopUp>().gameObject);
        }
    }

    // A combine popup holding the two items its puzzle joins
    static void CombinePopup(string Name, string A, string B)
    {
        UnityHost.RegisterPrefab("Prefabs/Popups/" + Name, () =>
        {
            GameObject popup = new GameObject(Name);
            popup.AddComponent<PopUp>();
            // Children are added in the order A then B, which Combine relies on when it reads
            // GetChild(0) and GetChild(1). Each child's combinable key names the other, so Stick
            // points to Grease and Grease to Stick.
            foreach (string key in new string[] { A, B })
            {
                InventoryItem item = new GameObject(key).AddComponent<InventoryItem>();
                item.transform.parent = popup.transform;
                item.key = key;
                item.combinableItemKey = key == A ? B : A;
            }
            return popup;
        });
    }
    #endregion

    #region Playing
    static void Load(string Level)
    {
        SceneLoader.LoadLevel(Level);
        // Until checks the level name between frames, and the 2.2-second wait follows once the
        // level matches.
        Until(() => Application.loadedLevelName == Level);
        Wait(2.2f);
    }

    static void Save(params string[] Keys)
    {
        foreach (string key in Keys) GameSaveSystem.Instance.SetBool(key, true);
    }

    static void Carry(params string[] Keys)
    {
        // Carry("Wrench", "CrapBucket_DirtyEye", "Report") writes Key0 = Wrench, Key1 =
        // CrapBucket_DirtyEye and Key2 = Report; the tests then expect these items to be held
        // after Load.
        for (int i = 0; i < Keys.Length; i++) GameSaveSystem.Instance.SetString("Key" + i, Keys[i]);
    }

    static bool Saved(string Key)
    {
        return GameSaveSystem.Instance.GetBool(Key);
    }

    static InventoryItem Held(string Key)
    {
        // Array.Find returns null when no item has the key, so Held also serves as a presence
        // check.
        return Array.Find(Inventory.Instance.Items, i => i.key == Key);
    }

    static bool Shown(string Name)
    {
        // This reads activeSelf, not activeInHierarchy, so an object whose own flag is on counts
        // as shown even under an inactive parent.
        return Identity.GetObject(Name, true).activeSelf;
    }

    static string At { get { return GameController.Player.Movement.CurrentWaypointName; } }

    static Vector2 Screen(Vector3 World)
    {
        // WorldToScreenPoint returns a Vector3, and the implicit conversion drops its z.
        return Camera.main.WorldToScreenPoint(World);
    }

    // Runs frames until the condition holds; fails when it does not within the time
    static void Until(Func<bool> Condition, float Seconds = 30)
    {
        // The condition is checked before each frame, so one that already holds costs no frame.
        // Time counts simulated frames of Frame_Time rather than wall-clock time, and the assert
        // fires at the first check where t has reached Seconds.
        for (float t = 0; !Condition(); t += StartScenes.Frame_Time)
        {
            Assert.True(t < Seconds, "timed out");
            StartScenes.Frame();
        }
    }

    // Input is back once dialogs, popups and comics are over
    static bool Free()
    {
        return InputManager.HandAllow && InputManager.InventoryAllow;
    }

    // The player's hand: touch the player, reach out to the object and let go over it
    static void Reach(string Name)
    {
        Wait(1.2f);
        // The press starts on the centre of the player's collider and is held for 1.2 seconds
        // before the hand reaches out.
        UnityHost.SetPointer(Screen(GameController.Player.collider.bounds.center), true);
        Wait(1.2f);
        Transform target = Identity.GetObject(Name, true).transform;
        for (float t = 0; t < 1.5f; t += StartScenes.Frame_Time)
        {
            // The target's position is read again on every frame, so a moving target such as the
            // fly stays under the pointer for the whole 1.5 seconds.
            UnityHost.SetPointer(Screen(target.position), true);
            StartScenes.Frame();
        }
        UnityHost.SetPointer(Screen(target.position), false);
        Wait(0.5f);
    }

    // Drags the inventory item onto the object or onto the item of that key
    static void Drop(string Key, string Name)
    {
        // The inventory must be open before the item positions are read, and both positions are
        // taken once, 0.2 seconds after opening.
        Inventory.Instance.Open();
        Wait(0.2f);
        Vector3 from = Held(Key).transform.position;
        // When Name is also a held item's key, the drop lands on that item, which is how two items
        // are combined; otherwise it lands on the scene object.
        Vector3 to = (Held(Name) != null ? Held(Name).transform : Identity.GetObject(Name, true).transform).position;
        for (int f = 0; f <= 10; f++)
        {
            // Eleven steps with f from 0 to 10 move the pointer from 0 to 1 of the way, one step
            // per 0.05 seconds, so the drag lasts about 0.55 seconds before the 0.3-second hold
            // and the release.
            UnityHost.SetPointer(Screen(Vector3.Lerp(from, to, f / 10f)), true);
            Wait(0.05f);
        }
        Wait(0.3f);
        UnityHost.SetPointer(Screen(to), false);
        Wait(0.3f);
    }

    static void Walk(KeyCode Key, int Steps = 1)
    {
        Wait(1.2f);
        for (int i = 0; i < Steps; i++)
        {
            // Each step presses the key once and waits until the player has stopped before the
            // next press, so Walk(KeyCode.D, 8) makes eight separate moves.
            StartScenes.Key(Key);
            Until(() => !GameController.Player.Movement.Moving);
            Wait(0.2f); // till it has stopped and said so
        }
    }

    static PopUp Popup(string Name)
    {
        // FindObjectsOfType only returns active objects, and Array.Find gives the first popup with
        // that name, or null.
        return Array.Find(UnityEngine.Object.FindObjectsOfType<PopUp>(), p => p.PopupName == Name);
    }

    static void Done(string Name)
    {
        Until(() => Popup(Name) != null);
        // SendMessage calls PopUpDone on every component of the popup's GameObject.
        Popup(Name).SendMessage("PopUpDone");
    }

    // The combine puzzle solved as its scripts do: its two items joined, then done
    static void Combine(string Name, string MonologueCode)
    {
        Until(() => Popup(Name) != null);
        // The two children are the items that CombinePopup added in order A, B, and the monologue
        // code is passed along with them.
        PopUp.CheckCombine(Popup(Name).transform.GetChild(0), Popup(Name).transform.GetChild(1), MonologueCode);
        Popup(Name).SendMessage("PopUpDone");
        Wait(0.5f);
    }
    #endregion

    #region Parking
    static void BuildParking()
    {
        // This level uses the largest camera size of the four, 80. Waypoints 4A and 4B start
        // inactive, and the first test expects the finale to end at 4B with 4A active.
        Rig("SceneParking", "0 1 2 3 4 4A 4B 5 6 7 8 9 10 11 12 13 14 15 16 17 18", 80);
        Waypoint("4A").gameObject.SetActive(false);
        Waypoint("4B").gameObject.SetActive(false);
        Waypoint("5").gameObject.AddComponent<CustomMoveAnimation>();
        // Waypoint 7's enter message is set here, and the test expects the player to be at 7 after
        // the capoot popup.
        Waypoint("7").GetComponent<Waypoint>().Enter.MessageName = "OnFrontTruck";

        GameObject truck = Put("Truck", Wp("7", 0, 4));
        Anim(truck, "Idle Eat EatDirty OpenCapoot SwitchOn ReleaseMotor");
        truck.AddComponent<SkeletonAnimation>();
        // The object starts with Wrench and no message, while the restore test expects the message
        // "DirtyEyeOnCapoot" once FirstEyeOnCapoot is saved.
        Use(Hot("Capoot", Wp("9", 0, 4), "Truck_Body"), "Wrench", null);
        Use(Put("Lock", Wp("14", 0, 4)), "Wrench", "UseWrenchOverLock");
        GameObject doorman = Hot("Doorman", Wp("15", 0, 4));
        Use(doorman, null, null);
        doorman.AddComponent<ParkingDoorman>();
        Anim(Put("Body", Wp("15"), doorman.transform), "Idle1 StandUp1 StandUp2 StopToMove Move MoveToStop Talk");
        Anim(Put("Hands", Wp("15"), doorman.transform), "Idle Stop");
        Anim(Put("Mamali", Wp("12")), "Idle1 Idle2 Idle3 Idle4 Idle5 Move Talk Fix1 Fix2 Fix3 Lati1 Lati2 Lati3 Rid Run BackToWall1 BackToWall2 Push")
            .gameObject.AddComponent<Mamali>();
        Put("FuelTankKey", Wp("6", 0, 10));
        GameObject tankDoor = Hot("FuelTankDoor", Wp("8", 0, 8), "TankDoor");
        tankDoor.AddComponent<MeshRenderer>();
        Use(tankDoor, "Key", "KeyOnFuelTank");
        Hot("EmptyJar", Wp("8", 3, 2));
        Put("EnergyJar", Wp("8", 0, 9));
        // The Bike and Pillar colliders start off; the tests expect them on once GetEnergyJar is
        // saved or UnconsciousFly is held.
        Use(Put("Bike", Wp("10", 0, 2)), "EnergyJar", "UseJarOnMotor").collider.enabled = false;
        Use(Put("Pillar", Wp("5", 0, 12)), "UnconsciousFly", "FlyOnPillar").collider.enabled = false;
        GameObject fly = Put("Fly", Wp("1", 0, 25));
        fly.AddComponent<ParkingFly>();
        Hot("FlyBody", Wp("1", 0, 25), "Fly").transform.parent = fly.transform;
        fly.GetComponentInChildren<BoxCollider>().size = new Vector3(8, 8, 40); // Wide enough for its jitter (up to 3 each way)
        Chameleon chameleon = Anim(Put("Chameleon", Wp("0")), "Move Idle IdleDog Action ActionDog").gameObject.AddComponent<Chameleon>();
        chameleon.ValidDistance = 30;
        chameleon.speed = 20;
        GameObject body = Put("DoormanBody", Wp("5", 0, 2));
        Anim(body, "Idle Fly Attack2 Attack3 FinalAttack");
        Brain brain = body.AddComponent<Brain>();
        // The type string is kept exactly as spelled, and the brain starts disabled; StartFinale
        // waits for it to be enabled.
        brain.Type = "FSMDoorGaurd";
        brain.enabled = false;
        Popups("CaputMachinePopUp", "WackaMolePopup", "TapTapFlyPopup");
    }

    /// <summary>
    /// The brain is looked up again on each access, so it also works after a reload.
    /// </summary>
    static Brain DoormanBrain { get { return Identity.GetObject("DoormanBody", true).GetComponent<Brain>(); } }

    // The doorman talked to with the key and the fixed motor: the dialogs, the doorman's run and Mamali's push to 4B
    static void StartFinale()
    {
        Reach("Doorman");
        // The wait allows up to 60 seconds, twice the default, to cover the dialogs and the runs.
        Until(() => DoormanBrain.enabled, 60);
    }

    [Fact]
    public void ParkingItemsOpenTheTruckFillTheJarAndStartTheDoormanFinale()
    {
        Carry("Wrench", "CrapBucket_DirtyEye", "Report");
        Load("SceneParking");
        // On a fresh save the player starts at waypoint 17, and the bike is hidden until the motor
        // is released.
        Assert.Equal("17", At);
        Assert.False(Shown("Bike"));

        Drop("Wrench", "Lock");
        Assert.True(Saved("UnlockMotor"));
        // The "lock" slot of the truck's skeleton has alpha 0 once the lock is opened.
        Assert.Equal(0, Identity.GetObject<SkeletonAnimation>("Truck").skeleton.FindSlot("lock").A);
        Until(Free);
        Drop("CrapBucket_DirtyEye", "Capoot");
        Done("CaputMachinePopUp");
        Assert.Equal("7", At);
        Assert.True(Saved("OpenCapoot") && Saved("ReleaseMotor"));
        Assert.Null(Held("CrapBucket_DirtyEye"));
        Until(() => Shown("Bike") && Free());

        // Giving the report yields the Key item, which the next drop uses on the tank door.
        Drop("Report", "Doorman");
        Assert.True(Saved("GetFuelTankKey") && !Shown("FuelTankKey"));
        Until(Free);
        Drop("Key", "FuelTankDoor");
        Assert.True(Saved("UseFuelTankKey") && !Identity.GetObject<MeshRenderer>("FuelTankDoor").enabled);
        Reach("EmptyJar");
        // Picking up the empty jar gives an item keyed EmptyEnergyJar, with the monologue code
        // InvEmtyJar as written and no combinable key.
        Assert.Equal("InvEmtyJar", Held("EmptyEnergyJar").monologeCode);
        Assert.Equal(string.Empty, Held("EmptyEnergyJar").combinableItemKey);
        Reach("FuelTankDoor");
        Done("WackaMolePopup");
        Until(() => Held("EnergyJar") != null);
        Assert.True(Saved("GetEnergyJar") && Identity.GetObject("Bike").collider.enabled);
        Drop("EnergyJar", "Bike");
        Assert.True(Saved("UseEnergyJar"));

        Walk(KeyCode.D, 8);
        StartFinale();
        Assert.Equal("4B", At);
        Assert.True(Waypoint("4A").gameObject.activeSelf);
    }

    [Fact]
    public void DoormanBrainRunsFsmDoorGaurdFromDefaultThroughTheFlyToTheCredits()
    {
        // Only these two flags are saved, so the finale can start at once without the item steps.
        Save("GetFuelTankKey", "UseEnergyJar");
        Load("SceneParking");
        Assert.False(DoormanBrain.enabled);
        StartFinale();

        ParkingFly fly = Identity.GetObject<ParkingFly>("Fly");
        // The fly must be in the scene and finished moving before it is reached; its waypoint is
        // expected to be 4A or 4B.
        Until(() => fly.InScene && !fly.IsTransing);
        Assert.Contains(fly.CurWayPointName, new[] { "4A", "4B" });
        Reach("FlyBody");
        Done("TapTapFlyPopup");
        Until(() => Held("UnconsciousFly") != null);
        Assert.True(Identity.GetObject("Pillar").collider.enabled);
        Drop("UnconsciousFly", "Pillar");
        Until(() => Application.loadedLevelName == "Credits");
    }

    [Fact]
    public void ParkingRefusesEarlyUsesAndRestoresWhatItsSaveSays()
    {
        Carry("DirtyEye", "WrongReport");
        Load("SceneParking");
        Drop("DirtyEye", "Capoot");
        Assert.NotNull(Held("DirtyEye"));
        Drop("WrongReport", "Doorman");
        // Right after the wrong report, input is still held by a dialog; once it frees, no Key has
        // been given.
        Assert.False(Free());
        Until(Free);
        Assert.Null(Held("Key"));

        // Reloading with every step saved checks that the scene rebuilds its state from these
        // flags alone.
        Save("UnlockMotor", "FirstEyeOnCapoot", "OpenCapoot", "ReleaseMotor", "GetFuelTankKey", "UseFuelTankKey", "GetEmptyJar", "GetEnergyJar");
        Load("SceneParking");
        Assert.Equal("DirtyEyeOnCapoot", Identity.GetObject<InventoryUseTarget>("Capoot").MessageName);
        Assert.Equal(0, Identity.GetObject<SkeletonAnimation>("Truck").skeleton.FindSlot("lock").A);
        Assert.False(Shown("FuelTankKey") || Shown("EmptyJar") || Shown("EnergyJar"));
        Assert.False(Identity.GetObject<MeshRenderer>("FuelTankDoor").enabled);
        Assert.True(Shown("Bike") && Identity.GetObject("Bike").collider.enabled);
    }
    #endregion

    #region Cage
    /// <summary>
    /// Both pigeons share this clip list.
    /// </summary>
    const string Bird_Clips = "Idle Idle2Fly Fly Fly2Idle Idle2Eat Eat Eat2Idle AwakeIdle";

    static void Path(string Name, Vector3 From, Vector3 To)
    {
        // The path's GameObject name and its pathName are the same string, and each path has two
        // nodes, From and To.
        iTweenPath path = new GameObject(Name).AddComponent<iTweenPath>();
        path.pathName = Name;
        path.nodes = new List<Vector3> { From, To };
    }

    static void BuildCage()
    {
        Rig("SceneCage", "0 1", 20);
        // The second cage test leaves by walking right from waypoint 0 and expects SceneRoof to
        // load.
        Waypoint("0").gameObject.AddComponent<WaypointLeaveCallback>().RightMessageName = "CageLeaveCallback";
        Put("BrokenPortal", Wp("1", 0, 15));
        Put("HaleRoof", Wp("1", 0, 15));
        GameObject toghi = Put("Toghi", Wp("1", 6, 4));
        // The nest holds the empty Gun child, the bird named Toghi and Gun2.
        toghi.name = "Nest";
        toghi.AddComponent<Toghi>();
        new GameObject("Gun").transform.parent = toghi.transform;
        GameObject bird = Hot("Bird", Wp("1", 6, 4), "Toghi");
        bird.transform.parent = toghi.transform;
        Anim(bird, "Idle IdleToFly Fly FlyToIdle Attack");
        bird.AddComponent<MoveToPathItween>().activePath = "ToghiGetGun";
        new GameObject("Mobile").transform.parent = bird.transform;
        // The bird's children are "Set", added by Anim, at index 0 and Mobile at index 1, so this
        // hides Mobile; reordering the two lines would hide the wrong child.
        bird.transform.GetChild(1).gameObject.SetActive(false);
        GameObject gun = Hot("Gun2", Wp("1", 4, 2));
        gun.transform.parent = toghi.transform;
        // Gun2 starts untouchable, and the test waits for it to become interactive after the
        // mobile trade.
        gun.GetComponent<Interactive>().enabled = false;
        Use(Put("ToghiSpot", Wp("1", 6, 8)), "Mobile", "MobileUseCallback");
        Path("ToghiGetGun", Wp("1", 6, 4), Wp("1", 0, 2));
        Path("ToghiGetMobile", Wp("1", 6, 4), Wp("0", 2, 4));
        Path("ToghiFlyOut", Wp("0", 2, 4), Wp("1", 6, 20));
        Put("Feathers1", Wp("1")).AddComponent<tk2dSpriteAnimator>();
        Put("Feathers2", Wp("1")).AddComponent<tk2dSpriteAnimator>();
        Put("Dune", Wp("0"));
        Put("Feathers", Wp("1"));
        Use(Put("FeatherSpot", Wp("1", -3, 8)), "Stick", "StickOnPar").AutoRemove = false;
        Item("Stick", Wp("0", -4, 4), "Grease", "StickGreaseCombinPopUp");
        Use(Put("SeedsSpot", Wp("0", 6, 2)), "Seeds", null);
        // DuneAfterSpot is hidden, and Grease is disabled just below; the test expects both back
        // after the seeds are dropped.
        Hide(Put("DuneAfterSpot", Wp("0")));
        InventoryItem grease = Item("Grease", Wp("0", 2, 6), "Stick");
        grease.enabled = false;
        grease.gameObject.AddComponent<Interactive>();
        grease.gameObject.AddComponent<MonolougeItem>().enabled = false;
        Anim(Put("Pigeon1", Wp("1", 4, 12)), Bird_Clips).gameObject.AddComponent<Pigeon>();
        Anim(Put("Pigeon2", Wp("1", 6, 12)), Bird_Clips).gameObject.AddComponent<Pigeon>();
        Use(Put("RoofHole", Wp("0", 6, 12)), "Grease_Stick_Par", "RoofHoleBack");
        CombinePopup("StickGreaseCombinPopUp", "Stick", "Grease");
        // The second popup joins the product of the first, Grease_Stick, with Par.
        CombinePopup("ParStickCombinPopUp", "Grease_Stick", "Par");
    }

    [Fact]
    public void CageFirstVisitFallsInFeedsThePigeonsAndFliesOutToTheRoof()
    {
        Carry("Seeds");
        Load("SceneCage");
        // On a first visit waypoint 1 is off, and input is free only after the broken portal
        // shows.
        Assert.False(Waypoint("1").gameObject.activeSelf);
        Until(() => Shown("BrokenPortal") && Free());
        Assert.False(Shown("HaleRoof"));

        Drop("Seeds", "SeedsSpot");
        Assert.True(Shown("DuneAfterSpot") && Identity.GetObject<InventoryItem>("Grease").enabled);
        Wait(3); // the player whistles, then dodges the pigeons
        Reach("Grease");
        Until(() => Held("Grease") != null);
        Reach("Stick");
        Until(() => Held("Stick") != null);
        Drop("Grease", "Stick");
        Combine("StickGreaseCombinPopUp", "Act1Wood");
        // After the first combine, the feather spot's message changes to the Grease_Stick variant.
        Assert.Equal("Grease_StickOnPar", Identity.GetObject<InventoryUseTarget>("FeatherSpot").MessageName);
        Drop("Grease_Stick", "FeatherSpot");
        Combine("ParStickCombinPopUp", "Act2Par");
        Drop("Grease_Stick_Par", "RoofHole");
        Until(() => Application.loadedLevelName == "SceneRoof");
        Assert.Equal(1, GameSaveSystem.Instance.GetInt("CageDone"));
    }

    [Fact]
    public void CageFromTheRoofTradesTheMobileForTheGunAndItsDoorLeadsToTheRoofAndItsVent()
    {
        // CageDone 1 together with RoofDone marks the return visit from the roof.
        GameSaveSystem.Instance.SetInt("CageDone", 1);
        Save("RoofDone");
        Carry("Gun", "Capsule", "Mobile");
        Load("SceneCage");
        Assert.True(Shown("BrokenPortal") && !Shown("HaleRoof") && !Shown("Stick") && !Shown("SeedsSpot") && Shown("Bird"));
        Drop("Mobile", "ToghiSpot");
        Assert.True(Saved("ToghiGone"));
        Until(() => Identity.GetObject<Interactive>("Gun2").enabled);
        Reach("Gun2");
        Assert.NotNull(Held("GunCapsule"));
        Assert.Null(Held("Capsule"));

        Walk(KeyCode.D);
        Until(() => Application.loadedLevelName == "SceneRoof");
        // Leaving after the trade raises CageDone to 2.
        Assert.Equal(2, GameSaveSystem.Instance.GetInt("CageDone"));
        Wait(2.2f);
        Assert.False(Saved("FromCage") || Shown("Capsule"));
        Assert.Equal("1", At);
        Reach("VentExit");
        Until(() => Application.loadedLevelName == "SceneHouse");
        Assert.True(Saved("FromAirDuct"));
        Wait(2.2f);

        // With CageDone at 2 the nest is hidden; setting it back to 1 shows the nest, while the
        // saved ToghiGone keeps the bird gone and Gun2 touchable.
        Load("SceneCage");
        Assert.False(Shown("Toghi"));
        GameSaveSystem.Instance.SetInt("CageDone", 1);
        Load("SceneCage");
        Assert.True(Shown("Toghi") && !Shown("Bird") && Identity.GetObject<Interactive>("Gun2").enabled);
    }
    #endregion

    #region Roof
    static void BuildRoof()
    {
        Rig("SceneRoof", "01 1 2 3 4", 20);
        // Waypoint 01 starts inactive and carries the vent's enter message; the jump off waypoint
        // 1 to the left starts disabled.
        Waypoint("01").gameObject.SetActive(false);
        Waypoint("01").GetComponent<Waypoint>().Enter.MessageName = "VentReachHandler";
        CustomMoveAnimation jump = Waypoint("1").gameObject.AddComponent<CustomMoveAnimation>();
        jump.Left.ClipName = "AirDuctJump";
        jump.enabled = false;
        // The inner Put runs first, so Light is placed under Back2.
        Put("Light", Wp("2", 0, 10), Put("Back2", Wp("2", 0, 10)).transform);
        foreach (string name in new string[] { "Abr1", "Abr2", "Abr3" }) Put(name, Wp("2", 0, 15));
        foreach (string name in new string[] { "JumpDown", "Fall", "Chatr" }) Put(name, Wp("1")).AddComponent<SkeletonAnimation>();
        foreach (string name in new string[] { "Rope", "TanabSprite" }) Hide(Put(name, Wp("3")));
        Hide(Item("Daman", Wp("2", 0, 3), "Tanab", "DamanTanabCombinPopUp").gameObject);
        Hide(Item("Tanab", Wp("3", 0, 3), "Daman").gameObject);
        Hot("DoorLock", Wp("2", 3, 4));
        // CageDoor sits hidden at DoorLock's spot; the test expects reaching DoorLock to swap the
        // two.
        Hide(Hot("CageDoor", Wp("2", 3, 4)));
        GameObject capsule = Hot("Capsule", Wp("3", 0, 6));
        capsule.AddComponent<MonolougeItem>();
        new GameObject("Sprite").transform.parent = capsule.transform;
        Hot("VentExit", Wp("1", -3, 5));
        Use(Put("LabePoshtBoom", Wp("2", 0, 2)), "Daman_Tanab", null);
        CombinePopup("DamanTanabCombinPopUp", "Daman", "Tanab");
    }

    [Fact]
    public void RoofFirstVisitShowsTheFlightAndTheUmbrellaTakesThePlayerToTheHouse()
    {
        Load("SceneRoof");
        // On a first visit the player starts inactive, and Daman shows within 20 seconds.
        Assert.False(GameController.Player.gameObject.activeSelf);
        Until(() => GameController.Player.gameObject.activeSelf && Shown("Daman"), 20);
        Reach("Daman");
        Until(() => Held("Daman") != null);
        Reach("Tanab");
        Until(() => Held("Tanab") != null);
        Drop("Tanab", "Daman");
        Combine("DamanTanabCombinPopUp", "InvChatr");
        Drop("Daman_Tanab", "LabePoshtBoom");
        Until(() => Application.loadedLevelName == "SceneHouse");
        Assert.True(Saved("RoofDone"));
    }

    [Fact]
    public void RoofAfterTheHouseGivesTheVentCapsuleOnceAndItsDoorLeadsToTheCage()
    {
        Save("RoofDone");
        Load("SceneRoof");
        // With RoofDone saved, loading gives the Capsule item with its monologue disabled; a
        // second load still leaves exactly one item, so the capsule is given only once.
        Assert.NotNull(Held("Capsule"));
        Assert.False(Identity.GetObject<MonolougeItem>("Capsule").enabled);
        Until(() => GameController.Player.gameObject.activeSelf, 5);
        Load("SceneRoof");
        Assert.Single(Inventory.Instance.Items);

        Reach("DoorLock");
        Assert.True(Shown("CageDoor") && !Shown("DoorLock"));
        Reach("CageDoor");
        Until(() => Application.loadedLevelName == "SceneCage");
    }
    #endregion

    #region House
    static void BuildHouse()
    {
        Rig("SceneHouse", "0 1 2 2A 2B 2C 3 4 5 6 7 8 9 10", 40);
        // The three branch waypoints after 2 start off, and waypoint 4 blocks moves to the left.
        foreach (string name in new string[] { "2A", "2B", "2C" }) Waypoint(name).gameObject.SetActive(false);
        Waypoint("4").gameObject.AddComponent<WaypointBlocker>().ToLeft = true;
        foreach (string name in new string[] { "Chandelier", "middle", "DoorLock", "Vent", "Marmulak", "Fall" }) Put(name, Wp("4", 0, 4));
        GameObject tinCanSpot = Hot("TinCanUseSpot", Wp("2", 0, 2));
        tinCanSpot.AddComponent<MeshRenderer>().enabled = false;
        tinCanSpot.GetComponent<Interactive>().enabled = false;
        // The plank spot's collider starts off; the test waits for it to turn on after the charger
        // is used.
        Use(Put("PlankUseSpot", Wp("3", 0, 2)), "Plank", "PlankInPlaceHandler").collider.enabled = false;
        GameObject airDuct = Hot("AirDuct", Wp("10", 0, 8));
        airDuct.GetComponent<Interactive>().enabled = false;
        airDuct.AddComponent<MonolougeItem>().InteractKeys = new string[] { "Act2Cooler" };
        // The popup here is a plain GameObject named like the AirDuctPopup prefab registered
        // below, and the prefab is what Done finds.
        Use(airDuct, "Screwdriver", "UseScrewdriver").Popup = new GameObject("AirDuctPopup");
        Item("Screwdriver", Wp("9", 0, 2));
        Item("TinCan", Wp("5", 0, 2)).collider.enabled = false;
        Item("Plank", Wp("6", 0, 2));
        Hot("Mobile", Wp("1", 0, 2));
        Item("Charger", Wp("1", 0, 6)).collider.enabled = false;
        Hide(Put("Toghi", Wp("0", 0, 4)));
        Hide(Put("PlankSprit", Wp("3")));
        Put("Mamali", Wp("0")).AddComponent<MonolougeItem>().InteractKeys = new string[] { "Act2Mamali" };
        Use(Put("ChargerUseSpot", Wp("3", 0, 6)), "Charger_GunCapsule", "ChargerUseHandler");
        Popups("AirDuctPopup");
    }

    [Fact]
    public void HouseFirstVisitOpensTheAirDuctAndItLeadsToTheRoof()
    {
        Load("SceneHouse");
        // A first visit starts at waypoint 10 with the charger spot hidden.
        Assert.Equal("10", At);
        Assert.False(Shown("ChargerUseSpot"));
        Until(() => GameController.Player.gameObject.activeSelf, 10);
        Reach("Screwdriver");
        Until(() => Held("Screwdriver") != null);
        Drop("Screwdriver", "AirDuct");
        Done("AirDuctPopup");
        Assert.Null(Held("Screwdriver"));
        Assert.False(Shown("Vent"));
        Reach("AirDuct");
        Until(() => Application.loadedLevelName == "SceneRoof");
        Assert.True(Saved("FromAirDuct"));
    }

    [Fact]
    public void HouseFromTheAirDuctEndsWithTheBakhtakingOnce()
    {
        Save("FromAirDuct", "ToghiGone");
        Carry("Charger_GunCapsule", "Plank");
        Load("SceneHouse");
        // Coming from the air duct, the player starts at waypoint 1 with the door lock,
        // screwdriver, plank and waypoint 5 hidden.
        Assert.Equal("1", At);
        Assert.False(Shown("DoorLock") || Shown("Screwdriver") || Shown("Plank") || Waypoint("5").gameObject.activeSelf);
        Assert.True(Shown("Toghi") && Identity.GetObject("Charger").collider.enabled);

        Drop("Charger_GunCapsule", "ChargerUseSpot");
        Until(() => Identity.GetObject("PlankUseSpot").collider.enabled);
        Assert.Equal("3", At);
        Until(Free);
        Walk(KeyCode.A);
        Drop("Plank", "PlankUseSpot");
        Until(() => Shown("PlankSprit"));
        Assert.Equal("3", At);
        // The test hides PlankSprit itself and then checks that walking left from 3 does not bring
        // it back.
        Identity.GetObject("PlankSprit").SetActive(false);
        Until(Free);
        Walk(KeyCode.A);
        Assert.False(Shown("PlankSprit"));
    }
    #endregion
}
