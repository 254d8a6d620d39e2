/*
 * Plays each puzzle popup with the pointer, in a level built in code, and checks what reaches
 * PopupLevel, the inventory or the save system. Prefabs come from Pop.Prefab, and levels from
 * Pop.Start or the shared SceneElevator builder. The helpers Box, Taps, Crank, Turn and Pitch turn
 * gestures into one pointer step per frame, with waits that let the puzzle's own timing run.
 * Several tests close and reopen a popup before playing it, so they also check that a puzzle still
 * works after a reopen.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Job 24, first half: each puzzle played as the game opens it, to what reaches the scene script.</summary>
public class PuzzleTests1 : GameTest
{
    public PuzzleTests1() { PopupLevel.Calls.Clear(); }

    static T Box<T>(Transform Parent, string Name, float X, float Y, float Size = 1, bool Trigger = false) where T : Component
    {
        // Pop.Add places the object first, so a direct child of the popup root already has its z
        // of -5 before the box is added.
        T script = Pop.Add<T>(Parent, Name, X, Y);
        BoxCollider box = script.gameObject.AddComponent<BoxCollider>();
        box.size = Vector3.one * Size;
        box.isTrigger = Trigger;
        // Trigger boxes also get a kinematic Rigidbody, because Unity raises trigger events only
        // when one side of the pair has a rigidbody.
        if (Trigger) script.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        return script;
    }

    static void Taps(Transform Parent, params string[] Names)
    {
        foreach (string name in Names)
        {
            Pop.Tap(Parent.Find(name));
            // The 0.35 second gap after each tap keeps taps from landing inside the previous one's
            // reaction.
            Wait(0.35f);
        }
    }

    /// <summary>Turns a CycleIt handle counterclockwise by that many degrees in 30 degree steps, then lets go.</summary>
    static void Crank(Transform Handle, float Degrees)
    {
        // The angle grows from 0 in 30 degree steps up to Degrees inclusive, on a circle of radius
        // 0.4, so 480 degrees gives 17 presses and 8000 gives 267. Each press is one frame.
        for (float a = 0; a <= Degrees; a += 30)
        {
            Pop.Press(Handle.position + 0.4f * new Vector3(Mathf.Cos(a * Mathf.Deg2Rad), Mathf.Sin(a * Mathf.Deg2Rad), 0));
        }
        // The last press before the release sits straight above the handle, and the release is at
        // its centre.
        Pop.Press(Handle.position + 0.4f * Vector3.up);
        Pop.Release(Handle.position);
    }

    static void BuildElevator()
    {
        LevelScene.Build("SceneElevator");
        StartScenes.Named("Elevator", Vector3.zero).AddComponent<Elevator>();
        StartScenes.Named("SmallWheel", Vector3.zero);
        StartScenes.Named("BigWheel", Vector3.zero);
        StartScenes.Named("Ropes", Vector3.zero);
        StartScenes.Named("ChainHotSpot", Vector3.zero).AddComponent<InventoryUseTarget>();
        StartScenes.Named("Mamali", Vector3.zero);
        GameObject box = StartScenes.Named("ControlBox", new Vector3(20, 0, 0));
        InventoryItem item = box.AddComponent<InventoryItem>();
        item.itemFunction = InventoryItem.ItemType.PuzzleSpot;
        item.combinePopupName = "ElavatorPopup";
        box.AddComponent<Interactive>();
        box.AddComponent<MonolougeItem>();
    }

    [Fact]
    public void ChainRingsWaitForThePopupAndAllLinksMatchedReachMamaliPopupDone()
    {
        Pop.Prefab("ChainPopup", root =>
        {
            Transform rings = Pop.Add<ChainCheckAllDonePopup>(root, "Rings").transform;
            for (int i = 0; i < 2; i++)
            {
                // The rings stand at x -1 and 1. Ring0 is turned to 270 degrees and Ring1 to 0.
                ChainRotatePopup ring = Box<ChainRotatePopup>(rings, "Ring" + i, 2 * i - 1, 0);
                ring.gameObject.AddComponent<Rigidbody>().isKinematic = true;
                ring.transform.eulerAngles = new Vector3(0, 0, 270 * (1 - i));
                Pop.Add<tk2dSprite>(ring.transform, "Status");
                // Each ring's A trigger sits a unit toward the middle: 1 - 2i gives +1 for Ring0
                // and -1 for Ring1. Ring1's trigger is therefore at x 0, while Ring0's, turned by
                // 270 degrees, lies a unit below the middle. At 0 degrees it would also be at x 0.
                Box<ChainLocalCheckPopup>(Pop.Child(ring.transform, "Colliders"), "A", 1 - 2 * i, 0, 0.3f).collider.isTrigger = true;
            }
        });
        UnityHost.RegisterScene("SceneElevator", BuildElevator);
        Pop.Level("SceneElevator");
        Inventory.Instance.AddItem("FragmentChain");
        // Opened with Mamali as sender, after FragmentChain is added to the inventory; the asserts
        // expect FragmentChain to turn into FixedChain.
        Transform popup = ResourcesManager.LoadPopup("ChainPopup", Identity.GetObject("Mamali").transform).transform;
        StartScenes.Frame();
        Transform ring0 = popup.Find("Rings/Ring0");
        // One frame after opening, the ring triggers are still off. They are on after 0.8 seconds,
        // so taps during the entry cannot match links.
        Assert.False(ring0.Find("Colliders/A").collider.enabled);
        Wait(0.8f);
        Assert.True(ring0.Find("Colliders/A").collider.enabled);

        Pop.Tap(ring0);
        Wait(2);
        Assert.Equal(Color.green, ring0.Find("Status").GetComponent<tk2dSprite>().color);
        Assert.False(popup.gameObject.activeSelf);
        Assert.True(Inventory.Instance.HasItem("FixedChain"));
        Assert.False(Inventory.Instance.HasItem("FragmentChain"));
        // Besides the inventory change, the hotspot is retargeted to the new item.
        Assert.Equal("FixedChain", Identity.GetObject<InventoryUseTarget>("ChainHotSpot").ItemToUse);
    }

    [Fact]
    public void ElevatorButtonsReplayAfterAReopenAndThreeWavesReachControlBoxPopupDone()
    {
        Pop.Prefab("ElavatorPopup", root =>
        {
            Transform buttons = Pop.Child(root, "Buttons");
            buttons.gameObject.AddComponent<ElavatorButtonsPopup>();
            string[] names = { "Red", "Blue", "Green", "WrongLight", "CorrectLight" };
            for (int i = 0; i < names.Length; i++)
            {
                // Five children spaced 2 apart from x -4 to 4. Only the first three buttons, Red,
                // Blue and Green, get a collider and a TouchUp that forwards to Buttons;
                // WrongLight and CorrectLight only render.
                Transform button = Pop.Add<MeshRenderer>(buttons, names[i], 2 * i - 4, 0).transform;
                if (i > 2) continue;
                button.gameObject.AddComponent<BoxCollider>();
                TouchUp touch = button.gameObject.AddComponent<TouchUp>();
                touch.isParentReciever = touch.doMouseUpAsButton = true;
            }
        });
        UnityHost.RegisterScene("SceneElevator", BuildElevator);
        Pop.Level("SceneElevator");
        // Open, close and reopen, so the sequences below are played on a reopened popup.
        Transform popup = Pop.Open(Identity.GetObject("ControlBox").transform);
        Pop.Close(popup);
        Transform buttons = Pop.Open(Identity.GetObject("ControlBox").transform).Find("Buttons");

        Wait(2.5f);
        Taps(buttons, "Blue");
        Wait(4.4f);
        // After the first single tap, the answered sequences grow from 3 to 4 to 6 taps. The waits
        // between them let each sequence play before input is taken.
        Taps(buttons, "Red", "Blue", "Green");
        Wait(4.8f);
        Taps(buttons, "Blue", "Blue", "Green", "Red");
        Wait(6);
        Taps(buttons, "Green", "Red", "Blue", "Red", "Green", "Blue");
        Wait(2.2f);
        Assert.False(popup.gameObject.activeSelf);
        // Success is checked through the save flag, through the closed popup, and through the
        // ControlBox spot being switched off.
        Assert.True(GameSaveSystem.Instance.GetBool("ElevatorPuzzleDone", false));
        Assert.False(Identity.GetObject<InventoryItem>("ControlBox").enabled);
    }

    [Fact]
    public void JarHeadTurnedUntilTheNeedleReachesItsEndIsDone()
    {
        Pop.Prefab("JarPopup", root =>
        {
            // The head with its CycleIt sits under Valve, and the needle Aghrabe sits under
            // PresureMeter.
            Box<JarHead>(Pop.Child(root, "Valve"), "Head", 0, 0).gameObject.AddComponent<CycleIt>();
            Pop.Child(Pop.Child(root, "PresureMeter"), "Aghrabe");
            Pop.Add<ParticleSystem>(root, "WaterParticle");
        });
        Transform popup = Pop.Open(Pop.Start("JarPopup"));
        Transform needle = popup.Find("PresureMeter/Aghrabe");

        // Cranking far past any end checks that the needle stops where the asserts expect, at 39
        // degrees, instead of going on.
        Crank(popup.Find("Valve/Head"), 8000);
        Assert.Equal(39, needle.eulerAngles.z, 0);
        Wait(1.1f);
        Assert.Equal(new[] { "Done" }, PopupLevel.Calls);
    }

    /// <summary>Drags a wheel of the coordination device down (or up) by that many digits.</summary>
    static void Turn(Transform Slot, int Digits)
    {
        // Press 1.6 above the slot's centre for a positive count, or below it otherwise, and drag
        // by Digits units in 10 frames per digit. For example, 2 goes from +1.6 to -0.4 in 20
        // frames, and -3 from -1.6 to +1.4 in 30 frames. Zero makes a drag of no steps, which is a
        // press and release at one spot.
        Vector3 from = Slot.position + new Vector3(0, Digits > 0 ? 1.6f : -1.6f, 0);
        Pop.Drag(from, from - new Vector3(0, Digits, 0), 10 * Mathf.Abs(Digits));
        Wait(0.6f);
    }

    [Fact]
    public void CoordinationWheelsShowTheErrorEyeThenAreDoneAt244AndFailAt314()
    {
        Pop.Prefab("CoordinationPopup", root =>
        {
            Transform device = Pop.Child(root, "Device");
            for (int s = 1; s <= 3; s++)
            {
                // Slots stand 1.5 apart at x -1.5, 0 and 1.5.
                NavigationCirclePopup slot = Pop.Add<NavigationCirclePopup>(device, "Slot" + s, 1.5f * s - 3, 0);
                slot.rotateSpeed = 36;
                slot.gameObject.AddComponent<BoxCollider>().size = new Vector3(1, 4, 1);
                Transform values = Pop.Child(Pop.Child(slot.transform, "Drum"), "Value");
                for (int d = 0; d < 10; d++)
                {
                    // Digit d sits at 36d degrees around the drum, at y sin and z -cos. Digit 0 is
                    // at y 0, z -1, and digit 5 at z +1.
                    Transform digit = Box<Transform>(values, d.ToString(), 0, Mathf.Sin(d * 0.2f * Mathf.PI), 0.2f).transform;
                    digit.localPosition = digit.localPosition + new Vector3(0, 0, -Mathf.Cos(d * 0.2f * Mathf.PI));
                    digit.collider.isTrigger = true;
                }
            }
            // The Shakhes bar, 6 wide and at z -1, overlaps the digit of every slot that is turned
            // to y 0, z -1.
            Box<NavigationShakhesPopup>(device, "Shakhes", 0, 0, 0.2f, true).transform.localPosition = new Vector3(0, 0, -1);
            device.Find("Shakhes").GetComponent<BoxCollider>().size = new Vector3(6, 0.2f, 0.2f);
            Pop.Add<MeshRenderer>(device, "Check", 3, -3).gameObject.AddComponent<BoxCollider>().gameObject.AddComponent<NavigationCheckKeysButton>();
            Pop.Add<tk2dSprite>(device, "Eye", -3, -3);
            Pop.Child(device, "Paper", 0, 3);
        });
        Transform spot = Pop.Start("CoordinationPopup");
        Transform device = Pop.Open(spot).Find("Device");
        Turn(device.Find("Slot1"), 0); // a quick tap leaves the wheel where it was
        Turn(device.Find("Slot1"), 2);
        Turn(device.Find("Slot2"), 4);
        // Slots 1, 2 and 3 now read 2, 4 and 3, which is 243, so the check shows the error eye.
        Turn(device.Find("Slot3"), 3);
        Pop.Tap(device.Find("Check"));
        Wait(0.5f);
        Assert.Equal("EyeError", device.Find("Eye").GetComponent<tk2dSprite>().CurrentSprite.name);
        Wait(1.5f);

        // Slot3 goes to 4, giving 244, which the asserts expect to be Done.
        Turn(device.Find("Slot3"), 1);
        float paperY = device.Find("Paper").position.y;
        Pop.Tap(device.Find("Check"));
        Wait(2.5f);
        Assert.Equal(new[] { "Done" }, PopupLevel.Calls);

        Pop.Open(spot);
        // The paper keeps its height through a reopen.
        Assert.Equal(paperY, device.Find("Paper").position.y, 2);
        Turn(device.Find("Slot1"), 1);
        // Slot1 goes to 3 and Slot2 goes back 3 to 1, giving 314, which is expected to Fail.
        Turn(device.Find("Slot2"), -3);
        Pop.Tap(device.Find("Check"));
        Wait(2.5f);
        Assert.Equal(new[] { "Done", "Fail" }, PopupLevel.Calls);
    }

    [Fact]
    public void PaperFlippedBySwipeIsDoneAndTheWrenchTurnedOnTheBoltIsDoneOnce()
    {
        Pop.Prefab("PaperPopup", root => Box<PaperRotatePopup>(root, "Paper", 0, 0, 3));
        Transform spot = Pop.Start("PaperPopup");
        Transform paper = Pop.Open(spot).Find("Paper");
        // A 1 unit swipe to the right across the 3 unit paper, in 3 frames.
        Pop.Drag(paper.position, paper.position + Vector3.right, 3);
        Wait(2.1f);
        Assert.Equal(new[] { "Done" }, PopupLevel.Calls);

        Pop.Prefab("WrenchPopup", root =>
        {
            PichAcharPopup bolt = Box<PichAcharPopup>(root, "Bolt", 0, 0, 1, true);
            // The bolt's CycleIt starts disabled with one round, and the Wrench under the bolt is
            // hidden. Dropping the tool on the bolt is expected to show the wrench.
            bolt.gameObject.AddComponent<CycleIt>().enabled = false;
            bolt.GetComponent<CycleIt>().rounds = 1;
            Pop.Add<MeshRenderer>(bolt.transform, "Wrench").enabled = false;
            Transform gears = Pop.Child(root, "Gears");
            for (int i = 0; i < 3; i++) Pop.Child(gears, "Gear" + i);
            Box<DragAndDropInPopUP>(Pop.Child(root, "Tools"), "Large", 3, 0).distanceFromFinger = Vector2.zero;
            root.Find("Tools/Large").gameObject.AddComponent<WrenchGetSoundPopup>();
        });
        // The same spot is pointed at a second popup, so the list keeps the paper's Done.
        spot.GetComponent<InventoryItem>().combinePopupName = "WrenchPopup";
        Transform popup = Pop.Open(spot);
        Transform bolt = popup.Find("Bolt");
        Pop.Drag(popup.Find("Tools/Large").position, bolt.position, 5);
        Wait(0.2f);
        Assert.True(bolt.Find("Wrench").renderer.enabled);
        // 480 degrees is more than the one round the CycleIt needs, yet the asserts expect just
        // one more Done.
        Crank(bolt, 480);
        Wait(0.2f);
        Assert.Equal(new[] { "Done", "Done" }, PopupLevel.Calls);
    }

    [Fact]
    public void BoardScannerReopenedKeepsTurningAndScanningTheMainCardIsDone()
    {
        Pop.Prefab("IDBoardPopup", root =>
        {
            // The scanner is both a trigger and draggable with no finger offset, so it follows the
            // pointer onto the cards.
            Transform scanner = Box<BoardScanerScanPopup>(root, "Scanner", -4, 0, 1, true).transform;
            scanner.gameObject.AddComponent<DragAndDropInPopUP>().distanceFromFinger = Vector2.zero;
            Pop.Add<tk2dSprite>(Pop.Child(scanner, "Sprite"), "Light");
            Pop.Child(scanner.Find("Sprite"), "Line");
            Transform board = Pop.Child(root, "Board");
            Box<tk2dSprite>(board, "Regular", 0, 0);
            Box<tk2dSprite>(board, "Main_", 3, 0);
            Pop.Child(Pop.Child(root, "Front"), "Paper");
        });
        Transform spot = Pop.Start("IDBoardPopup");
        // Opened and closed once, which gives the Closed seen at the end.
        Pop.Close(Pop.Open(spot));
        Transform popup = Pop.Open(spot);
        Transform scanner = popup.Find("Scanner"), light = scanner.Find("Sprite/Light");
        Wait(2.7f);
        Assert.NotNull(popup.Find("Board/Main"));

        Pop.Press(scanner.position);
        // The pointer stays down from the scanner onto the Regular card, so the scanner is dragged
        // there and the light turns red.
        Pop.Press(popup.Find("Board/Regular").position);
        Wait(1);
        Assert.Equal("Scanner Red", light.GetComponent<tk2dSprite>().CurrentSprite.name);
        // Still pressed, the pointer passes 1.5 left of the main card and then onto it, for the
        // green light.
        Pop.Press(popup.Find("Board/Main").position + Vector3.left * 1.5f);
        Pop.Press(popup.Find("Board/Main").position);
        Wait(1);
        Assert.Equal("Scanner Green", light.GetComponent<tk2dSprite>().CurrentSprite.name);
        Wait(2.5f);
        Assert.Equal(new[] { "Closed", "Done" }, PopupLevel.Calls);
    }

    [Fact]
    public void PipesTurnedToLinkTheFiveFusesToTheSourceAreDoneAfterAReopen()
    {
        Pop.Prefab("CaputMachinePopUp", root =>
        {
            Transform pipes = Pop.Child(root, "Pipes");
            // The source end sits at x -0.8, and its 0.4 box spans -1.0 to -0.6.
            Box<PipeHeadscolliderCheck>(Pop.Child(pipes, "11", -0.8f), "Source", 0, 0, 0.4f, true).isConnect2Source = true;
            Pop.Child(pipes.Find("11/Source"), "Head");
            Transform wire = Box<PipeRotation>(pipes, "Wire", 0, 0, 0.6f).transform;
            wire.gameObject.AddComponent<tk2dSprite>();
            // At 90 degrees the wire's ends stand at y ±0.5. Lying level they would sit at x ±0.5,
            // and their 0.4 boxes would span -0.7 to -0.3 and 0.3 to 0.7, overlapping the source
            // and every fuse box, which spans 0.6 to 1.0.
            wire.eulerAngles = new Vector3(0, 0, 90);
            Box<PipeHeadscolliderCheck>(Pop.Child(wire, "WireCollider"), "1", -0.5f, 0, 0.4f, true);
            Box<PipeHeadscolliderCheck>(wire.Find("WireCollider"), "2", 0.5f, 0, 0.4f, true);
            foreach (string fuse in new[] { "14", "18", "33", "73", "68" })
            {
                Box<PipeHeadscolliderCheck>(Pop.Add<tk2dSprite>(pipes, fuse, 0.8f).transform, "FuseCol", 0, 0, 0.4f, true);
            }
        });
        // Extra adds a CaputMachine object to the level alongside Spot.
        Transform spot = Pop.Start("CaputMachinePopUp", () => StartScenes.Named("CaputMachine", Vector3.zero));
        // Closed and reopened, so the Closed call is in the list before the wire is turned.
        Pop.Close(Pop.Open(spot));
        Transform pipes = Pop.Open(spot).Find("Pipes");
        Wait(1);
        Assert.Equal(new[] { "Closed" }, PopupLevel.Calls);

        Pop.Tap(pipes.Find("Wire"));
        Wait(2.2f);
        Assert.Equal(" Light", pipes.Find("73").GetComponent<tk2dSprite>().CurrentSprite.name);
        Assert.Equal(new[] { "Closed", "Done" }, PopupLevel.Calls);
    }

    [Fact]
    public void BookcaseColumnsAllOnAThirdAreDone()
    {
        Pop.Prefab("BookcasePopup", root =>
        {
            Transform cols = Pop.Child(root, "Cols"), status = Pop.Child(root, "Status"), buttons = Pop.Child(root, "Buttons");
            for (int i = 1; i <= 5; i++)
            {
                // Five columns and five status sprites, at x -2 to 2.
                Pop.Add<MeshRenderer>(cols, i.ToString(), i - 3, 2);
                Pop.Add<tk2dSprite>(status, i.ToString(), i - 3, 3);
            }
            // Only column 1 starts with its texture shifted, by 1/6, while the others start at 0.
            cols.Find("1").renderer.material.mainTextureOffset = new Vector2(0, 1 / 6f);
            // B12 moves columns 1 and 2, and B2 moves column 2 alone.
            Box<BookCaseButtonPopup>(buttons, "B12", -1, -2).col2move = new[] { 1, 2 };
            Box<BookCaseButtonPopup>(buttons, "B2", 1, -2).col2move = new[] { 2 };
        });
        Transform popup = Pop.Open(Pop.Start("BookcasePopup"));
        Pop.Tap(popup.Find("Buttons/B12"));
        Wait(1.5f);
        // After B12, status 1 reads g1 and status 2 reads r2, so one more B2 must finish the
        // puzzle.
        Assert.Equal("g1", popup.Find("Status/1").GetComponent<tk2dSprite>().CurrentSprite.name);
        Assert.Equal("r2", popup.Find("Status/2").GetComponent<tk2dSprite>().CurrentSprite.name);
        Assert.Empty(PopupLevel.Calls);
        Pop.Tap(popup.Find("Buttons/B2"));
        Wait(1.5f);
        Assert.Equal(new[] { "Done" }, PopupLevel.Calls);
    }

    static Transform CoinTable(int Round)
    {
        Pop.Prefab("BikhdivariPopup", root =>
        {
            // The round is set on the controller before the level loads the popup.
            Box<BikhdivariController>(root, "Table", 0, -3).round = Round;
            foreach (string name in new[] { "Aghrabe", "Hands", "ScoreRed", "ScoreBlue", "Lot" }) Pop.Add<tk2dSprite>(root, name, 0, 2);
            Pop.Add<tk2dClippedSprite>(root, "Power", 3, 2);
            Pop.Add<MeshRenderer>(root, "Won", -3, 3);
            Pop.Add<MeshRenderer>(root, "Lost", -3, 3);
            Pop.Add<Rigidbody>(root, "CoinRed", 0, 0).isKinematic = true;
            Pop.Add<Rigidbody>(root, "CoinBlue", 0, 0).isKinematic = true;
        });
        return Pop.Start("BikhdivariPopup");
    }

    /// <summary>One pitch: taps when the needle's angle and then the power are in range, and waits out the round.</summary>
    static void Pitch(Transform Popup, bool Strong)
    {
        Transform needle = Popup.Find("Aghrabe");
        // Waits until the needle is at 65 degrees or more for a strong pitch, or at 25 or less for
        // a weak one. The 150 frame limit keeps the loop finite if it never gets there.
        for (int i = 0; i < 150 && (Strong ? needle.eulerAngles.z < 65 : needle.eulerAngles.z > 25); i++) StartScenes.Frame();
        Pop.Tap(Popup.Find("Table"));
        tk2dClippedSprite power = Popup.Find("Power").GetComponent<tk2dClippedSprite>();
        // The same for the power, with a clip height of at least 0.9 or at most 0.5, within 90
        // frames.
        for (int i = 0; i < 90 && (Strong ? power.ClipRect.height < 0.9f : power.ClipRect.height > 0.5f); i++) StartScenes.Frame();
        Pop.Tap(Popup.Find("Table"));
        // 8.5 seconds cover the rest of the round before the next pitch.
        Wait(8.5f);
    }

    [Fact]
    public void CoinPitchingWonAfterThreeRounds()
    {
        Transform popup = Pop.Open(CoinTable(1));
        // Starting from round 1, eight strong pitches report nothing and leave Lot3 showing. The
        // ninth brings Done.
        for (int i = 0; i < 8; i++) Pitch(popup, true);
        Assert.Empty(PopupLevel.Calls);
        Assert.Equal("Lot3", popup.Find("Lot").GetComponent<tk2dSprite>().CurrentSprite.name);
        Pitch(popup, true);
        Assert.Equal(new[] { "Done" }, PopupLevel.Calls);
    }

    [Fact]
    public void CoinPitchingLostWhenBlueReachesThreeAndReopenedPlaysAgain()
    {
        Transform spot = CoinTable(3);
        Transform popup = Pop.Open(spot);
        // From round 3, weak pitches give blue its points: after two the score shows 2, and the
        // third brings Fail.
        Pitch(popup, false);
        Pitch(popup, false);
        Assert.Equal("2", popup.Find("ScoreBlue").GetComponent<tk2dSprite>().CurrentSprite.name);
        Pitch(popup, false);
        Assert.Equal(new[] { "Fail" }, PopupLevel.Calls);

        // Reopened on the same instance, one strong pitch shows red at 1, so the game has started
        // over.
        Pop.Open(spot);
        Pitch(popup, true);
        Assert.Equal("1", popup.Find("ScoreRed").GetComponent<tk2dSprite>().CurrentSprite.name);
    }

    [Fact]
    public void CodeBoxGivesANewCodeAfterSevenLinesAndAllTenDigitsRightAreDone()
    {
        Pop.Prefab("CodeBoxPopup", root =>
        {
            Box<CodeBoxButton>(root, "Button", 0, -4);
            Transform lines = Pop.Child(root, "Lines"), backs = Pop.Child(root, "NumbersBack");
            for (int l = 1; l <= 7; l++)
            {
                Transform line = Pop.Child(lines, l.ToString()), back = Pop.Child(backs, l.ToString());
                for (int i = 0; i < 10; i++)
                {
                    Box<CodeBoxTap>(line, i.ToString(), i - 4.5f, 4 - l).gameObject.AddComponent<tk2dSprite>();
                    Pop.Add<tk2dSprite>(back, i.ToString()).gameObject.AddComponent<FadeTween>();
                }
            }
        });
        Transform popup = Pop.Open(Pop.Start("CodeBoxPopup"));
        Transform lines = popup.Find("Lines");
        for (int l = 1; l <= 7; l++)
        {
            for (int i = 0; i < 10; i++) Pop.Tap(lines.Find(l + "/" + i));
            Pop.Tap(popup.Find("Button"));
            Wait(0.2f);
            // After each line's submit, cell l of line l is expected to turn red.
            Assert.Equal(Color.red, lines.Find(l + "/" + l).GetComponent<tk2dSprite>().color);
        }
        Wait(2);
        Assert.False(lines.Find("2").gameObject.activeSelf);
        Assert.Equal("10", lines.Find("1/0").GetComponent<tk2dSprite>().CurrentSprite.name);

        // The private field correctNumber holds the answer, so reflection reads it to know which
        // digit each cell must show.
        int[] code = (int[])typeof(CodeBoxButton).GetField("correctNumber", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(popup.GetComponentInChildren<CodeBoxButton>());
        for (int i = 0; i < 10; i++)
        {
            tk2dSprite cell = lines.Find("1/" + i).GetComponent<tk2dSprite>();
            while (cell.CurrentSprite.name != code[i].ToString()) Pop.Tap(cell.transform);
        }
        Pop.Tap(popup.Find("Button"));
        Wait(3);
        Assert.Equal(new[] { "Done" }, PopupLevel.Calls);
    }

    [Fact]
    public void ComputerBootsAfterAReopenTakesThePasswordAndTheMapsFirstWordIsDoneTheOthersFail()
    {
        Pop.Prefab("ComputerPopup", root =>
        {
            string[] keys = { "word1", "word2", "word3", "word4", "delete" };
            Transform keyboard = Pop.Child(root, "Keyboard");
            // Every key starts with an empty key string, and the keyboard is addressed only by the
            // key objects' names.
            for (int i = 0; i < keys.Length; i++) Box<ComputerLabratorKeyboardPopup>(keyboard, keys[i], 2 * i - 4, -3).key = "";
            Transform pages = Pop.Add<ComputerPageControllerPopup>(root, "Pages").transform;
            Pop.Add<tk2dSprite>(pages, "Back");
            Transform pass = Pop.Child(pages, "PassPage");
            Transform monitor = Pop.Add<ComputerLabratorMonitorPopup>(pass, "Monitor").transform;
            monitor.GetComponent<ComputerLabratorMonitorPopup>().Password = "word2word1word1word3";
            for (int i = 0; i < 4; i++) Pop.Add<tk2dSprite>(monitor, i.ToString());
            Pop.Add<tk2dSprite>(pass, "Lock");
            // All four pages start inactive. Finding PassPage again returns the page made above.
            foreach (string page in new[] { "PassPage", "MainPage", "MailPage", "Map" }) Pop.Child(pages, page).gameObject.SetActive(false);
            Pop.Add<MeshRenderer>(root, "Eye", 0, 3).gameObject.AddComponent<BackCombineEyeBlink>();
        });
        Transform spot = Pop.Start("ComputerPopup");
        Transform popup = Pop.Open(spot), keyboard = popup.Find("Keyboard"), eye = popup.Find("Eye");
        Wait(1);
        Pop.Close(popup);
        Pop.Open(spot);
        bool blinked = false;
        // Frames are run one at a time for 4.2 seconds, and any frame with the eye's renderer off
        // counts as a blink.
        for (float t = 0; t < 4.2f; t += StartScenes.Frame_Time)
        {
            StartScenes.Frame();
            blinked |= !eye.renderer.enabled;
        }
        Assert.True(blinked);
        Assert.Equal("PasswordPage", popup.Find("Pages/Back").GetComponent<tk2dSprite>().CurrentSprite.name);

        // The delete removes the third word, so the words typed end as word2, word1, word1, word3,
        // which is the Password.
        Taps(keyboard, "word2", "word1", "word1", "delete", "word1", "word3");
        Wait(0.5f);
        Assert.Equal("MainPage", popup.Find("Pages/Back").GetComponent<tk2dSprite>().CurrentSprite.name);
        Taps(keyboard, "word3", "word1");
        Pop.Open(spot);
        Taps(keyboard, "word2");
        // word3 is the first word tapped on the map. The list must end with one Done and one Fail
        // after the earlier Closed.
        Assert.Equal(new[] { "Closed", "Done", "Fail" }, PopupLevel.Calls);
    }
}
