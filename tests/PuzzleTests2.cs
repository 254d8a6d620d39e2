/*
 * Builds each popup prefab on a bare PopUp root, loads PuzzleLevel2, opens the popup from a named
 * sender or, for combine popups, from the selected inventory item, and plays it with the pointer.
 * PuzzleLevel2 records every handler the popups reach in the static Heard list, which is cleared
 * per test; each handler's name is a sender or popup name followed by PopupDone, PopupClosed,
 * PopupFail or Complete. The static shown holds the last popup Open returned, and At and Reopen
 * read it. Add, Item, Drag, Turn, Tap and Slide turn gestures into one pointer step per frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>A level whose script records the popups' messages.</summary>
internal class PuzzleLevel2 : SceneScript
{
    /// <summary>
    /// Static, so it outlives each test instance; the constructor clears it.
    /// </summary>
    public static List<string> Heard = new List<string>();

    public override void Initialize() { GameController.Player.Movement.CurrentWaypointName = "1"; }
    void AirDuctPopupDone() { Heard.Add("AirDuctPopupDone"); }
    void AirDuctPopupClosed() { Heard.Add("AirDuctPopupClosed"); }
    void DoorLockPopupDone() { Heard.Add("DoorLockPopupDone"); }
    void ChargerGunCombinPopUpComplete() { Heard.Add("ChargerGunCombinPopUpComplete"); }
    void StickGreaseCombinPopUpComplete() { Heard.Add("StickGreaseCombinPopUpComplete"); }
    void DamanTanabCombinPopUpComplete() { Heard.Add("DamanTanabCombinPopUpComplete"); }
    void TankDoorPopupDone() { Heard.Add("TankDoorPopupDone"); }
    void FlyPopupDone() { Heard.Add("FlyPopupDone"); }
    void FlyPopupFail() { Heard.Add("FlyPopupFail"); }
    void ScannersTankPopupDone() { Heard.Add("ScannersTankPopupDone"); }
    void SpotPopupDone() { Heard.Add("SpotPopupDone"); }
}

/// <summary>Job 24, second half: each puzzle played as the game opens it, to what reaches the scene script.</summary>
public class PuzzleTests2 : GameTest
{
    /// <summary>
    /// Set by Open and read by At and Reopen, so those work only after Open has run in the test.
    /// </summary>
    static Transform shown;

    public PuzzleTests2() { PuzzleLevel2.Heard.Clear(); }

    /// <summary>Loads the level, preloads the popup the builder makes as a level does and opens it from the sender, or,
    /// for a combine popup, as the inventory does when the player drags the item Dragged (combinable with Onto) onto Onto.</summary>
    static Transform Open(string Name, string Sender, Action<Transform> Build, string Dragged = null, string Onto = null)
    {
        // Unlike Pop.Prefab, the root gets no close box and no sound manager. Build runs only when
        // the game loads the path.
        UnityHost.RegisterPrefab("Prefabs/Popups/" + Name, () =>
        {
            GameObject root = new GameObject(Name);
            root.AddComponent<PopUp>();
            Build(root.transform);
            return root;
        });
        SceneLoader.LoadLevel("PuzzleLevel2");
        while (Application.loadedLevelName != "PuzzleLevel2") StartScenes.Frame();
        Wait(2.2f);
        ResourcesManager.LoadPopupPrefab(Name);
        // A plain sender named after the level handler's prefix, such as AirDuct or Spot. Combine
        // popups replace it below.
        Transform sender = new GameObject(Sender).transform;
        if (Dragged != null)
        {
            // The dragged item is added with Onto as its second argument, then Onto itself.
            // Selecting the dragged item makes its transform the popup's sender.
            Inventory.Instance.AddItem(Dragged, Onto);
            Inventory.Instance.AddItem(Onto);
            Inventory.Instance.SelectedItem = Array.Find(Inventory.Instance.Items, i => i.key == Dragged);
            sender = Inventory.Instance.SelectedItem.transform;
        }
        Transform popup = ResourcesManager.LoadPopup(Name, sender).transform;
        // Marked as a combine popup only when an item was dragged.
        popup.GetComponent<PopUp>().IsCombinePopup = Dragged != null;
        Wait(0.6f);
        return shown = popup;
    }

    /// <summary>Closes the popup as CoolerPopup does and opens it again from the same sender.</summary>
    static void Reopen()
    {
        PopUp popup = shown.GetComponent<PopUp>();
        // Sends the message to the root, as CoolerPopup does, and reloads with the same name and
        // sender so the popup opens again.
        shown.SendMessage("OnMouseUpAsButton");
        ResourcesManager.LoadPopup(popup.PopupName, popup.sender);
        Wait(0.6f);
    }

    /// <summary>A child at that local position (the popup's own children at z -1, before the level) with those components.</summary>
    static Transform Add(Transform Parent, string Name, float X, float Y, params Type[] Components)
    {
        GameObject go = new GameObject(Name);
        go.transform.parent = Parent;
        // Only direct children of the root, which has no parent while it is built, get z -1;
        // deeper children stay at their parent's depth.
        go.transform.localPosition = new Vector3(X, Y, Parent.parent == null ? -1 : 0);
        foreach (Type t in Components) go.AddComponent(t);
        return go.transform;
    }

    /// <summary>An inventory item of the popup (not in tap and hold) with that key and combinable key.</summary>
    static Transform Item(Transform Target, string Key, string Combinable = "")
    {
        InventoryItem item = Target.gameObject.AddComponent<InventoryItem>();
        item.key = Key;
        item.combinableItemKey = Combinable;
        // Kept out of tap and hold, so the popup's items stay apart from the inventory's own.
        item.RegisterInTapAndHold = false;
        return Target;
    }

    /// <summary>The inventory shows only the combined item, which says that monologue, and the scene heard Complete.</summary>
    static void AssertCombined(string Key, string Monologue, string Complete)
    {
        List<string> shownItems = new List<string>();
        foreach (InventoryItem item in Inventory.Instance.GetComponentsInChildren<InventoryItem>())
        {
            shownItems.Add(item.key + " " + item.monologeCode);
        }
        // For example, "Charger_GunCapsule InvChargerGun". An empty monologue leaves a trailing
        // space.
        Assert.Equal(new[] { Key + " " + Monologue }, shownItems);
        Assert.Equal(new[] { Complete }, PuzzleLevel2.Heard);
    }

    /// <summary>Presses over the object, moves the pointer through the points, 10 frames each, and lets go at the last.</summary>
    static void Drag(Transform Target, params Vector3[] Via)
    {
        Vector3 from = Target.position;
        Point(from, true);
        foreach (Vector3 to in Via)
        {
            // Each leg starts where the last one ended and takes 10 frames.
            for (int i = 1; i <= 10; i++) Point(Vector3.Lerp(from, to, i / 10f), true);
            from = to;
        }
        // The release is at the last point of Via, or at the start when Via is empty.
        Point(from, false);
    }

    /// <summary>A point of the open popup.</summary>
    static Vector3 At(float X, float Y)
    {
        // z -1 matches the depth Add gives the popup's own children.
        return shown.position + new Vector3(X, Y, -1);
    }

    static void Tap(Transform Target)
    {
        // Uses the transform's position, not the collider's centre as Pop.Tap does, so targets
        // here keep their boxes centred.
        Point(Target.position, true);
        Point(Target.position, false);
    }

    static void Point(Vector3 World, bool Down)
    {
        UnityHost.SetPointer(Camera.main.WorldToScreenPoint(World), Down);
        StartScenes.Frame();
    }

    /// <summary>Presses at angle From (degrees) around the object, turns the pointer to To in 10 degree frames, lets go.</summary>
    static void Turn(Transform Target, float From, float To)
    {
        // Steps of ±10 degrees on a unit circle around the target. Within 5 of To, the angle snaps
        // to To, and the loop stops after pressing there. For example, 0 to 320 presses at 0, 10
        // and so on to 320, which is 33 frames, and 320 to 360 takes 5 frames.
        float step = Mathf.Sign(To - From) * 10;
        for (float a = From; ; a += step)
        {
            if (Mathf.Abs(a - To) < 5) a = To;
            Point(Target.position + new Vector3(Mathf.Cos(a * Mathf.Deg2Rad), Mathf.Sin(a * Mathf.Deg2Rad), 0), true);
            if (a == To) break;
        }
        Point(Target.position, false);
    }

    static Transform Screw(Transform Parent, float X)
    {
        Transform screw = Add(Parent, "Screw", X, 0, typeof(MeshRenderer), typeof(BoxCollider), typeof(FadeTween), typeof(CycleIt), typeof(CoolerPopup));
        // The 3 unit box takes in the whole unit circle that Turn draws around the screw.
        screw.GetComponent<BoxCollider>().size = new Vector3(3, 3, 1);
        screw.GetComponent<CycleIt>().rounds = 1;
        screw.GetComponent<CycleIt>().remainFromRight = 10;
        return screw;
    }

    [Fact]
    public void CoolerDropsWhenItsLastScrewIsOutEvenWithinASecondOfTheOther()
    {
        Transform popup = Open("CoolerPopup", "AirDuct", root =>
        {
            Add(root, "Cooler", 0, 3);
            Transform screws = Add(root, "Screws", 0, 0);
            Screw(screws, -2.5f);
            Screw(screws, 2.5f);
        });
        Transform first = popup.FindChild("Screws").GetChild(0), second = popup.FindChild("Screws").GetChild(1);
        // The first screw is left 40 degrees short, the second is turned fully, and then the first
        // is finished, so the two screws come out close together.
        Turn(first, 0, 320);
        Turn(second, 0, 360);
        Turn(first, 320, 360);
        // Done is expected as soon as the last screw is out. The cooler is removed only later,
        // with Closed and the hidden popup following.
        Assert.Equal(new[] { "AirDuctPopupDone" }, PuzzleLevel2.Heard);
        Wait(3.2f);
        Assert.Null(popup.FindChild("Cooler"));
        Assert.Equal(new[] { "AirDuctPopupDone", "AirDuctPopupClosed" }, PuzzleLevel2.Heard);
        Assert.False(popup.gameObject.activeSelf);
    }

    [Fact]
    public void DoorLockOpensOnlyWhenAllFiveRingsShowTheRightNumber()
    {
        Transform popup = Open("DoorLockPopup", "DoorLock", root =>
        {
            for (int i = 1; i <= 5; i++)
            {
                // Rings stand at x -6, -3, 0, 3 and 6, with boxes of 2.2.
                Transform ring = Add(root, i.ToString(), 3 * i - 9, 0, typeof(BoxCollider), typeof(CycleIt));
                ring.GetComponent<BoxCollider>().size = new Vector3(2.2f, 2.2f, 1);
                ring.GetComponent<CycleIt>().remainFromRight = 180;
                // CorrectNumber sits a unit above its ring, and a half turn brings it to y -1, the
                // height of the Check bar.
                Add(ring, "CorrectNumber", 0, 1, typeof(BoxCollider)).localScale = Vector3.one * 0.5f;
            }
            // Turning ring 1 also turns the other rings by these factors in order: rings 2 to 4
            // follow, and ring 5 stays, so it needs its own turn.
            root.FindChild("1").gameObject.AddComponent<RotateOthers>().othersRotateMultiplier = new[] { 0, 1, 1, 1, 0 };
            Transform check = Add(root, "Check", 0, -1, typeof(BoxCollider), typeof(Rigidbody), typeof(CheckDoneDoorLockShakhes));
            // The Check bar is 20 wide at y -1 and spans every ring. It is a kinematic trigger, so
            // it can sense the numbers.
            check.localScale = new Vector3(20, 0.6f, 1);
            check.GetComponent<Rigidbody>().isKinematic = check.collider.isTrigger = true;
        });
        Turn(popup.FindChild("1"), 0, 180);
        Wait(2f);
        Assert.Equal(180, popup.FindChild("4").eulerAngles.z, 0);
        Assert.Empty(PuzzleLevel2.Heard);
        Turn(popup.FindChild("5"), 0, 180);
        Wait(1.6f);
        Assert.Equal(new[] { "DoorLockPopupDone" }, PuzzleLevel2.Heard);
    }

    [Fact]
    public void ChargerOnTheCapsuleMakesTheChargedGun()
    {
        Transform popup = Open("ChargerGunCombinPopUp", null, root =>
        {
            Transform charger = Add(Add(root, "Items", 0, 0), "Charger", -3, 0, typeof(BoxCollider), typeof(DragAndDropInPopUP));
            charger.GetComponent<DragAndDropInPopUP>().distanceFromFinger = Vector2.zero;
            // The tip is the Charger item, combinable with GunCapsule. It is a kinematic trigger a
            // unit right of the charger.
            Transform tip = Item(Add(charger, "Tip", 1, 0, typeof(BoxCollider), typeof(Rigidbody), typeof(Charger2Capsul)), "Charger", "GunCapsule");
            tip.rigidbody.isKinematic = tip.collider.isTrigger = true;
            Item(Add(root, "Capsul", 3, 0, typeof(BoxCollider)), "GunCapsule");
        }, "Charger", "GunCapsule");
        // The charger moves from x -3 to 2, which puts its tip at x 3, on the capsule.
        Drag(popup.FindChild("Items/Charger"), popup.position + new Vector3(2, 0, 0));
        Wait(1.2f);
        AssertCombined("Charger_GunCapsule", "InvChargerGun", "ChargerGunCombinPopUpComplete");
        Inventory.Instance.Open();
        Wait(0.6f);
        // Pressing the combined item, which is the inventory's first child, should show its
        // monologue text.
        Point(Inventory.Instance.transform.GetChild(0).position, true);
        Wait(0.1f);
        Point(Inventory.Instance.transform.GetChild(0).position, false);
        Assert.Equal("A charged gun.", GameObject.Find("MonolougeText").GetComponent<GUIOutlinedText>().text);
    }

    [Fact]
    public void StickDippedThreeTimesInTheGreaseMakesTheGreasedStick()
    {
        Transform popup = Open("StickGreaseCombinPopUp", null, root =>
        {
            root.gameObject.AddComponent<Identity>().Name = "StickGreaseCombin";
            Transform stick = Item(Add(root, "Stick", 0, 3, typeof(BoxCollider), typeof(tk2dSprite), typeof(Rigidbody), typeof(DragAndDropInPopUP), typeof(StickGreaseCombine)), "Stick", "Grease");
            stick.GetComponent<DragAndDropInPopUP>().distanceFromFinger = Vector2.zero;
            stick.rigidbody.isKinematic = true;
            stick.GetComponent<StickGreaseCombine>().MonologeCode = "InvStickGrease";
            Add(root, "CanStick2GreaseCol", 0, 0, typeof(BoxCollider)).collider.isTrigger = true;
            Transform grease = Item(Add(root, "Grease", 0, -2, typeof(BoxCollider), typeof(tk2dSprite), typeof(FadeTween)), "Grease");
            grease.collider.isTrigger = true;
            Add(grease, "SarGrease", 0, 0, typeof(tk2dSprite), typeof(FadeTween));
            Add(grease, "GreaseSplash", 0, 0, typeof(tk2dSprite), typeof(tk2dSpriteAnimator), typeof(FadeTween));
        }, "Stick", "Grease");
        Transform stick = popup.FindChild("Stick");
        for (int i = 0; i < 3; i++)
        {
            Point(stick.position, true);
            // Each dip moves the stick from y 3 down to -2 and back in half unit frames, 11 frames
            // each way, with the pointer held.
            for (float y = 3; y >= -2; y -= 0.5f) Point(popup.position + new Vector3(0, y, 0), true);
            for (float y = -2; y <= 3; y += 0.5f) Point(popup.position + new Vector3(0, y, 0), true);
            Point(stick.position, false);
        }
        Wait(2.5f);
        AssertCombined("Grease_Stick", "InvStickGrease", "StickGreaseCombinPopUpComplete");
    }

    [Fact]
    public void RopesTiedToTheKnotsMakeTheParachute()
    {
        Transform popup = Open("DamanTanabCombinPopUp", null, root =>
        {
            Transform ropes = Add(root, "Ropes", 0, 0);
            for (int i = 0; i < 2; i++)
            {
                Transform rope = Add(ropes, "Rope", 4 * i - 2, -2, typeof(BoxCollider), typeof(DragAndDropInPopUP));
                rope.GetComponent<DragAndDropInPopUP>().distanceFromFinger = Vector2.zero;
                // Each rope's End is a Tanab item, combinable with Daman, standing at y -1 below
                // its hidden knot at y 3.
                Transform end = Item(Add(rope, "End", 0, 1, typeof(BoxCollider), typeof(Rigidbody), typeof(Rop2DamanCollision)), "Tanab", "Daman");
                end.rigidbody.isKinematic = end.collider.isTrigger = true;
                Item(Add(root, "Gereh", 4 * i - 2, 3, typeof(MeshRenderer), typeof(BoxCollider)), "Daman").renderer.enabled = false;
            }
        }, "Tanab", "Daman");
        foreach (DragAndDropInPopUP rope in popup.FindChild("Ropes").GetComponentsInChildren<DragAndDropInPopUP>())
        {
            // Raising each rope by 4 from y -2 brings its end from y -1 to 3, onto its knot.
            Drag(rope.transform, rope.transform.position + new Vector3(0, 4, 0));
        }
        Assert.Equal(3, popup.FindChild("Rope").position.y - popup.position.y, 2);
        Wait(1.1f);
        AssertCombined("Daman_Tanab", "", "DamanTanabCombinPopUpComplete");
    }

    [Fact]
    public void SkirtFoldedPieceByPieceMakesTheParachute()
    {
        Transform popup = Open("DamanTanabCombinPopUp", null, root =>
        {
            Item(Add(root, "Gereh", 0, 3), "Daman");
            Transform pieces = Add(root, "Pieces", 0, 0);
            for (int i = 0; i < 2; i++)
            {
                // Two Tanab pieces, combinable with Daman, at x 0 and 2.
                Item(Add(pieces, "Piece", 2 * i, 0, typeof(BoxCollider), typeof(tk2dSpriteAnimator), typeof(Daman2Chatr)), "Tanab", "Daman");
            }
        }, "Tanab", "Daman");
        // Both taps go to whichever child named Piece comes first under Pieces.
        Tap(popup.FindChild("Pieces/Piece"));
        Tap(popup.FindChild("Pieces/Piece"));
        Assert.Equal("Daman2Chatr", popup.FindChild("Piece").GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
        Wait(1.1f);
        AssertCombined("Daman_Tanab", "InvChatr", "DamanTanabCombinPopUpComplete");
    }

    /// <summary>A tile and, behind it where the tiles' side rays miss it, its place of the same name.</summary>
    static void Tile(Transform Tiles, string Name, float X, float Y, float PlaceX, float PlaceY)
    {
        Transform tile = Add(Tiles, Name, X, Y, typeof(BoxCollider), typeof(Rigidbody), typeof(SortPaintMoverPopup));
        // The 12 by 10 box covers the whole tile.
        tile.rigidbody.isKinematic = true;
        ((BoxCollider)tile.collider).size = new Vector3(12, 10, 1);
        // The place goes on the popup root, at z -1 like the tile, and is pushed 0.7 further back.
        // Its 0.6 deep trigger is shallower than the tile's box.
        Transform place = Add(Tiles.parent, Name, PlaceX, PlaceY, typeof(BoxCollider));
        place.localPosition += new Vector3(0, 0, 0.7f);
        ((BoxCollider)place.collider).size = new Vector3(12, 10, 0.6f);
        place.collider.isTrigger = true;
    }

    [Fact]
    public void TilesDoneWhenEachSlidesOntoItsPlace()
    {
        Transform popup = Open("SortPaintPopup", "Spot", root =>
        {
            Add(root, "Main", 0, 0, typeof(MeshRenderer), typeof(FadeTween));
            Transform tiles = Add(root, "Tiles", 0, 0);
            // Tile A starts at x -6.38 and its place is at 6.38, while tile B starts on its own
            // place. A single move of A should finish the board.
            Tile(tiles, "A", -6.38f, 5.17f, 6.38f, 5.17f);
            Tile(tiles, "B", 6.38f, -5.17f, 6.38f, -5.17f);
        });
        Tap(popup.FindChild("Tiles/A"));
        Wait(0.6f);
        Assert.Equal(At(6.38f, 5.17f), popup.FindChild("Tiles/A").position);
        Assert.Empty(PuzzleLevel2.Heard);
        Wait(3f);
        Assert.Equal(new[] { "SpotPopupDone" }, PuzzleLevel2.Heard);
    }

    [Fact]
    public void TelephoneDoneWithTheRightPasswordAfterAWrongOne()
    {
        Transform popup = Open("TelephonePopup", "Spot", root =>
        {
            Add(root, "Phone", 0, 0);
            Add(root, "Error", 0, 2).gameObject.SetActive(false);
            Transform monitor = Add(root, "Monitor", 0, 3, typeof(TellephoneMonitorPopup));
            monitor.GetComponent<TellephoneMonitorPopup>().password = "123";
            for (int i = 0; i < 3; i++)
            {
                Add(monitor, i.ToString(), i, 0, typeof(tk2dSprite));
                ComputerLabratorKeyboardPopup key = Add(root, "Key" + (i + 1), 2 * i, -2, typeof(BoxCollider), typeof(ComputerLabratorKeyboardPopup)).GetComponent<ComputerLabratorKeyboardPopup>();
                // Every key sends its digit to the monitor, which compares the entry with password
                // "123".
                key.reciever = monitor;
                key.key = (i + 1).ToString();
            }
        });
        // The entry 121 is wrong and shows the error.
        foreach (char key in "121") Tap(popup.FindChild("Key" + key));
        Assert.True(popup.FindChild("Error").gameObject.activeSelf);
        Wait(0.8f);
        Tap(popup.FindChild("Key3")); // no second error for a key pressed meanwhile
        Wait(0.6f);
        // After the error, the monitor's first cell is back to line, so entry starts over.
        Assert.Equal("line", popup.FindChild("Monitor/0").GetComponent<tk2dSprite>().CurrentSprite.name);
        foreach (char key in "12") Tap(popup.FindChild("Key" + key));
        // The pause between 12 and 3 checks that entry is not cut short by time.
        Wait(0.6f);
        Tap(popup.FindChild("Key3"));
        Wait(1.1f);
        Assert.Equal(new[] { "SpotPopupDone" }, PuzzleLevel2.Heard);
    }

    [Fact]
    public void NeedleThroughTheMazeIsDoneAndSentBackWhenItTouchesAWheel()
    {
        Transform popup = Open("DoorSoozanPopup", "Spot", root =>
        {
            Transform needle = Add(root, "Needle", -4, 0, typeof(BoxCollider), typeof(DragAndDropInPopUP));
            needle.GetComponent<DragAndDropInPopUP>().distanceFromFinger = Vector2.zero;
            // The tip is a kinematic trigger a unit right of the needle, so it is the part that
            // touches the maze.
            Transform tip = Add(needle, "Tip", 1, 0, typeof(BoxCollider), typeof(Rigidbody), typeof(DoorSoozanPopup));
            tip.rigidbody.isKinematic = tip.collider.isTrigger = true;
            Add(root, "Charkh1", 0, 0, typeof(BoxCollider));
            Add(root, "JobDone", 5, 0, typeof(BoxCollider));
        });
        Transform needle = popup.FindChild("Needle");
        // With the needle at x -1, the tip is at 0, on Charkh1, so the needle is expected back at
        // its start of x -4.
        Drag(needle, At(-1, 0), At(4, 0));
        Wait(0.5f);
        Assert.Equal(At(-4, 0), needle.position);
        // Going round through y 3 avoids the wheel. Ending at x 4 puts the tip at 5, on JobDone.
        Drag(needle, At(-4, 3), At(4, 3), At(4, 0));
        Wait(1.1f);
        Assert.Equal(new[] { "SpotPopupDone" }, PuzzleLevel2.Heard);
    }

    [Fact]
    public void MoleHitThreeTimesInEachOfThreeWavesIsDoneAfterAReopen()
    {
        Transform popup = Open("WackaMolePopup", "TankDoor", root =>
        {
            Transform waves = Add(root, "Waves", 0, 0);
            for (int w = 1; w <= 3; w++)
            {
                Transform wave = Add(waves, w.ToString(), 0, 0);
                Transform holes = Add(wave, "Holes", 0, 0);
                Add(holes, "Hole", -3, 0);
                Add(holes, "Hole", 3, 0);
                // Only wave 1 starts active.
                wave.gameObject.SetActive(w == 1);
            }
            Transform mole = Add(root, "Mole", 0, 0, typeof(BoxCollider), typeof(WackaMolePopup));
            // The mole's box is off, and the loop below hits it only while the game has it on.
            mole.collider.enabled = false;
            Add(mole, "Worm", 0, 0, typeof(SkeletonAnimation));
        });
        Transform mole = popup.FindChild("Mole");
        int hits = 0;
        // Runs at most 3600 frames, stopping early once a message is heard.
        for (int frame = 0; frame < 3600 && PuzzleLevel2.Heard.Count == 0; frame++)
        {
            if (mole.collider.enabled)
            {
                Tap(mole);
                if (++hits == 9) Reopen(); // Closed before the ninth hit's done: the game starts over
            }
            StartScenes.Frame();
        }
        // The reopen at the ninth hit starts the game over, so 9 + 9 hits are needed.
        Assert.Equal(18, hits);
        Assert.Equal(new[] { "TankDoorPopupDone" }, PuzzleLevel2.Heard);
    }

    [Fact]
    public void FlyFailsWhenTheTimeRunsOutAndIsDoneWithThreeSmashesOnTheNextTry()
    {
        Transform popup = Open("TapTapFlyPopup", "Fly", root =>
        {
            Add(root, "Calibrate", 0, 0);
            Add(Add(root, "Timer", 0, 6), "TimerBack", 0, 0, typeof(tk2dClippedSprite));
            Transform border = Add(root, "Border", 0, 0);
            Add(border, "LeftDown", -6, -4);
            Add(border, "RightUp", 6, 4);
            Transform fly = Add(root, "FlyWalk", 0, 0, typeof(BoxCollider), typeof(FlyRandomWalk));
            // failTime 4 is less than the 5 second wait below, so the first try must fail.
            fly.GetComponent<FlyRandomWalk>().failTime = 4;
            Add(fly, "Fly", 0, 0, typeof(tk2dSprite), typeof(tk2dSpriteAnimator));
            Add(fly, "Hit", 0, 0, typeof(MeshRenderer), typeof(FadeTween));
            string[] paths = { "FlyWalk", "path1", "path2" };
            for (int i = 0; i < 3; i++)
            {
                // The first path is on FlyWalk itself. Path i runs from (-3, i) through (0, 2) to
                // (3, -i).
                iTweenPath path = (i == 0 ? fly : Add(root, paths[i], 0, 0)).gameObject.AddComponent<iTweenPath>();
                path.pathName = paths[i];
                path.nodes = new List<Vector3> { new Vector3(-3, i, 0), new Vector3(0, 2, 0), new Vector3(3, -i, 0) };
            }
        });
        Wait(5f);
        Assert.Equal(new[] { "FlyPopupFail" }, PuzzleLevel2.Heard);
        // Reloaded with the same sender without sending OnMouseUpAsButton, because the failed
        // popup has already reported.
        ResourcesManager.LoadPopup("TapTapFlyPopup", popup.GetComponent<PopUp>().sender);
        Wait(0.6f);
        for (int i = 0; i < 3; i++)
        {
            Tap(popup.FindChild("FlyWalk"));
            Wait(2.1f);
        }
        Assert.Equal(new[] { "FlyPopupFail", "FlyPopupDone" }, PuzzleLevel2.Heard);
    }

    [Fact]
    public void WalkManDoneAfterEnoughRightSwipesOfTheBlueSideAfterAReopen()
    {
        Transform popup = Open("WalkManPopup", "Spot", root =>
        {
            Transform hands = Add(root, "Hands", 0, 0);
            // Hands 1 and 4 start blue. The loop swipes for any hand whose sprite name ends in
            // Yellow.
            Add(hands, "1", -15, 0, typeof(BoxCollider), typeof(tk2dSprite)).GetComponent<tk2dSprite>().SetSprite("UpBlue");
            Add(hands, "4", -15, 0, typeof(BoxCollider), typeof(tk2dSprite)).GetComponent<tk2dSprite>().SetSprite("RightBlue");
            Add(Add(root, "StatusBar", 0, 4), "2", 0, 0, typeof(tk2dClippedSprite));
            Transform walkMan = Add(root, "WalkMan", 0, 0, typeof(BoxCollider), typeof(Rigidbody), typeof(AudioSource), typeof(WalkManGestureChecker));
            ((BoxCollider)walkMan.collider).size = new Vector3(6, 1, 3);
            walkMan.rigidbody.isKinematic = walkMan.collider.isTrigger = true;
            Add(root, "BlueButton", -3, -4, typeof(BoxCollider), typeof(MeshRenderer), typeof(WalkManButton));
            Add(root, "RedButton", 3, -4, typeof(BoxCollider), typeof(MeshRenderer), typeof(WalkManButton));
        });
        // Reopened before the blue button is pressed, so the game runs on a reopened popup.
        Reopen();
        Tap(popup.FindChild("BlueButton"));
        int swipes = 0;
        for (int frame = 0; frame < 1800 && PuzzleLevel2.Heard.Count == 0; frame++)
        {
            foreach (Transform hand in popup.FindChild("Hands"))
            {
                if (hand.GetComponent<tk2dSprite>().CurrentSprite.name.EndsWith("Yellow"))
                {
                    Point(At(2.5f, 0), true);
                    // At (2.5, 0) on the WalkMan's 6 wide trigger, a half unit swipe goes up for
                    // hand 1 and right for the other hand.
                    Point(At(2.5f, 0) + (hand.name == "1" ? Vector3.up : Vector3.right) * 0.5f, true);
                    Point(At(2.5f, 0), false);
                    swipes++;
                }
            }
            StartScenes.Frame();
        }
        // The loop stops at the first message heard or after 1800 frames. The expected count is 25
        // swipes.
        Assert.Equal(25, swipes);
        Assert.Equal(new[] { "SpotPopupDone" }, PuzzleLevel2.Heard);
    }

    /// <summary>Holds the slide button pushed that far from its rest for that long, then lets go.</summary>
    static void Slide(Transform Knob, float X, float Y, float Seconds)
    {
        Vector3 rest = Knob.position;
        Point(rest, true);
        // The offset is held for Seconds, one frame per Frame_Time.
        for (float t = 0; t < Seconds; t += StartScenes.Frame_Time) Point(rest + new Vector3(X, Y, 0), true);
        Point(rest + new Vector3(X, Y, 0), false);
        Wait(0.6f);
    }

    [Fact]
    public void ClawDeliversAScannerOutOfTheTank()
    {
        Transform popup = Open("ScannersTankPopup", "ScannersTank", root =>
        {
            Transform controller = Add(root, "Controller", 0, -7);
            TouchUp touch = Add(Add(controller, "RedButton", 4, 0, typeof(ScanerTankControllerPopup)), "Sprite", 0, 0, typeof(BoxCollider), typeof(TouchUp)).GetComponent<TouchUp>();
            // TouchUp forwards the sprite's button tap to the RedButton script on its parent.
            touch.isParentReciever = touch.doMouseUpAsButton = true;
            Add(Add(controller, "Slider", -4, 0), "SlideButton", 0, 0, typeof(BoxCollider), typeof(SlideButtonController), typeof(TouchController));
            Add(root, "Hook", -4, 4, typeof(BoxCollider), typeof(ScanerTankGrabPopup)).collider.isTrigger = true;
            Add(root, "RopeEndSprite", -4, 4, typeof(tk2dSprite));
            // The scanner's Rigidbody is not kinematic, so it can fall onto the floor, whose 8
            // unit width around x -2 spans -6 to 2 beneath it.
            Add(Add(root, "Scaners", 0, 0), "Scaner", -4, -1, typeof(BoxCollider), typeof(Rigidbody));
            Add(root, "Floor", -2, -2, typeof(BoxCollider)).localScale = new Vector3(8, 1, 1);
        });
        Transform knob = popup.FindChild("Controller/Slider/SlideButton"), hook = popup.FindChild("Hook");
        Point(knob.position, true);
        Point(At(4, -7), true); // the finger slides off the knob onto the red button: the knob lets go
        Point(At(4, -7), true);
        // After the finger leaves the knob, the axis must read 0.
        Assert.Equal(0, SlideButtonController.horizontalAxis);
        Point(At(4, -7), false);
        Wait(0.6f);
        Slide(knob, 0, -3, 1.5f);
        // Holding the knob 3 down for 1.5 seconds lowers the hook from y 4 to about the popup's
        // centre.
        Assert.Equal(0, hook.position.y - popup.position.y, 0);
        Tap(popup.FindChild("Controller/RedButton/Sprite"));
        // After the red button, holding the knob right moves the hook. It must end up carrying the
        // scanner.
        Slide(knob, 3, 0, 2.5f);
        Assert.Equal(hook, popup.FindChild("Hook/Scaner").parent);
        Assert.Empty(PuzzleLevel2.Heard);
        // The second red button tap, with the scanner held, should bring Done.
        Tap(popup.FindChild("Controller/RedButton/Sprite"));
        Wait(2f);
        Assert.Equal(new[] { "ScannersTankPopupDone" }, PuzzleLevel2.Heard);
    }
}
