// The level rig: level scenes are Unity data, so any level is built from the objects its level-wide scripts look up
// (the player, waypoints, marker, camera with fade, borders and splits, inventory, hints, tap and hold, GameController,
// which adds the scene script named after the level). Scene-specific objects are added by whoever needs them.
using UnityEngine;

/// <summary>
/// Builds every level from the same fixed set of objects; only the waypoint names change between
/// calls.
/// </summary>
public static class LevelScene
{
    /// <summary>The player's clips: his own cycles (in every set), then those the scenes and waypoints play (in "Normal").</summary>
    public const string Own_Clips = "Idle Walk ToBack FromBack NoNo Talk";
    /// <summary>
    /// Own_Clips comes first, and the joined literals have exactly one space between names, so
    /// splitting on single spaces yields every clip name with no empty entries.
    /// </summary>
    public const string Player_Clips = Own_Clips + " AirDuctJump Bakhtaking ClimbFailure ClimbSuccessful " +
        "ConveyerIdle ConveyerIdlePants ConveyerPutOn ConveyerAscendClothed Damage Dodge DodgeForward DrapesIdle DrapesToFloor " +
        "DrapesToFloorDropTransition DrapesToLamp DrapesToLampDropTransition Fall Fear FearIdle FloorToDrapesGrab Fly GunCharge " +
        "LampIdle LampToDrapesGrab Push Run ShowMobile ShowMobile2 StartRun Type Whistle";
    /// <summary>
    /// Ten waypoints named 0 to 9, placed from x = 0 to x = 54.
    /// </summary>
    public const string Default_Waypoints = "0 1 2 3 4 5 6 7 8 9";
    public const float Waypoint_Spacing = 6f, Ground_Y = -4f, Camera_Size = 10f;
    /// <summary>
    /// One PlayerAnimationSlot is built per set. Only "Normal" gets the full Player_Clips list.
    /// </summary>
    static readonly string[] Sets = { "Normal", "Naked", "HalfNaked", "Crawling", "Parking" };

    /// <summary>Registers the pause menu and tap-and-hold star prefabs and this rig as the builder of any level.</summary>
    public static void Register()
    {
        UnityHost.RegisterPrefab("Prefabs/PauseMenu", PauseMenuPrefab);
        UnityHost.RegisterPrefab("Prefabs/Star", () => new GameObject("Star").AddComponent<SpriteRenderer>().gameObject);
        // The one-string Build overload is the one handed over here, so any level uses the default
        // waypoints.
        UnityHost.SetDefaultScene(Build);
    }

    public static void Build(string LevelName)
    {
        Build(LevelName, Default_Waypoints);
    }

    /// <summary>The rig with the waypoints named (space separated, left to right, Waypoint_Spacing apart from x = 0).</summary>
    public static void Build(string LevelName, string WaypointNames)
    {
        // Empty entries are kept: a doubled space adds a waypoint with an empty name, and that
        // waypoint still takes a spacing slot.
        string[] names = WaypointNames.Split(' ');
        Transform waypoints = StartScenes.Named("Waypoints", Vector3.zero).transform;
        for (int i = 0; i < names.Length; i++)
        {
            GameObject waypoint = new GameObject(names[i]);
            waypoint.transform.parent = waypoints;
            // For example, the fourth name (i = 3) goes to (18, -4, 0).
            waypoint.transform.position = new Vector3(i * Waypoint_Spacing, Ground_Y, 0);
            waypoint.AddComponent<Waypoint>();
        }
        StartScenes.Named("Marker", Vector3.zero).AddComponent<tk2dSpriteAnimator>();
        // The player starts at x = 0, the position of the first waypoint.
        Player(new Vector3(0, Ground_Y, 0));

        // This is the x of the last waypoint: with ten names, (10 - 1) * 6 = 54.
        float right = (names.Length - 1) * Waypoint_Spacing;
        GameObject splits = new GameObject("Splits");
        // Splits sit 10 units outside each end and midway between them. For ten waypoints that is
        // -10, 27 and 64; for a single waypoint it is -10, 0 and 10.
        foreach (float x in new float[] { -10, right / 2, right + 10 })
        {
            GameObject split = new GameObject("Split");
            split.transform.parent = splits.transform;
            split.transform.position = new Vector3(x, 0, 0);
            split.AddComponent<CameraSplit>();
        }
        GameObject camera = StartScenes.MainCamera();
        camera.GetComponent<Camera>().orthographicSize = Camera_Size;
        camera.AddComponent<CameraController>().Splits = splits;
        // Named sets the world position after the parent is set. With the camera at z = -10, Fade
        // ends up at local z = 1, in front of the camera.
        StartScenes.Named("Fade", new Vector3(0, 0, -9), camera.transform).AddComponent<MeshRenderer>();
        // The borders are not parented to the camera, so they stay at x = ±30 in the world.
        StartScenes.Named("LeftBorder", new Vector3(-30, 0, -8));
        StartScenes.Named("RightBorder", new Vector3(30, 0, -8));

        Inventory(camera.transform);
        new GameObject("HintSystem").AddComponent<HintSystem>();
        new GameObject("TapAndHoldSystem").AddComponent<TapAndHoldSystem>();
        new GameObject("GameController").AddComponent<GameController>();
    }

    /// <summary>
    /// The box collider's centre is at y = 1.5 and its height is 3, so it spans from the pivot at
    /// the feet (y = 0) up to y = 3.
    /// </summary>
    static void Player(Vector3 Position)
    {
        GameObject player = StartScenes.Named("Player", Position);
        BoxCollider body = player.AddComponent<BoxCollider>();
        body.center = new Vector3(0, 1.5f, 0);
        body.size = new Vector3(1.5f, 3, 1);
        new GameObject("Sprite").transform.parent = player.transform;
        foreach (string side in new string[] { "LeftHand", "RightHand" })
        {
            Transform arm = new GameObject(side).transform;
            arm.parent = player.transform;
            // Each arm sits 0.5 units to its side at height 2. Its hand sits 1 unit below, at
            // player height 1.
            arm.localPosition = new Vector3(side == "LeftHand" ? -0.5f : 0.5f, 2, 0);
            GameObject shoulder = new GameObject("Shoulder");
            shoulder.transform.parent = arm;
            shoulder.transform.localPosition = Vector3.zero;
            shoulder.AddComponent<tk2dSprite>();
            Transform hand = new GameObject("Hand").transform;
            hand.parent = arm;
            hand.localPosition = new Vector3(0, -1, 0);
            new GameObject("Sprite").AddComponent<tk2dSprite>().transform.parent = hand;
        }

        string[] clips = Player_Clips.Split(' ');
        player.AddComponent<AnimationDef>().animationNames = clips;
        foreach (string set in Sets)
        {
            GameObject slotObject = new GameObject(set);
            slotObject.transform.parent = player.transform;
            PlayerAnimationSlot slot = slotObject.AddComponent<PlayerAnimationSlot>();
            slot.name = set;
            slot.AnimationDefObject = player;
            // "Normal" shares the same array given to AnimationDef. Each other set gets its own
            // fresh array of the player's own clips only.
            slot.Clips = set == "Normal" ? clips : Own_Clips.Split(' ');
        }

        player.AddComponent<PlayerMovement>();
        // Three blank 1×1 textures fill HandTextures.
        player.AddComponent<PlayerHandController>().HandTextures = new Texture2D[] { new Texture2D(1, 1), new Texture2D(1, 1), new Texture2D(1, 1) };
        player.AddComponent<PlayerController>();
    }

    // The bag (its animator beside the inventory) and four empty item slots, kinematic trigger bodies as a drop needs.
    static void Inventory(Transform Camera)
    {
        // Position is in world space. With the camera at (0, 0, -10), the bag sits at local (0,
        // -8, 8).
        GameObject bag = StartScenes.Named("BagPack", new Vector3(0, -8, -2), Camera);
        bag.AddComponent<tk2dSpriteAnimator>();
        GameObject inventory = new GameObject("Inventory");
        inventory.transform.parent = bag.transform;
        inventory.transform.localPosition = Vector3.zero;
        inventory.AddComponent<BoxCollider>();
        inventory.AddComponent<Inventory>();
        for (int i = 0; i < 4; i++)
        {
            GameObject item = new GameObject("Item" + i);
            item.transform.parent = inventory.transform;
            // The four slots sit at local x = 1.5, 3, 4.5 and 6 beside the bag.
            item.transform.localPosition = new Vector3(1.5f * (i + 1), 0, 0);
            item.AddComponent<BoxCollider>().isTrigger = true;
            item.AddComponent<Rigidbody>().isKinematic = true;
            item.AddComponent<InventoryItem>().itemFunction = InventoryItem.ItemType.InInventory;
            item.AddComponent<DragAndDropInInventory>();
            GameObject sprite = new GameObject("Sprite");
            sprite.transform.parent = item.transform;
            sprite.transform.localPosition = Vector3.zero;
            sprite.AddComponent<tk2dSprite>();
            sprite.AddComponent<FadeTween>();
            // The slots start inactive.
            item.SetActive(false);
        }
    }

    static GameObject PauseMenuPrefab()
    {
        GameObject menu = new GameObject("PauseMenu");
        menu.AddComponent<PauseMenu>();
        // The menu is at the origin, so these world positions equal local ones. The button layer
        // is at z = 1 and the background behind it at z = 2.
        Transform layers = StartScenes.Named("PauseMenuLayers", new Vector3(0, 0, 1), menu.transform).transform;
        StartScenes.Named("PauseMenuBackground", new Vector3(0, 0, 2), menu.transform).AddComponent<SpriteRenderer>();
        string[] buttons = { "ResumeButton", "RestartButton", "MainMenuButton", "QuitButton" };
        for (int i = 0; i < buttons.Length; i++)
        {
            // The buttons are stacked 2 units apart: y = 3, 1, -1, -3.
            StartScenes.Named(buttons[i], new Vector3(0, 3 - 2 * i, 1), layers).AddComponent<BoxCollider>();
        }
        return menu;
    }
}
