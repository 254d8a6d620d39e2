/*
 * Plays four levels end to end, each built in code rather than from a scene file. A builder is
 * registered with UnityHost under the scene's name and loaded through SceneLoader. The test then
 * drives the level with hand grabs, inventory drops, key presses and popup results, checking
 * waypoints, inventory, save flags, spoken text and the loaded scene. Save flags set before
 * loading choose which visit a level plays, such as a first visit or a later one. The constructor
 * registers empty builders for all five scene names, so a level that hands off to another still
 * gets a loadable scene. The helpers at the top create objects under the names the tests later
 * look up through Identity.
 */
using UnityEngine;
using Xunit;

/// <summary>Jobs 25-27 and 29: the dressing room, the main hall by day and night, the elevator and the crawl space.</summary>
public class LevelTests1 : GameTest
{
    public LevelTests1()
    {
        // Empty builders make every transition target loadable; a test that plays a level
        // registers its real builder again under the same name before loading.
        foreach (string level in new[] { "SceneDressingRoom", "SceneMainHall", "SceneElevator", "SceneParking", "SceneCrawlSpace" })
        {
            UnityHost.RegisterScene(level, () => { });
        }
    }

    #region Scene objects and driving
    static GameObject Put(string Name, float X, float Y = 0, Transform Parent = null)
    {
        return StartScenes.Named(Name, new Vector3(X, Y, 0), Parent);
    }

    /// <summary>
    /// Returns the added component, not the object, so a field can be set on it in one line.
    /// </summary>
    static T Put<T>(string Name, float X = 0, float Y = 0, Transform Parent = null) where T : Component
    {
        return Put(Name, X, Y, Parent).AddComponent<T>();
    }

    /// <summary>
    /// Looked up through the player's movement, so it only works once a level with that waypoint is
    /// loaded.
    /// </summary>
    static Waypoint Wp(string Name)
    {
        return GameController.Player.Movement.GetWaypoint(Name);
    }

    /// <summary>
    /// Frames are pumped until the loader has switched levels, then 2.2 s, 66 frames at 30 per
    /// second, run before the test acts.
    /// </summary>
    static void Load(string Level)
    {
        SceneLoader.LoadLevel(Level);
        while (Application.loadedLevelName != Level) StartScenes.Frame();
        Wait(2.2f);
    }

    static bool Saved(string Key)
    {
        return GameSaveSystem.Instance.GetBool(Key);
    }

    /// <summary>
    /// Value defaults to true; tests pass false to write a flag as cleared before loading.
    /// </summary>
    static void Save(string Key, bool Value = true)
    {
        GameSaveSystem.Instance.SetBool(Key, Value);
    }

    static bool Removed(string Hint)
    {
        // The stored value is taken as entries each ending in ";". A ";" is put in front so the
        // first entry matches too. For example "16;59;" becomes ";16;59;", which contains ";59;",
        // so Removed("59") is true.
        return (";" + GameSaveSystem.Instance.GetString("RemovedHintCode")).Contains(";" + Hint + ";");
    }

    static AnimationController Anim(GameObject Go, string Clips, bool Controller = true)
    {
        // One space-separated string gives the clip list. AnimationDef and the child slot named
        // Set share it, and the slot points back at Go.
        string[] clips = Clips.Split(' ');
        Go.AddComponent<AnimationDef>().animationNames = clips;
        GameObject set = new GameObject("Set");
        set.transform.parent = Go.transform;
        PlayerAnimationSlot slot = set.AddComponent<PlayerAnimationSlot>();
        slot.name = "Set";
        slot.AnimationDefObject = Go;
        slot.Clips = clips;
        // With Controller false nothing is added and null comes back, so callers that pass false
        // must not chain on the result.
        return Controller ? Go.AddComponent<AnimationController>() : null;
    }

    static GameObject Hot(string Name, float X, float Y = 0, Transform Parent = null)
    {
        GameObject go = Put(Name, X, Y, Parent);
        go.AddComponent<BoxCollider>();
        go.AddComponent<Interactive>();
        return go;
    }

    static InventoryUseTarget Use(GameObject Go, string Item, string Message = null)
    {
        // An existing BoxCollider is reused. The box is set to 1.5 by 1.5, 40 deep along z, and
        // made a trigger, with a kinematic rigidbody beside it. Message may stay null.
        BoxCollider box = Go.GetComponent<BoxCollider>() ?? Go.AddComponent<BoxCollider>();
        box.size = new Vector3(1.5f, 1.5f, 40);
        box.isTrigger = true;
        Go.AddComponent<Rigidbody>().isKinematic = true;
        InventoryUseTarget target = Go.AddComponent<InventoryUseTarget>();
        target.ItemToUse = Item;
        target.MessageName = Message;
        return target;
    }

    /// <summary>
    /// A puzzle spot whose popup prefab is registered here too, so opening it can load the popup.
    /// </summary>
    static InventoryItem Spot(string Name, string Popup, float X, float Y = 0, Transform Parent = null)
    {
        GameObject go = Put(Name, X, Y, Parent);
        go.AddComponent<BoxCollider>();
        InventoryItem item = go.AddComponent<InventoryItem>();
        item.itemFunction = InventoryItem.ItemType.PuzzleSpot;
        item.combinePopupName = Popup;
        Popups(Popup);
        return item;
    }

    static void Popups(params string[] Names)
    {
        foreach (string name in Names)
        {
            // C# gives a foreach variable a fresh copy per pass, so each factory builds the popup
            // of its own name.
            UnityHost.RegisterPrefab("Prefabs/Popups/" + name, () => new GameObject(name).AddComponent<PopUp>().gameObject);
        }
    }

    static void Grab(string Name)
    {
        GameObject go = Identity.GetObject(Name, true);
        // The grab is simulated as the player's right hand touching the object. The object must
        // exist, since its GameObject is handed straight to HandCollisionData.
        new HandCollisionData(GameController.Player.HandController.RightHand, go).Grab();
    }

    static void PopupEnds(string Name, string How = "PopUpDone")
    {
        // Every open popup with that name gets the message, PopUpDone by default or PopUpFail. If
        // none is open, nothing happens.
        foreach (PopUp popup in UnityEngine.Object.FindObjectsOfType<PopUp>())
        {
            if (popup.PopupName == Name) popup.SendMessage(How);
        }
    }

    static void Drop(string Key, string Name)
    {
        Drop(Key, Identity.GetObject(Name, true).transform);
    }

    /// <summary>
    /// The bag is opened and given 0.5 s. The pointer presses the item, jumps to the target, holds
    /// for Hold and then releases there. If several items share the key, the last one found is
    /// taken. A key not in the bag leaves item null, so reading its position throws.
    /// </summary>
    static void Drop(string Key, Transform Target, float Hold = 0.3f)
    {
        Inventory.Instance.Open();
        Wait(0.5f);
        Transform item = null;
        foreach (InventoryItem i in Inventory.Instance.Items) if (i.key == Key) item = i.transform;
        UnityHost.SetPointer(Camera.main.WorldToScreenPoint(item.position), true);
        Wait(0.2f);
        UnityHost.SetPointer(Camera.main.WorldToScreenPoint(Target.position), true);
        Wait(Hold);
        UnityHost.SetPointer(Camera.main.WorldToScreenPoint(Target.position), false);
        Wait(0.3f);
    }

    static string Said { get { return GameObject.Find("MonolougeText").GetComponent<GUIOutlinedText>().text; } }

    static string At { get { return GameController.Player.Movement.CurrentWaypointName; } }

    /// <summary>
    /// Each step is one key press followed by 1.5 s, 45 frames, for the move to finish.
    /// </summary>
    static void Walk(KeyCode Key, int Steps = 1)
    {
        for (int i = 0; i < Steps; i++) { StartScenes.Key(Key); Wait(1.5f); }
    }

    static string Subtitle { get { return GameObject.Find("DialogText").GetComponent<GUIOutlinedText>().text; } }
    #endregion

    #region Dressing room
    /// <summary>
    /// A pickup placed at height 2 whose collider and InventoryItem component both start disabled.
    /// </summary>
    static InventoryItem Item(string Name, float X, string Combine = "", string Popup = "")
    {
        GameObject go = Put(Name, X, 2);
        go.AddComponent<BoxCollider>().enabled = false;
        InventoryItem item = go.AddComponent<InventoryItem>();
        item.key = Name;
        item.combinableItemKey = Combine;
        item.combinePopupName = Popup;
        item.enabled = false;
        return item;
    }

    static void BuildDressingRoom()
    {
        LevelScene.Build("SceneDressingRoom", "0 1 2 3 4 5 6 7 8 9 10");
        Transform waypoints = GameObject.Find("Waypoints").transform;
        // Only waypoints 0, 1, 2 and 4 start active.
        foreach (string name in "3 5 6 7 8 9 10".Split(' ')) waypoints.FindChild(name).gameObject.SetActive(false);
        waypoints.FindChild("2").gameObject.AddComponent<WaypointBlocker>().ToRight = true;
        waypoints.FindChild("2").gameObject.AddComponent<CustomMoveAnimation>();
        // Read in pairs, waypoint name then enter message, so i steps by two: waypoint 4 sends
        // PlayerAscendCompleteHandler, and so on.
        string[] enters = { "4", "PlayerAscendCompleteHandler", "3", "ConveyerDropBackHandler", "6", "PlayerDescendCompleteHandler", "10", "ReachedLastWaypointHandler" };
        for (int i = 0; i < enters.Length; i += 2) waypoints.FindChild(enters[i]).GetComponent<Waypoint>().Enter.MessageName = enters[i + 1];
        foreach (string name in "BakhtakooStat FariborzStat EmptyStat HatchesBottomLeft HatchesBottomRight HatchesTopLeft HatchesTopRight RightHatch LeftHatch MachinaryDTop MachinaryDBottom MachinaryDLeft MachinaryDRight".Split(' '))
        {
            Put<tk2dClippedSprite>(name);
        }
        foreach (string name in "ScanlineStats Hook TopLock BottomLock RodMiddle RodTop RodTopClamp Rod Pants BatteryTank Banister ScanlineIdentification RedScreen Samad".Split(' ')) Put(name, 0);
        Put<tk2dSpriteAnimator>("Belt");
        Put<StatScreen>("Screen");
        Put<ConveyerBelt>("Conveyer").Speed = 24;
        Put<Cabinet>("Cabinet");
        Put<ClothingMachine>("PantsDevice");
        Put<BatteryDispenser>("BatteryDispenser");
        Put<DressingRoomPlatform>("Platform");
        Put<tk2dSprite>("HumanSprite");
        // AutoRemove is off, so a use on the human does not by itself take the GunCapsule away.
        Use(Put("Human", 36, 2), "GunCapsule", "GunCapsuleUseHandlerNoBattery").AutoRemove = false;
        Item("Suit", 3).itemFunction = InventoryItem.ItemType.Collectable;
        Hot("GunAndCapsule", 4).GetComponent<Interactive>().enabled = false;
        Item("Capsule", 4);
        Item("Gun", 5, "Capsule", "GunCapsuleCombinPopUp");
        Popups("GunCapsuleCombinPopUp", "Eye2BinCombinPopUp");
        GameObject battery = Hot("Battery", 40, 4);
        battery.GetComponent<Interactive>().enabled = false;
        battery.AddComponent<FloatingObject>();
        battery.AddComponent<MonolougeItem>();
        foreach (string name in new[] { "Lever", "Battery1", "BatteryOut", "OutDoor" }) Hot(name, 42).AddComponent<MonolougeItem>();
        GameObject doors = Spot("Doors", "DoorsPopup", 44).gameObject;
        doors.GetComponent<BoxCollider>().enabled = false;
        doors.AddComponent<MachineryDoors>();
        GameObject device = Hot("IdentificationDevice", 2);
        device.AddComponent<IdentificationDevice>();
        Put("GreenScreen", 2, 0, device.transform).SetActive(false);
        Hot("Tank", 8);
        Hot("CrawlSpaceDoor", 9).GetComponent<Interactive>().enabled = false;
    }

    static void LoadDressingRoom()
    {
        // Both tutorial flags are set before loading, so no tutorial runs in the dressing room.
        GameSaveSystem.Instance.TutorialDone = true;
        Tutorial.IsBusy = false;
        UnityHost.RegisterScene("SceneDressingRoom", BuildDressingRoom);
        Load("SceneDressingRoom");
    }

    [Fact]
    public void DressingRoomFirstVisitSuitsThePlayerUpAndSendsHimToTheMainHall()
    {
        LoadDressingRoom();
        Wait(7f);
        Assert.True(Identity.GetObject("Samad") == null);
        Grab("IdentificationDevice");
        Assert.True(Identity.GetObject("GreenScreen").activeSelf);
        Wait(1.8f);
        Grab("Suit");
        Wait(2f);
        Assert.False(Inventory.Instance.HasItem("Suit"));
        // Three steps right reach waypoint 4. Five seconds later the player is back at 2, where
        // the gun pieces are picked up.
        Walk(KeyCode.D, 3);
        Assert.Equal("4", At);
        Wait(5f);
        Assert.Equal("2", At);
        Wait(2f);
        Grab("GunAndCapsule");
        Wait(0.5f);
        Grab("Capsule");
        Wait(1.5f);
        Grab("Gun");
        Wait(1.5f);
        // Capsule was picked first, so Items[0] is the capsule the gun is dropped on.
        Drop("Gun", Inventory.Instance.Items[0].transform);
        PopupEnds("GunCapsuleCombinPopUp");
        Assert.True(Inventory.Instance.HasItem("GunCapsule"));
        Wait(0.5f);
        StartScenes.Key(KeyCode.D);
        Wait(3f);
        Assert.Equal("6", At);

        // A 3 s hold over the human. Without a battery the use only speaks; after the lever and
        // doors give a battery the same drop works and the GunCapsule is gone.
        Drop("GunCapsule", Identity.GetObject("Human").transform, 3f);
        Assert.Equal("No battery, no shot.", Said);
        Grab("Lever");
        Wait(3.5f);
        Grab("Doors");
        PopupEnds("DoorsPopup");
        Grab("Lever");
        Wait(3.5f);
        Assert.Equal("The lever drops a battery.", Said);
        Grab("Battery");
        Drop("GunCapsule", Identity.GetObject("Human").transform, 3f);
        Assert.Equal("That worked on the human.", Said);
        Assert.False(Inventory.Instance.HasItem("GunCapsule"));
        Wait(2.5f);
        // Four more steps right finish the first visit: the flag is saved and the main hall loads.
        Walk(KeyCode.D, 4);
        Assert.True(Saved("DressingRoomFirstTimePassed"));
        Assert.Equal("SceneMainHall", Application.loadedLevelName);
    }

    [Fact]
    public void DressingRoomLaterVisitGivesTheEyeOnceAndOpensTheCrawlSpaceDoor()
    {
        // With the first visit saved the level starts at waypoint 0 with the device's collider off
        // and Samad and waypoint 4 hidden.
        Save("DressingRoomFirstTimePassed");
        LoadDressingRoom();
        Assert.Equal("0", At);
        Assert.False(Identity.GetObject<Collider>("IdentificationDevice").enabled);
        Assert.False(Identity.GetObject("Samad", true).activeSelf);
        Assert.False(Wp("4").gameObject.activeSelf);
        // Two grabs of the tank leave one item, so the eye is given only once.
        Grab("Tank");
        Grab("Tank");
        Assert.Single(Inventory.Instance.Items);
        Assert.True(Inventory.Instance.HasItem("DirtyEye"));
        Grab("CrawlSpaceDoor");
        Wait(0.5f);
        Assert.Equal("SceneCrawlSpace", Application.loadedLevelName);
    }
    #endregion

    #region Crawl space
    static void BuildCrawlSpace()
    {
        LevelScene.Build("SceneCrawlSpace", "0 1 2 3 4 5 6");
        Transform darkness = Put("Darkness", 0).transform;
        // Two light spots, radius 2, as children of Darkness at x 6 and x 30.
        Put<CircleArea>("Spot", 6, 0, darkness).radius = 2;
        Put<CircleArea>("Spot2", 30, 0, darkness).radius = 2;
        // Instantiating this prefab gives an object named "Light(Clone)", which is how the tests
        // detect a light.
        UnityHost.RegisterPrefab("Prefabs/CrawlSpace/Light1", () => new GameObject("Light"));
    }

    static void LoadCrawlSpace()
    {
        UnityHost.RegisterScene("SceneCrawlSpace", BuildCrawlSpace);
        Load("SceneCrawlSpace");
        // The enter messages are set after the level has loaded and run its start-up, not in the
        // builder.
        Wp("0").Enter.MessageName = "ToDressingRoomHandler";
        Wp("3").Enter.MessageName = "FastMoveHandler";
        Wp("6").Enter.MessageName = "ToElevatorHandler";
    }

    [Fact]
    public void CrawlSpaceFromTheElevatorLeadsToTheDressingRoom()
    {
        LoadCrawlSpace();
        // FromElevator was never written, and the level starts at waypoint 5, its elevator end.
        Assert.Equal("5", At);
        Assert.Equal("Something big lives down here.", Said);
        Assert.True(Saved("CrawlSpaceFirstTimePassed"));
        Walk(KeyCode.A, 3);
        Assert.Equal("2", At);
        // After 13 s at waypoint 2 a light has been created; two more steps left reach waypoint 0
        // and the dressing room.
        Wait(13f);
        Assert.NotNull(GameObject.Find("Light(Clone)"));
        Walk(KeyCode.A, 2);
        Wait(1f);
        Assert.False(Saved("FromElevator"));
        Assert.Equal("SceneDressingRoom", Application.loadedLevelName);
    }

    [Fact]
    public void CrawlSpaceWithNoLightSpotNearTheCameraAddsNoLight()
    {
        // Moving Darkness to x 80 puts its spots at x 86 and x 110, away from the camera, so no
        // light appears in 16 s.
        UnityHost.RegisterScene("SceneCrawlSpace", () => { BuildCrawlSpace(); GameObject.Find("Darkness").transform.position = new Vector3(80, 0, 0); });
        Load("SceneCrawlSpace");
        Wait(16f);
        Assert.Null(GameObject.Find("Light(Clone)"));
    }

    [Fact]
    public void CrawlSpaceLaterFromTheDressingRoomMovesFastAndLeadsToTheElevator()
    {
        // With the first visit done and FromElevator false, the player starts at waypoint 1.
        // Reaching 3 fires FastMoveHandler, and 4 s later the player is at 5.
        Save("CrawlSpaceFirstTimePassed");
        Save("FromElevator", false);
        LoadCrawlSpace();
        Assert.Equal("1", At);
        Walk(KeyCode.D, 2);
        Wait(4f);
        Assert.Equal("5", At);
        Walk(KeyCode.D);
        Wait(1f);
        Assert.True(Saved("FromElevator"));
        Assert.Equal("SceneElevator", Application.loadedLevelName);
    }

    [Fact]
    public void CrawlSpaceCombinesTheEyeWithTheBucket()
    {
        // Slot 0 and slot 1 are seeded through save keys, each with a key, a partner and a combine
        // popup, so the bag starts with both pieces.
        GameSaveSystem.Instance.SetString("Key0", "DirtyEye");
        GameSaveSystem.Instance.SetString("CombineItemID0", "CrapBucket");
        GameSaveSystem.Instance.SetString("CombinePopup0", "Eye2BinCombinPopUp");
        GameSaveSystem.Instance.SetString("Key1", "CrapBucket");
        GameSaveSystem.Instance.SetString("CombineItemID1", "DirtyEye");
        GameSaveSystem.Instance.SetString("CombinePopup1", "Eye2BinCombinPopUp");
        Popups("Eye2BinCombinPopUp");
        LoadCrawlSpace();
        // Items[1] is the CrapBucket from slot 1, the target for the eye.
        Drop("DirtyEye", Inventory.Instance.Items[1].transform);
        PopupEnds("Eye2BinCombinPopUp");
        Assert.True(Removed("59"));
    }
    #endregion

    #region Main hall
    static void BuildMainHall()
    {
        LevelScene.Build("SceneMainHall", "0 1 2 3 8 8-1 8-2 9 14 14B 16 17");
        Transform waypoints = GameObject.Find("Waypoints").transform;
        // Waypoints 8-1, 8-2 and 17 start hidden.
        foreach (string name in new[] { "8-1", "8-2", "17" }) waypoints.FindChild(name).gameObject.SetActive(false);
        waypoints.FindChild("0").gameObject.AddComponent<WaypointLeaveCallback>().RightMessageName = "FirstMoveCallback";
        waypoints.FindChild("17").GetComponent<Waypoint>().Enter.MessageName = "EnterElevatorHandler";
        // Waypoint 8-2 sends one message when entered moving left and another when entered moving
        // right.
        waypoints.FindChild("8-2").GetComponent<Waypoint>().Enter.LeftMessageName = "AutoEnterBooth";
        waypoints.FindChild("8-2").GetComponent<Waypoint>().Enter.RightMessageName = "AutoExitBooth";
        waypoints.FindChild("9").GetComponent<Waypoint>().Enter.RightMessageName = "BoothExitComplete";
        waypoints.FindChild("8-1").GetComponent<Waypoint>().Enter.MessageName = "BoothEnterComplete";
        foreach (string name in new[] { "8-2", "9" }) waypoints.FindChild(name).gameObject.AddComponent<CustomMoveAnimation>().enabled = false;
        Put<Light>("SceneLight");
        Transform back = Put("FarBackground", 0, 0).transform;
        Put("Alarms", 0, 0);
        Anim(Put("Mamali", 40), "Idle1 Idle2 Idle3 Idle4 Idle5 Fall Talk Move").gameObject.AddComponent<Mamali>();
        Hot("Chain", 42, 0, back).SetActive(false);
        GameObject samad = Put("Samad", 10);
        Anim(samad, "Idle Sucked", false);
        samad.AddComponent<MainHallSamad>();
        GameObject device = Spot("CoordinationDevice", "CoordinationPopup", 4, 2).gameObject;
        device.AddComponent<CoordinationDevice>();
        device.AddComponent<MonolougeItem>();
        device.AddComponent<Interactive>();
        Put("EyeClosed", 4, 3);
        Hot("CorrectCoordinates", 4, 1).GetComponent<BoxCollider>().enabled = false;
        Hot("WrongCoordinates", 4, 1).GetComponent<BoxCollider>().enabled = false;
        GameObject tank = Spot("ScannersTank", "ScannersTankPopup", 14, 2).gameObject;
        tank.GetComponent<InventoryItem>().enabled = false;
        tank.AddComponent<MonolougeItem>();
        tank.AddComponent<ScannersTank>();
        Put("ScannerLight", 14, 4);
        Put("ScannerDropPoint", 14, -3);
        GameObject scanner = Put("MainScanner", 14, 6);
        scanner.AddComponent<BoxCollider>().enabled = false;
        scanner.AddComponent<Rigidbody>().useGravity = false;
        InventoryItem item = scanner.AddComponent<InventoryItem>();
        item.key = "Scanner";
        item.enabled = false;
        GameObject board = Put("ID_Board", 10, 2);
        // Renamed after Put, yet the tests still reach it through Identity as "ID_Board".
        board.name = "IDBoard";
        board.AddComponent<MonolougeItem>();
        Popups("IDBoardPopup");
        // The popup prefab must be registered first, or this Resources.Load has nothing to return.
        Use(board, "Scanner").Popup = Resources.Load<GameObject>("Prefabs/Popups/IDBoardPopup");
        Put<MonolougeItem>("Counter", 8);
        Put<MonolougeItem>("Portal", 20);
        Spot("BalledPaper", "BalledPaperPopup", 10, -3);
        GameObject booth = Hot("Operator", 8, -2);
        Anim(booth, "Idle1 Idle2 Idle3 Idle4 Idle5 Dialog1 Dialog2 Dialog3 Dialog4");
        booth.AddComponent<InteractiveObject>().TargetWaypoint = waypoints.FindChild("1");
        // An empty item name and ItemUsedHandler, sent to the booth itself; the target starts
        // disabled.
        Use(booth, "", "ItemUsedHandler").CallbackTarget = booth;
        booth.GetComponent<InventoryUseTarget>().enabled = false;
        booth.AddComponent<BoothOperator>();
        GameObject repairman = Put("Repairman", 30);
        Anim(repairman, "Idle1 Idle2 Idle3 Idle4 Fix1 Fix2 MoveTransitionIn Move MoveTransitionOut GoUp", false);
        repairman.AddComponent<Repairman>();
        GameObject leak = Spot("LeakingDevice", "LeakingDevicePopup", 28, 2).gameObject;
        leak.AddComponent<MonolougeItemNight>();
        leak.AddComponent<SoundPlayer>();
        Put("Drop", 28, 1);
        Put("BigLeak", 28, 1, leak.transform).SetActive(false);
        GameObject wrench = Hot("Wrench", 26, -3);
        wrench.AddComponent<MonolougeItemNight>();
        InventoryItem wrenchItem = wrench.AddComponent<InventoryItem>();
        wrenchItem.key = "Wrench";
        wrenchItem.enabled = false;
        wrench.GetComponent<Interactive>().enabled = false;
        Hot("CrapBucket", 32, -3);
        Put<RotationMotor>("FanSprite", 20, 8);
        Hot("BoothEnterHotspot", 24, -2);
        Spot("Computer", "ComputerPopup", 24, 0);
        Hot("MamaliUseTarget", 40, -2);
    }

    static void LoadMainHall()
    {
        UnityHost.RegisterScene("SceneMainHall", BuildMainHall);
        // These popups are registered before the load so they can be loaded during the level.
        Popups("PaperMamaliPopup", "PaperUnBalledPopup", "Eye2BinCombinPopUp");
        Load("SceneMainHall");
    }

    static void Talk(params string[] Replies)
    {
        // Each reply is tapped after 0.2 s, then 5.3 s pass for the dialog to move on.
        foreach (string reply in Replies) { Wait(0.2f); StartScenes.Tap(reply); Wait(5.3f); }
    }

    [Fact]
    public void MainHallDayEndsWithTheCorrectCoordinatesTheComicsAndTheCredits()
    {
        LoadMainHall();
        Assert.Equal("0", At);
        Assert.True(Identity.GetObject("Alarms") == null);
        Walk(KeyCode.D);
        Assert.Equal("1", At);
        Assert.True(Identity.GetObject("BalledPaper").activeSelf);
        Assert.False(Identity.GetObject("Samad", true).activeSelf);
        Grab("BalledPaper");
        PopupEnds("BalledPaperPopup");
        Assert.True(Inventory.Instance.HasItem("OpenedPaper"));

        Grab("Operator");
        // After the operator's two replies the level needs 6.5 s. Then hint 16 is removed and the
        // scanners tank can be used.
        Talk("Block1", "Block1");
        Wait(6.5f);
        Assert.True(Removed("16"));
        Assert.True(Identity.GetObject<InventoryItem>("ScannersTank").enabled);
        Grab("ScannersTank");
        PopupEnds("ScannersTankPopup");
        Assert.True(Identity.GetObject("ScannerLight", true).activeSelf);
        Grab("MainScanner");
        Wait(2f);
        Assert.True(Inventory.Instance.HasItem("Scanner"));
        Drop("Scanner", "ID_Board");
        PopupEnds("IDBoardPopup");
        Assert.True(Inventory.Instance.HasItem("CoordinatesPaper"));

        Grab("CoordinationDevice");
        PopupEnds("CoordinationPopup");
        Wait(1.2f);
        Grab("CorrectCoordinates");
        Assert.True(Inventory.Instance.HasItem("GreenReport"));
        Drop("GreenReport", "Operator");
        Wait(5.5f);
        Assert.False(Inventory.Instance.HasItem("CoordinatesPaper"));
        Wait(3f);
        Assert.Equal("Credits", Application.loadedLevelName);
        // The save is reloaded from stored data, so this checks that MainHallDone was written out,
        // not only held in memory.
        GameSaveSystem.Instance.Load();
        Assert.Equal(1, GameSaveSystem.Instance.GetInt("MainHallDone"));
    }

    [Fact]
    public void MainHallWrongCoordinatesTakeTheBlueReportBackToTheDevice()
    {
        LoadMainHall();
        Walk(KeyCode.D);
        Grab("Operator");
        Talk("Block1", "Block1");
        Wait(6.5f);
        Grab("CoordinationDevice");
        // A failed coordination popup turns the device off and removes hint 19. The wrong result
        // gives a blue report, which the operator takes back and which turns the device on again.
        PopupEnds("CoordinationPopup", "PopUpFail");
        Assert.False(Identity.GetObject<InventoryItem>("CoordinationDevice").enabled);
        Assert.True(Removed("19"));
        Wait(1.2f);
        Grab("WrongCoordinates");
        Drop("BlueReport", "Operator");
        Assert.Equal("Operator, dialog 3, line 1.", Subtitle);
        Wait(5.5f);
        Assert.False(Inventory.Instance.HasItem("BlueReport"));
        Assert.True(Identity.GetObject<InventoryItem>("CoordinationDevice").enabled);
        Assert.Equal("SceneMainHall", Application.loadedLevelName);
    }

    [Fact]
    public void MainHallFirstNightFallsWithMamaliAndLeavesByTheElevator()
    {
        // MainHallDone set to 1 makes the load a night: the shooter flag gets saved, the booth
        // hotspot is off and the fan loses its RotationMotor.
        GameSaveSystem.Instance.SetInt("MainHallDone", 1);
        LoadMainHall();
        Assert.True(Saved("ShooterDone"));
        Assert.False(Identity.GetObject<Interactive>("BoothEnterHotspot").enabled);
        Assert.True(Identity.GetObject("FanSprite").GetComponent<RotationMotor>() == null);
        Wait(3.5f);
        Assert.True(Identity.GetObject("Mamali").activeSelf);
        Assert.True(Identity.GetObject("Chain").activeSelf);
        // Mamali's dialog starts after about 14.5 s, and the player ends at waypoint 14; two steps
        // right enter the elevator.
        Wait(11f);
        Assert.Equal("Mamali, dialog 5, line 1.", Subtitle);
        Wait(6f);
        Assert.Equal("14", At);
        Walk(KeyCode.D, 2);
        Assert.True(Saved("FromMainHall"));
        Assert.Equal("SceneElevator", Application.loadedLevelName);
    }

    [Fact]
    public void MainHallLaterNightsKeepWhatWasTakenAndOpenTheBoothAfterTheGuard()
    {
        GameSaveSystem.Instance.SetInt("MainHallDone", 1);
        // These flags make the items already taken start hidden and open the booth hotspot; the
        // level starts at waypoint 16.
        foreach (string key in new[] { "ShooterDone", "GotChain", "GotWrench", "GotCrapBucket", "TalkedToGaurd_Key" }) Save(key);
        LoadMainHall();
        Assert.Equal("16", At);
        Assert.True(Identity.GetObject("Mamali").activeSelf);
        Assert.False(Identity.GetObject("Chain", true).activeSelf);
        Assert.False(Identity.GetObject("Wrench", true).activeSelf);
        Assert.False(Identity.GetObject("CrapBucket", true).activeSelf);
        Assert.True(Identity.GetObject<Interactive>("BoothEnterHotspot").enabled);
        Grab("MamaliUseTarget");
        Assert.Equal("Player, dialog 6, line 1.", Subtitle);
        Wait(6f);

        Grab("BoothEnterHotspot");
        Wait(4f);
        Assert.Equal("9", At);
        // The first grab walks the player to waypoint 9 and the second into the booth at 8-1,
        // where the computer popup gives the report.
        Grab("BoothEnterHotspot");
        Wait(3f);
        Assert.Equal("8-1", At);
        PopupEnds("ComputerPopup");
        Assert.True(Inventory.Instance.HasItem("Report"));
        Assert.True(Removed("62"));

        Walk(KeyCode.D);
        Wait(2f);
        Assert.Equal("9", At);
        Assert.False(Wp("8-2").gameObject.activeSelf);
        Walk(KeyCode.D, 3);
        Assert.Equal("SceneElevator", Application.loadedLevelName);
        // The report has to be in the stored save data, wrapped in % signs, after the scene
        // changes.
        Assert.Contains("%Report%", PlayerPrefs.GetString("SaveSystemGameDataPart1"));
    }

    [Fact]
    public void MainHallNightLeakGivesTheWrenchAndTheBucketAndChainAreTaken()
    {
        GameSaveSystem.Instance.SetInt("MainHallDone", 1);
        Save("ShooterDone");
        LoadMainHall();
        Assert.True(Identity.GetObject("Chain").activeSelf);
        Grab("LeakingDevice");
        PopupEnds("LeakingDevicePopup");
        Assert.True(Identity.GetObject("BigLeak").activeSelf);
        // Finishing the leak popup shows BigLeak, hides Drop and says a line, but the wrench is
        // not yet takeable; after 1.6 s it is.
        Assert.False(Identity.GetObject("Drop", true).activeSelf);
        Assert.Equal("The device is leaking.", Said);
        Assert.False(Identity.GetObject<InventoryItem>("Wrench").enabled);
        Wait(1.6f);
        Grab("Wrench");
        Grab("CrapBucket");
        Grab("Chain");
        Wait(2f);
        Assert.True(Saved("GotWrench") && Saved("GotCrapBucket") && Saved("GotChain"));
        Assert.True(Inventory.Instance.HasItem("Wrench") && Inventory.Instance.HasItem("CrapBucket"));
        Assert.False(Identity.GetObject("CrapBucket", true).activeSelf);
    }
    #endregion

    #region Elevator
    static void BuildElevator()
    {
        LevelScene.Build("SceneElevator", "0 1 2");
        Camera.main.orthographicSize = 70;
        Transform elevator = Put<Elevator>("Elevator", 0).transform;
        Transform waypoints = GameObject.Find("Waypoints").transform;
        // The waypoints become children of the elevator, so they move with it between its up and
        // down positions.
        waypoints.parent = elevator;
        waypoints.FindChild("1").gameObject.AddComponent<WaypointBlocker>().ToLeft = true;
        waypoints.FindChild("0").GetComponent<Waypoint>().Enter.MessageName = "ElevatorExitHandler";
        Put("SmallWheel", 0, 20);
        Put("BigWheel", 5, 20);
        // The animated Rope is placed under a plain Ropes parent.
        Put<tk2dSpriteAnimator>("Rope", 0, 15, Put("Ropes", 0, 15).transform);
        GameObject box = Spot("ControlBox", "ElevatorButtonsPopup", 10, -2, elevator).gameObject;
        box.AddComponent<Interactive>().enabled = false;
        box.AddComponent<MonolougeItem>();
        Hot("CabinTop", 6, 2, elevator).GetComponent<Interactive>().enabled = false;
        Put<FixedJoint>("TrapDoor", 6, 2, elevator);
        Put<MeshRenderer>("Wires", 6, 3, elevator).enabled = false;
        Anim(Put("Mamali", 12, -53), "Idle1 ClimbSuccessful ClimbFailure");
        GameObject hotSpot = Hot("ChainHotSpot", 12, -4, elevator);
        // Renamed after Put; Identity still finds it as "ChainHotSpot", the name the tests use.
        hotSpot.name = "MamaliUseTarget";
        Use(hotSpot, "FragmentChain");
        Popups("ChainPopup");
    }

    static Elevator LoadElevator()
    {
        UnityHost.RegisterScene("SceneElevator", BuildElevator);
        Load("SceneElevator");
        return Identity.GetObject<Elevator>("Elevator");
    }

    [Fact]
    public void ElevatorFromTheMainHallRunsTheControlBoxAndGoesDownToTheParking()
    {
        Elevator elevator = LoadElevator();
        Assert.True(elevator.IsUp);
        // From the main hall the elevator starts up at y 8.25; after the control box popup and 8 s
        // it is down at y -53, where Mamali was placed.
        Assert.Equal(8.25f, elevator.transform.position.y);
        Walk(KeyCode.A);
        Assert.Equal("1", At);

        Grab("ControlBox");
        PopupEnds("ElevatorButtonsPopup");
        Assert.True(Saved("ElevatorPuzzleDone"));
        Assert.True(Removed("52"));
        Wait(8f);
        Assert.True(elevator.IsDown);
        Assert.Equal(-53f, elevator.transform.position.y);
        Assert.True(Identity.GetObject<MeshRenderer>("Wires").enabled);
        Assert.True(Identity.GetObject<InventoryUseTarget>("ChainHotSpot").enabled);
        // Pressing A at the bottom leaves for the parking, clearing FromMainHall.
        StartScenes.Key(KeyCode.A);
        Wait(1f);
        Assert.False(Saved("FromMainHall"));
        Assert.Equal("SceneParking", Application.loadedLevelName);
    }

    [Fact]
    public void ElevatorFromTheParkingFixesTheChainAndMamaliClimbsToTheCrawlSpace()
    {
        // Coming from the parking the elevator starts down and the TrapDoor's FixedJoint is gone.
        // Key0 seeds FragmentChain into the first slot.
        Save("FromMainHall", false);
        Save("ElevatorPuzzleDone");
        GameSaveSystem.Instance.SetString("Key0", "FragmentChain");
        Elevator elevator = LoadElevator();
        Assert.True(elevator.IsDown);
        Assert.Null(Identity.GetObject<FixedJoint>("TrapDoor"));
        Grab("ChainHotSpot");
        Assert.Equal("Mamali, dialog 0, line 1.", Subtitle);
        Wait(5.5f);

        // The chain popup turns the fragment into a fixed chain. Grabbing the hot spot again sends
        // the player on to the crawl space.
        Drop("FragmentChain", "ChainHotSpot");
        Wait(1.2f);
        PopupEnds("ChainPopup");
        Assert.True(Saved("ChainFixed"));
        Assert.True(Inventory.Instance.HasItem("FixedChain"));
        Assert.False(Inventory.Instance.HasItem("FragmentChain"));
        Grab("ChainHotSpot");
        Wait(1.5f);
        Assert.False(Saved("FromMainHall"));
        Assert.True(Saved("CrawlSpacePassed"));
        Assert.Equal("SceneCrawlSpace", Application.loadedLevelName);
    }

    [Fact]
    public void ElevatorAfterTheCrawlSpaceOpensTheCabinTopAndGoesUpToTheMainHall()
    {
        Save("FromMainHall", false);
        Save("ElevatorPuzzleDone");
        Save("CrawlSpacePassed");
        Save("ChainFixed");
        Elevator elevator = LoadElevator();
        Assert.True(Identity.GetObject<Interactive>("CabinTop").enabled);
        // With the puzzle saved as done, grabbing the control box moves the elevator with no popup
        // to finish. Once it is up, the chain hot spot no longer leaves the scene.
        Grab("ControlBox");
        Wait(8f);
        Assert.True(elevator.IsUp);
        Grab("ChainHotSpot");
        Wait(1f);
        Assert.Equal("SceneElevator", Application.loadedLevelName);
        StartScenes.Key(KeyCode.A);
        Wait(1f);
        Assert.True(Saved("FromMainHall"));
        Assert.Equal("SceneMainHall", Application.loadedLevelName);
    }
    #endregion
}
