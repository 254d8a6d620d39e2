/*
 * Tests for the player, camera and NPC animation, run as xUnit facts on a host that steps frames
 * and feeds keys and pointer input. PlayerTestLevel is the level's scene script and logs every
 * call it gets into the static Calls list, which the tests then compare with expected sequences.
 * Most tests first load the level through StartLevel and then drive it with Touch, Reach and key
 * presses. Between steps they call Wait so that movement, clips and fades can finish before the
 * next assertion.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>A level whose script records what the level start and the player send it.</summary>
internal class PlayerTestLevel : SceneScript
{
    /// <summary>
    /// Shared by every test because it is static; the test class constructor empties it, and xUnit
    /// builds a new instance for each fact.
    /// </summary>
    public static List<string> Calls = new List<string>();

    public override void SetSceneState() { Calls.Add("SetSceneState"); }
    /// <summary>
    /// Puts the player on waypoint "1" at level start; the first test checks his x against that
    /// waypoint, and the walking tests start from it.
    /// </summary>
    public override void Initialize() { Calls.Add("Initialize"); GameController.Player.Movement.CurrentWaypointName = "1"; }
    public override void LevelStarted() { Calls.Add("LevelStarted"); }
    /// <summary>
    /// Reached only by message name, never by a direct call: a test sets a waypoint's
    /// Enter.MessageName to "Arrived", and a rightward walk then logs "Arrived 1".
    /// </summary>
    void Arrived(int Direction) { Calls.Add("Arrived " + Direction); }
    /// <summary>
    /// Reached by name through a WaypointLeaveCallback whose RightMessageName is "Leaving".
    /// </summary>
    void Leaving() { Calls.Add("Leaving"); }
    /// <summary>
    /// Logged when the hand hovers over the object named Box; the matching Off, and the Lever
    /// entries, follow the same object-name pattern.
    /// </summary>
    void BoxHandOn() { Calls.Add("BoxHandOn"); }
    void BoxHandOff() { Calls.Add("BoxHandOff"); }
    void LeverHandOn() { Calls.Add("LeverHandOn"); }
    void LeverInteract() { Calls.Add("LeverInteract"); }
}

/// <summary>Jobs 10-14: the level start, walking, the hand, the animation and the camera, in a level of the host's rig.</summary>
public class PlayerTests : GameTest
{
    /// <summary>
    /// Clears the log before each test, so indexes such as Calls[3] always count from this test's
    /// own level start.
    /// </summary>
    public PlayerTests() { PlayerTestLevel.Calls.Clear(); }

    /// <summary>
    /// Both properties read GameController.Player on every access, so after a level reload they
    /// return the current player.
    /// </summary>
    static PlayerController Player { get { return GameController.Player; } }
    static PlayerMovement Movement { get { return GameController.Player.Movement; } }

    /// <summary>Loads the test level through "Loading" as the game does and runs until it has started.</summary>
    static void StartLevel()
    {
        // Loads through SceneLoader rather than switching directly, so the level goes through the
        // same loading sequence as in the game.
        SceneLoader.LoadLevel("PlayerTestLevel");
        while (Application.loadedLevelName != "PlayerTestLevel") StartScenes.Frame();
        // Lets the start sequence run out, so tests begin with the scene script started and the
        // fade cleared.
        Wait(2.2f);
    }

    /// <summary>Holds the finger over a world point (or lifts it there) for one frame.</summary>
    static void Touch(Vector3 World, bool Down = true)
    {
        // The world point is projected through the camera's current position, so the same world
        // point maps to different screen pixels after the camera moves.
        UnityHost.SetPointer(CameraController.Camera.WorldToScreenPoint(World), Down);
        StartScenes.Frame();
    }

    /// <summary>Touches the player, waits for him to turn his back, then holds the finger at the point until the hand is there.</summary>
    static void Reach(Vector3 World)
    {
        // Touching the player's collider centre starts the arm; the wait after it lets him turn
        // before the finger moves to the target.
        Touch(Player.GetComponent<Collider>().bounds.center);
        Wait(1.1f);
        Touch(World);
        Wait(2f);
    }

    /// <summary>
    /// Creates a touch target at height -2 with a 3 by 3 collider, so a touch at (X, -2, 0) lands
    /// inside it, with 1.5 units of margin each side.
    /// </summary>
    static GameObject Thing(string Name, float X)
    {
        GameObject thing = new GameObject(Name);
        thing.transform.position = new Vector3(X, -2, 0);
        thing.AddComponent<BoxCollider>().size = new Vector3(3, 3, 1);
        return thing;
    }

    /// <summary>
    /// Compares positions along x only, the axis the waypoint chain runs on.
    /// </summary>
    static float X(string Waypoint) { return Movement.GetWaypoint(Waypoint).transform.position.x; }

    [Fact]
    public void LevelStartRunsTheSceneScriptThroughTheCameraSequence()
    {
        // Loads without StartLevel so the test can check the order of the steps partway through
        // the start.
        SceneLoader.LoadLevel("PlayerTestLevel");
        Wait(0.5f);
        Assert.Equal(new[] { "SetSceneState" }, PlayerTestLevel.Calls);
        // Registered before LevelStarted fires, so the "broadcast" entry must come after the
        // script's own LevelStarted.
        Messenger.AddListener("LevelStarted", () => PlayerTestLevel.Calls.Add("broadcast"));
        Wait(0.7f);
        Assert.Equal("Initialize", PlayerTestLevel.Calls[1]);
        Assert.Equal("PlayerTestLevel", SettingsSaveSystem.Instance.LevelName);
        Assert.NotNull(GameObject.Find("MonolougeText"));
        Assert.Equal(X("1"), Player.transform.position.x);
        Material fade = Identity.GetObject<Renderer>("Fade").material;
        // Midway through the start the fade overlay is still mostly opaque; by the end of the
        // sequence its alpha is exactly 0.
        Assert.True(fade.color.a > 0.5f);
        Wait(1.1f);
        Assert.Equal(new[] { "SetSceneState", "Initialize", "LevelStarted", "broadcast" }, PlayerTestLevel.Calls);
        Assert.Equal(0f, fade.color.a);
        Assert.NotNull(GameObject.Find("ComicPlayer"));
    }

    [Fact]
    public void KeysWalkOneWaypointWithMarkerCallbacksAndStop()
    {
        StartLevel();
        // Fires when the player leaves waypoint 1 toward the right.
        Movement.GetWaypoint("1").gameObject.AddComponent<WaypointLeaveCallback>().RightMessageName = "Leaving";
        Movement.GetWaypoint("2").Enter.MessageName = "Arrived";
        int stopped = 0;
        Messenger.AddListener(Constants.Player_Stopped, () => stopped++);

        // The marker appears at the target waypoint as soon as the key is pressed, and the walk
        // clip starts in the same frame.
        StartScenes.Key(KeyCode.D);
        Transform marker = Identity.GetObject<Transform>("Marker");
        Assert.True(marker.gameObject.activeSelf);
        Assert.Equal(X("2"), marker.position.x);
        Assert.Equal("Walk", Player.GetComponentInChildren<SkeletonAnimation>().AnimationName);
        Wait(1f);
        Assert.Equal(X("2"), Player.transform.position.x);
        // Entries 0 to 2 are SetSceneState, Initialize and LevelStarted, so the walk's callbacks
        // start at index 3: leaving fires before arriving.
        Assert.Equal(new[] { "Leaving", "Arrived 1" }, PlayerTestLevel.Calls.GetRange(3, 2));
        // Player_Stopped must be broadcast once for a one-waypoint walk, and the marker is hidden
        // again.
        Assert.Equal(1, stopped);
        Assert.False(marker.gameObject.activeSelf);

        // The arrow keys move the player the same way as A and D.
        StartScenes.Key(KeyCode.LeftArrow);
        Wait(1f);
        Assert.Equal("1", Movement.CurrentWaypointName);
        // A blocker on waypoint 1 with ToLeft set refuses the next left step: the player plays
        // NoNo and stays where he is.
        Movement.GetWaypoint("1").gameObject.AddComponent<WaypointBlocker>().ToLeft = true;
        StartScenes.Key(KeyCode.A);
        Assert.Equal("NoNo", Player.GetComponentInChildren<SkeletonAnimation>().AnimationName);
        Wait(1f);
        Assert.Equal(X("1"), Player.transform.position.x);
    }

    [Fact]
    public void TouchOnThePlayerStretchesTheArmToHoverAndGrab()
    {
        StartLevel();
        Thing("Box", 12).AddComponent<Interactive>();
        Thing("Lever", 15).AddComponent<Interactive>();
        InventoryItem gun = Thing("Gun", 1).AddComponent<InventoryItem>();
        gun.key = "Gun";
        MonolougeItem poster = Thing("Poster", -4).AddComponent<MonolougeItem>();
        poster.InteractKeys = new[] { "Act1Mobile" };
        // Supplies the object that is created when the "Prefabs/Popups/Lock" resource path is
        // asked for, so the panel can open a PopUp.
        UnityHost.RegisterPrefab("Prefabs/Popups/Lock", () => new GameObject("Lock").AddComponent<PopUp>().gameObject);
        GameObject spot = Thing("Panel", -9);
        // The panel is inactive while its fields are set; Unity defers Awake and OnEnable on an
        // inactive object, so the component sees PuzzleSpot and "Lock" when it is enabled.
        spot.SetActive(false);
        InventoryItem panel = spot.AddComponent<InventoryItem>();
        panel.itemFunction = InventoryItem.ItemType.PuzzleSpot;
        panel.combinePopupName = "Lock";
        spot.SetActive(true);

        Reach(new Vector3(12, -2, 0));
        // The box lies to the player's right, so the right hand becomes the active hand.
        Assert.Same(Player.HandController.RightHand, Player.HandController.ActiveHand);
        Assert.Equal("BoxHandOn", PlayerTestLevel.Calls[3]);
        // The finger slides to the lever while still held and is lifted there: the hand leaves the
        // box, hovers the lever, and interacts on release.
        Touch(new Vector3(15, -2, 0));
        Wait(2f);
        Touch(new Vector3(15, -2, 0), false);
        Assert.Equal(new[] { "BoxHandOff", "LeverHandOn", "LeverInteract" }, PlayerTestLevel.Calls.GetRange(4, 3));
        // After the lever interaction the D key does not move the player; he stays on waypoint 1
        // and returns to Idle.
        StartScenes.Key(KeyCode.D);
        Wait(1.1f);
        Assert.Equal(X("1"), Player.transform.position.x);
        Assert.Equal("Idle", Player.GetComponentInChildren<SkeletonAnimation>().AnimationName);

        Reach(new Vector3(1, -2, 0));
        // The gun at x 1 is taken with the left hand.
        Assert.Same(Player.HandController.LeftHand, Player.HandController.ActiveHand);
        Touch(new Vector3(1, -2, 0), false);
        Wait(3f);
        // Compared with == null because Unity's overloaded equality reports a destroyed object as
        // null once the item is picked up.
        Assert.True(gun == null);
        Assert.True(Inventory.Instance.HasItem("Gun"));

        Reach(new Vector3(-4, -2, 0));
        Touch(new Vector3(-4, -2, 0), false);
        // Lifting the finger on the poster shows a monologue line in the MonolougeText object.
        Assert.Equal("Look, a mobile.", GameObject.Find("MonolougeText").GetComponent<GUIOutlinedText>().text);

        // This wait comes before the next reach, so the monologue step has ended before the panel
        // is touched.
        Wait(1.1f);
        Reach(new Vector3(-9, -2, 0));
        Touch(new Vector3(-9, -2, 0), false);
        PopUp popup = Object.FindObjectOfType<PopUp>();
        // The popup records the panel as its sender and is no longer Hidden.
        Assert.Same(panel.transform, popup.sender);
        Assert.NotEqual(PopUp.PopupState.Hidden, popup.popUpState);
    }

    [Fact]
    public void PlayerSetsPlayStateClipsLockedClipsBlinkAndHideSlots()
    {
        StartLevel();
        Transform sprite = Player.transform.Find("Sprite");
        SkeletonAnimation normal = sprite.Find("Normal").GetComponent<SkeletonAnimation>();
        Assert.Equal("Idle", normal.AnimationName);
        Assert.False(sprite.Find("Naked").gameObject.activeSelf);
        List<string> eyes = new List<string>();
        // Steps 150 frames and keeps only changes of the eye attachment; three or more runs
        // including "eye-3" show that a blink happened.
        for (int i = 0; i < 150; i++)
        {
            StartScenes.Frame();
            string eye = normal.skeleton.FindSlot("eye-1").Attachment.Name;
            if (eyes.Count == 0 || eyes[eyes.Count - 1] != eye) eyes.Add(eye);
        }
        Assert.True(eyes.Count >= 3 && eyes.Contains("eye-3"));

        int done = 0, looped = 0;
        // A looping clip with both callbacks: after 3.5 s, Complete has run once and the callback
        // for two loops has run once.
        Player.PlayClip("Fly", true).Complete(() => done++).TimesLooped(2, () => looped++);
        Assert.Equal("Fly", normal.AnimationName);
        // The key press during the clip leaves the player on waypoint 1, so a playing clip keeps
        // the walk from starting.
        StartScenes.Key(KeyCode.D);
        Wait(3.5f);
        Assert.Equal(1, done);
        Assert.Equal(1, looped);
        Assert.Equal(X("1"), Player.transform.position.x);
        // The counter stays at 1 after Push is asked for, so ToBack's Complete has not run; Idle
        // returns only after Locked is cleared.
        Player.PlayClip("ToBack").Complete(() => done++);
        Player.PlayClip("Push");
        Wait(1.1f);
        Assert.Equal(1, done);
        Player.Locked = false;
        Wait(1f);
        Assert.Equal("Idle", normal.AnimationName);

        // Hiding sets the alpha of the "damagh-2" and "capsul" slots to 0 at once.
        Player.HideNose = true;
        Player.HideGun = true;
        Assert.Equal(0f, normal.skeleton.FindSlot("damagh-2").a);
        Assert.Equal(0f, normal.skeleton.FindSlot("capsul").a);
        // Playing Push after switching to Crawling shows Normal again and hides Crawling, so the
        // clip is played from the set that has it.
        Player.ChangePlayerAnimationSet("Crawling");
        Assert.True(sprite.Find("Crawling").gameObject.activeSelf);
        Player.PlayClip("Push");
        Assert.True(sprite.Find("Normal").gameObject.activeSelf);
        Assert.False(sprite.Find("Crawling").gameObject.activeSelf);

        // After the level loads again, the gun slot of the new player is still at alpha 0.
        StartLevel();
        Assert.Equal(0f, Player.transform.Find("Sprite/Normal").GetComponent<SkeletonAnimation>().skeleton.FindSlot("gun").a);
    }

    /// <summary>
    /// Builds an inactive child slot, fills it, then activates it, so the component's start-up code
    /// sees the finished Clips array.
    /// </summary>
    static void Slot(GameObject Owner, string Name, string Clips)
    {
        GameObject set = new GameObject(Name);
        set.SetActive(false);
        set.transform.parent = Owner.transform;
        PlayerAnimationSlot slot = set.AddComponent<PlayerAnimationSlot>();
        slot.name = Name;
        slot.AnimationDefObject = Owner;
        string[] names = Owner.GetComponent<AnimationDef>().animationNames;
        slot.Clips = new string[names.Length];
        // Clips lines up with the AnimationDef names, and any name the slot lacks becomes "".
        // Matching is by substring: for "Idle1 Move Talk" the seven names give Idle1, four empty
        // entries, Move, Talk.
        for (int i = 0; i < names.Length; i++) slot.Clips[i] = Clips.Contains(names[i]) ? names[i] : "";
        set.SetActive(true);
    }

    [Fact]
    public void NpcClipsFallBackToTheSetHavingThemAndMamaliWalksIntoTheFrame()
    {
        StartLevel();
        GameObject npc = new GameObject("Mamali");
        npc.transform.position = new Vector3(-40, -4, 0);
        npc.AddComponent<AnimationDef>().animationNames = "Idle1 Idle2 Idle3 Idle4 Idle5 Move Talk".Split(' ');
        Slot(npc, "Body", "Idle1 Move Talk");
        Slot(npc, "Extra", "Idle2 Idle3 Idle4 Idle5");
        npc.AddComponent<AnimationController>().DefaultAnimation = "Idle1";
        npc.AddComponent<Mamali>();
        SkeletonAnimation body = npc.transform.Find("Body").GetComponent<SkeletonAnimation>();
        SkeletonAnimation extra = npc.transform.Find("Extra").GetComponent<SkeletonAnimation>();

        // Early on, one of the Idle2 to Idle5 clips plays on Extra while Body is off. After
        // another second Body plays Idle1 and Extra is off, so only the set with the clip is
        // shown.
        Wait(0.2f);
        Assert.StartsWith("Idle", extra.AnimationName);
        Assert.False(body.gameObject.activeSelf);
        Wait(1f);
        Assert.Equal("Idle1", body.AnimationName);
        Assert.False(extra.gameObject.activeSelf);

        // When the player walks right, Mamali plays Move and stops inside the camera's Left to
        // Right span, back on Idle1.
        StartScenes.Key(KeyCode.D);
        Wait(0.8f);
        Assert.Equal("Move", body.AnimationName);
        Wait(2f);
        CameraController camera = CameraController.Instance;
        Assert.InRange(npc.transform.position.x, camera.Left, camera.Right);
        Assert.Equal("Idle1", body.AnimationName);
        npc.GetComponent<AnimationController>().PlayClip("Idle2");
        // Clear leaves the Extra set with no animation name even right after a clip was played on
        // it.
        npc.GetComponent<AnimationController>().Clear();
        Assert.Null(extra.AnimationName);
    }

    [Fact]
    public void CameraFollowsThePlayerInItsSplitWithBordersAndFadesAndMoves()
    {
        StartLevel();
        CameraController camera = CameraController.Instance;
        // With a Width of 20, half is about 9.95, so the first check expects the camera near
        // -0.05, with its left edge near the split border at -10.
        float half = camera.Width / 2.01f;
        // The last argument is the decimal precision, so positions are compared to one decimal
        // place.
        Assert.Equal(-10 + half, camera.transform.position.x, 1);
        Assert.Equal(37f, Identity.GetObject("RightBorder").transform.position.x);
        // Setting the name places the player on waypoint 6 at once; the camera follows into the
        // split whose left edge is at 27, and the borders move to 17 and 37.
        Movement.CurrentWaypointName = "6";
        Wait(3f);
        Assert.Equal(27 + half, camera.transform.position.x, 1);
        Assert.Equal(17f, Identity.GetObject("LeftBorder").transform.position.x);

        Material fade = Identity.GetObject<Renderer>("Fade").material;
        List<string> done = new List<string>();
        camera.FadeOut(0.5f).Complete(() => done.Add("out"));
        Wait(0.6f);
        Assert.Equal(1f, fade.color.a);
        camera.FadeIn(0.5f).Complete(() => done.Add("in"));
        // The fade and the manual move run at the same time, and both finish within the 0.6 s
        // wait.
        camera.Manual = true;
        // Offsets are added to the current position: x goes from 27 + half to 32 + half, and y
        // goes to 1.
        camera.MoveToRelative(5, 1, 0.5f).Complete(() => done.Add("relative"));
        Wait(0.6f);
        Assert.Equal(0f, fade.color.a);
        Assert.Equal(32 + half, camera.transform.position.x, 1);
        Assert.Equal(1f, camera.transform.position.y);
        camera.MoveToX(2, 0.5f).Complete(() => done.Add("x"));
        Wait(0.6f);
        camera.MoveToY(-1, 0.5f).Complete(() => done.Add("y"));
        Wait(0.6f);
        // MoveToX and MoveToY set absolute values and leave z at -10; the done list shows that
        // callbacks fire in the order the tweens end.
        Assert.Equal(new Vector3(2, -1, -10), camera.transform.position);
        Assert.Equal(new[] { "out", "in", "relative", "x", "y" }, done);
        camera.ShowPopupOverlay();
        Wait(1.1f);
        // The popup overlay brings the fade to 0.6 alpha, not to full black.
        Assert.Equal(0.6f, fade.color.a, 3);
    }

    [Fact]
    public void CameraWithoutSplitsStaysOnThePlayerWithoutErrors()
    {
        // Replaces the scene builder so the camera starts with no Splits at all.
        UnityHost.RegisterScene("PlayerTestLevel", () =>
        {
            LevelScene.Build("PlayerTestLevel");
            Camera.main.GetComponent<CameraController>().Splits = null;
        });
        System.IO.TextWriter stdout = System.Console.Out;
        System.IO.StringWriter log = new System.IO.StringWriter();
        // Console output is captured during the load so that any logged exception text can be
        // looked for afterwards.
        System.Console.SetOut(log);
        StartLevel();
        System.Console.SetOut(stdout);
        Assert.DoesNotContain("Exception", log.ToString());
        // With no splits, the camera centres on the player's x.
        Assert.Equal(X("1"), CameraController.Instance.transform.position.x);
    }

    [Fact]
    public void CullingHidesWhatLeavesTheViewAndShowsItBackSkippingObjectsWithoutRenderer()
    {
        StartLevel();
        CameraController.Instance.Manual = true;
        // Moving the camera to x 60 puts the sign at x 30 out of view, and it is deactivated. The
        // Waypoints object has no renderer, and the culling component on it must still run without
        // error.
        CameraController.Instance.MoveToX(60, 0.1f);
        GameObject.Find("Waypoints").AddComponent<ObjectCulling>();
        GameObject sign = Thing("Sign", 30);
        sign.AddComponent<MeshRenderer>();
        sign.AddComponent<ObjectCulling>();
        Wait(0.5f);
        Assert.False(sign.activeSelf);
        CameraController.Instance.MoveToX(30, 0.1f);
        Wait(0.5f);
        Assert.True(sign.activeSelf);
    }

    [Fact]
    public void CustomMoveAndIdleClipsReplaceTheWalk()
    {
        StartLevel();
        SkeletonAnimation normal = Player.transform.Find("Sprite/Normal").GetComponent<SkeletonAnimation>();
        Movement.GetWaypoint("1").gameObject.AddComponent<CustomMoveAnimation>().Right.ClipName = "Push";
        Movement.GetWaypoint("2").gameObject.AddComponent<CustomWaypointIdle>().ClipName = "FearIdle";
        StartScenes.Key(KeyCode.D);
        // The custom clip starts in the same frame as the key press while the player is still on
        // waypoint 1.
        Assert.Equal("Push", normal.AnimationName);
        Assert.Equal(X("1"), Player.transform.position.x);
        Wait(1.1f);
        Assert.Equal(X("2"), Player.transform.position.x);
        // Arriving on a waypoint with CustomWaypointIdle plays that clip instead of Idle.
        Assert.Equal("FearIdle", normal.AnimationName);

        CustomMoveAnimation.Data slide = Movement.GetWaypoint("2").gameObject.AddComponent<CustomMoveAnimation>().Left;
        slide.ClipName = "Fly";
        // With Interpolate set, 0.3 s into the move the player lies at least 0.1 units inside the
        // span between the two waypoints.
        slide.Interpolate = true;
        Player.Locked = false;
        StartScenes.Key(KeyCode.A);
        Wait(0.3f);
        Assert.Equal("Fly", normal.AnimationName);
        Assert.InRange(Player.transform.position.x, X("1") + 0.1f, X("2") - 0.1f);
        Wait(0.5f);
        Assert.Equal("1", Movement.CurrentWaypointName);
    }

    [Fact]
    public void SceneCallsPlaceAndWalkThePlayerAndCallBackOnce()
    {
        StartLevel();
        // MoveToWaypoint accepts an index, a name or the waypoint itself; in this level, waypoint
        // "2" has index 2.
        Movement.MoveToWaypoint(4);
        Wait(2f);
        Assert.Equal(X("4"), Player.transform.position.x);
        Movement.MoveToWaypoint("2");
        Wait(1.1f);
        Assert.Equal(2, Movement.CurrentWaypointIndex);
        Movement.MoveToWaypoint(Movement.GetWaypoint("3"));
        Wait(1f);
        Assert.Equal("3", Movement.CurrentWaypointName);
        // Assigning CurrentWaypointName places the player at that waypoint in the same frame.
        Movement.CurrentWaypointName = "7";
        Assert.Equal(X("7"), Player.transform.position.x);

        int calls = 0;
        // At 10 units per second, 0.1 s covers about one unit, so the player is still between 40.1
        // and 41.9. By 0.6 s he is exactly at (40, -3, 0) and the callback has run once.
        Movement.MoveTo(new Vector2(40, -3), 10, () => calls++);
        Wait(0.1f);
        Assert.InRange(Player.transform.position.x, 40.1f, 41.9f);
        Wait(0.5f);
        Assert.Equal(new Vector3(40, -3, 0), Player.transform.position);
        Assert.Equal(1, calls);

        Movement.MoveTo(new Vector2(30, -4), 10, () => calls++);
        Wait(0.5f);
        // Setting the index partway through a MoveTo ends it at waypoint 0 without running its
        // callback, so calls stays 1.
        Movement.CurrentWaypointIndex = 0;
        Wait(1.5f);
        Assert.Equal(1, calls);
        Assert.Equal(X("0"), Player.transform.position.x);
    }

    [Fact]
    public void DisabledWaypointsLeaveTheChainAndBlockersAndEndsSayNo()
    {
        StartLevel();
        SkeletonAnimation normal = Player.transform.Find("Sprite/Normal").GetComponent<SkeletonAnimation>();
        // Takes any number of names; the disabled waypoints leave the chain, so one D press walks
        // from 1 straight to 4.
        Movement.SetWaypointActive(false, "2", "3");
        StartScenes.Key(KeyCode.D);
        Wait(2f);
        Assert.Equal(X("4"), Player.transform.position.x);
        Movement.SetWaypointActive(true, "3");
        StartScenes.Key(KeyCode.LeftArrow);
        Wait(1f);
        Assert.Equal("3", Movement.CurrentWaypointName);

        // A blocker on 3 with ToRight makes a right press play NoNo; pressing A then goes from 3
        // to 1, because 2 is still off.
        Movement.GetWaypoint("3").gameObject.AddComponent<WaypointBlocker>().ToRight = true;
        StartScenes.Key(KeyCode.RightArrow);
        Assert.Equal("NoNo", normal.AnimationName);
        Wait(1.1f);
        StartScenes.Key(KeyCode.A);
        Wait(1f);
        Assert.Equal("1", Movement.CurrentWaypointName);
        StartScenes.Key(KeyCode.A);
        Wait(1f);
        // Waypoint 0 ends the chain, so a further left press plays NoNo and the player stays
        // there.
        StartScenes.Key(KeyCode.A);
        Assert.Equal("NoNo", normal.AnimationName);
        Assert.Equal("0", Movement.CurrentWaypointName);
    }

    [Fact]
    public void ArmKeepsItsLengthAfterArrivalsOnAScaledPlayer()
    {
        UnityHost.RegisterScene("PlayerTestLevel", () =>
        {
            LevelScene.Build("PlayerTestLevel");
            // The player is scaled to 0.2 before the level starts, to test arm length on a scaled
            // rig.
            GameObject.Find("Player").transform.localScale = new Vector3(0.2f, 0.2f, 1);
        });
        StartLevel();
        Transform shoulder = Player.transform.Find("RightHand/Shoulder");
        Reach(new Vector3(30, -2, 0));
        float before = Vector2.Distance(shoulder.position, Player.HandController.RightHand.Position);
        Touch(new Vector3(30, -2, 0), false);
        Wait(1.5f);
        StartScenes.Key(KeyCode.D);
        Wait(1f);
        Reach(new Vector3(40, -2, 0));
        // The arm is about 7 world units long, and after the walk and a new reach it keeps that
        // length to one decimal place.
        Assert.Equal(7f, before, 0);
        Assert.Equal(before, Vector2.Distance(shoulder.position, Player.HandController.RightHand.Position), 1);
    }

    [Fact]
    public void PlayerFsmTakesOnlyItsTransitionsAndEntersANestedStateOnce()
    {
        List<string> log = new List<string>();
        PlayerFSM fsm = null;
        // fsm is declared first so the transition callback can refer to it; the callback sends the
        // machine from unlocked straight back to idle.
        fsm = new PlayerFSM("idle")
            .AddTransition("idle", "locked")
            .AddTransition("locked", "unlocked", (from, to) => fsm.GoTo("idle"))
            .AddTransition("unlocked", "idle");
        fsm.AddEnteringCallback("idle", Force => log.Add("enter idle"));
        fsm.AddExitingCallback("idle", Force => log.Add("exit idle"));

        // Only declared transitions are accepted: unlocked is not reachable from idle, and idle to
        // idle is refused without any callbacks.
        Assert.False(fsm.GoTo("unlocked"));
        Assert.False(fsm.GoTo("idle"));
        Assert.True(fsm.GoTo("locked"));
        Assert.True(fsm.GoTo("unlocked"));
        Assert.Equal("idle", fsm.CurrentState);
        // Going through locked and unlocked back to idle runs idle's exit and entry callbacks once
        // each.
        Assert.Equal(new[] { "exit idle", "enter idle" }, log);
    }

    [Fact]
    public void CameraClampsToTheNeighbouringActiveSplits()
    {
        StartLevel();
        CameraController camera = CameraController.Instance;
        float half = camera.Width / 2.01f;
        // With the second split off, the camera clamps to the next active split. At waypoint 5 it
        // centres on the player; at 9 its right edge stops at 64, which is near 54.05 when Width
        // is 20.
        GameObject.Find("Splits").transform.GetChild(1).gameObject.SetActive(false);
        Movement.CurrentWaypointName = "5";
        Wait(2f);
        Assert.Equal(X("5"), camera.transform.position.x, 1);
        Movement.CurrentWaypointName = "9";
        Wait(2f);
        Assert.Equal(64 - half, camera.transform.position.x, 1);
    }
}
