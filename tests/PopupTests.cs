/*
 * Builds popup prefabs and a level in code, plays them through a simulated pointer, and checks
 * what the popup framework broadcasts and sends to the level script. Pop registers prefab and
 * scene builders with UnityHost, loads levels through SceneLoader and turns world points into
 * screen presses, advancing one frame per pointer step. PopupLevel and ResetRecorder only record:
 * handler calls go into a static list, and reset messages into a counter. Each test opens the
 * popup from a puzzle-spot InventoryItem, waits out its entry, and then closes, fails, completes
 * or combines it.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>A level whose script records what popups send it ("Spot" is the sender, "TestPopup" the combine popup).</summary>
internal class PopupLevel : SceneScript
{
    /// <summary>
    /// Static, so it outlives each test instance; every test class constructor clears it before a
    /// test runs.
    /// </summary>
    public static List<string> Calls = new List<string>();
    /// <summary>
    /// The tests expect these to be found by name: the sender's name followed by PopupDone,
    /// PopupFail or PopupClosed, and the combine popup's name followed by Complete.
    /// </summary>
    void SpotPopupDone() { Calls.Add("Done"); }
    void SpotPopupFail() { Calls.Add("Fail"); }
    void SpotPopupClosed() { Calls.Add("Closed"); }
    void TestPopupComplete() { Calls.Add("Complete"); }
}

/// <summary>Records the ResetState a reopened popup sends its puzzle.</summary>
internal class ResetRecorder : MonoBehaviour
{
    /// <summary>
    /// Stays 0 on the first open; the reopen test expects exactly 1 after the popup is opened a
    /// second time.
    /// </summary>
    public int Resets;
    void ResetState() { Resets++; }
}

/// <summary>Builds popup prefabs, loads levels and plays popups with the pointer.</summary>
internal static class Pop
{
    /// <summary>Registers "Prefabs/Popups/Name": a PopUp root with a close box behind, its children built by Fill at z -5.</summary>
    public static void Prefab(string Name, System.Action<Transform> Fill)
    {
        // The lambda is stored, not run, so Fill builds the children only when the game loads this
        // path.
        UnityHost.RegisterPrefab("Prefabs/Popups/" + Name, () =>
        {
            GameObject root = StartScenes.Named(Name, Vector3.zero);
            root.AddComponent<PopUp>();
            root.AddComponent<PopupSoundManager>();
            // The root's own collider is the close box. At local z -1 it lies behind the children
            // that Child puts at z -5, so a tap meets a child first and reaches the box only where
            // there is no child.
            BoxCollider close = root.AddComponent<BoxCollider>();
            close.center = new Vector3(0, 0, -1);
            close.size = new Vector3(30, 20, 0.1f);
            Fill(root.transform);
            return root;
        });
    }

    /// <summary>
    /// Only direct children of a PopUp root get depth Z; deeper children sit at z 0, at their
    /// parent's depth. SetParent with false keeps the new object's transform local, so X and Y are
    /// offsets from Parent.
    /// </summary>
    public static Transform Child(Transform Parent, string Name, float X = 0, float Y = 0, bool Box = false, float Z = -5)
    {
        GameObject go = new GameObject(Name);
        go.transform.SetParent(Parent, false);
        go.transform.localPosition = new Vector3(X, Y, Parent.GetComponent<PopUp>() != null ? Z : 0);
        if (Box) go.AddComponent<BoxCollider>();
        return go.transform;
    }

    /// <summary>
    /// Returns the component rather than the transform, so the caller can set its fields in the
    /// same expression.
    /// </summary>
    public static T Add<T>(Transform Parent, string Name, float X = 0, float Y = 0, bool Box = false) where T : Component
    {
        return Child(Parent, Name, X, Y, Box).gameObject.AddComponent<T>();
    }

    /// <summary>Loads the level through the loading scene and waits out its start.</summary>
    public static void Level(string Name)
    {
        // The loaded level name changes only after the loading scene has run for some frames, so
        // frames are stepped until it matches. The extra 2.2 seconds then let the level's start
        // finish.
        SceneLoader.LoadLevel(Name);
        while (Application.loadedLevelName != Name) StartScenes.Frame();
        StartScenes.Wait(2.2f);
    }

    /// <summary>Loads PopupLevel: the rig, the sender "Spot" (a puzzle spot for PopupName) and the Extra objects.</summary>
    public static Transform Start(string PopupName, System.Action Extra = null)
    {
        // Extra runs inside the builder, so its objects are created together with the level rather
        // than after it loads.
        UnityHost.RegisterScene("PopupLevel", () =>
        {
            LevelScene.Build("PopupLevel");
            // The sender is named Spot, which is the prefix of PopupLevel's handlers.
            InventoryItem item = StartScenes.Named("Spot", new Vector3(4, 0, 0)).AddComponent<InventoryItem>();
            item.itemFunction = InventoryItem.ItemType.PuzzleSpot;
            item.combinePopupName = PopupName;
            if (Extra != null) Extra();
        });
        Level("PopupLevel");
        return Identity.GetObject("Spot").transform;
    }

    /// <summary>Opens the popup from the sender as a puzzle spot does and waits until it is playable.</summary>
    public static Transform Open(Transform Sender)
    {
        string name = Sender.GetComponent<InventoryItem>().combinePopupName;
        // The prefab is preloaded first, as a level does, so OnGrab finds the popup ready to show.
        ResourcesManager.LoadPopupPrefab(name);
        Sender.GetComponent<InventoryItem>().OnGrab(null);
        StartScenes.Wait(0.6f);
        // The popup is looked up by the same name as its prefab.
        return Identity.GetObject(name).transform;
    }

    /// <summary>Taps the popup's own box, away from its puzzle.</summary>
    public static void Close(Transform Popup)
    {
        // The point (7, 4.5) from the centre lies inside the 30 by 20 close box, which reaches 15
        // and 10 out, but away from the test children near the centre.
        Press(Popup.position + new Vector3(7, 4.5f, 0));
        Release(Popup.position + new Vector3(7, 4.5f, 0));
    }

    static void Pointer(Vector3 World, bool Down)
    {
        // Each pointer state gets its own frame, so the game sees the press and the release as
        // separate events.
        UnityHost.SetPointer(Camera.main.WorldToScreenPoint(World), Down);
        StartScenes.Frame();
    }

    public static void Press(Vector3 World) { Pointer(World, true); }
    public static void Release(Vector3 World) { Pointer(World, false); }

    public static void Tap(Transform Target)
    {
        // The collider's bounds centre is used when there is one, because a box can be offset from
        // its transform.
        Vector3 world = Target.collider != null ? Target.collider.bounds.center : Target.position;
        Press(world);
        Release(world);
    }

    /// <summary>Presses at From, moves in Steps frames to To and releases there.</summary>
    public static void Drag(Vector3 From, Vector3 To, int Steps)
    {
        Press(From);
        // With Steps 3, the presses fall at a third, two thirds and all of the way to To, followed
        // by the release at To, so the game sees Steps + 1 held frames.
        for (int i = 1; i <= Steps; i++) Press(Vector3.Lerp(From, To, (float)i / Steps));
        Release(To);
    }
}

/// <summary>Job 23: the popup framework as the game opens, plays and puts away its popups.</summary>
public class PopupTests : GameTest
{
    /// <summary>
    /// Records each Messenger broadcast the tests listen to, in the order it arrives.
    /// </summary>
    readonly List<string> broadcasts = new List<string>();
    PopUp popup;
    Transform spot;

    public PopupTests() { PopupLevel.Calls.Clear(); }

    void OpenFromPuzzleSpot()
    {
        Pop.Prefab("TestPopup", root =>
        {
            Pop.Add<ResetRecorder>(root, "Puzzle");
            InventoryItem stick = Pop.Add<InventoryItem>(root, "Stick", -2);
            stick.key = "Stick";
            stick.combinableItemKey = "Grease";
            Pop.Add<InventoryItem>(root, "Grease", 2).key = "Grease";
        });
        spot = Pop.Start("TestPopup");
        foreach (string name in new[] { "PopupActivated", "PopupDone", "PopupFail" })
        {
            // Copied per loop pass, so each listener adds its own name rather than one shared loop
            // variable.
            string n = name;
            Messenger.AddListener(n, () => broadcasts.Add(n));
        }
        // Opened without any wait, so the first test can still see the Popping state.
        spot.GetComponent<InventoryItem>().OnGrab(null);
        popup = Identity.GetObject<PopUp>("TestPopup");
    }

    [Fact]
    public void PuzzleSpotShowsThePopupInFrontAndItsDoneReachesTheScene()
    {
        OpenFromPuzzleSpot();
        Assert.True(popup.gameObject.activeSelf);
        Assert.Equal(new[] { "PopupActivated" }, broadcasts);
        Assert.Equal(PopUp.PopupState.Popping, popup.popUpState);
        Wait(0.6f);
        Assert.Equal(PopUp.PopupState.Unfinised, popup.popUpState);
        Assert.Equal(Camera.main.transform.position.x, popup.transform.position.x, 1);

        // Done comes first and then Fail. The asserts expect only Done to be counted and the popup
        // hidden, so a fail after a done is not reported.
        popup.SendMessage("PopUpDone");
        popup.SendMessage("PopUpFail");
        Assert.False(popup.gameObject.activeSelf);
        Assert.Equal(new[] { "PopupActivated", "PopupDone" }, broadcasts);
        Assert.Equal(new[] { "Done" }, PopupLevel.Calls);
    }

    [Fact]
    public void ClosingReportsClosedAndAReopenedPopupGetsResetState()
    {
        OpenFromPuzzleSpot();
        ResetRecorder puzzle = popup.GetComponentInChildren<ResetRecorder>();
        Pop.Close(popup.transform);
        Assert.True(popup.gameObject.activeSelf); // Still moving in: not playable, so not closed
        Assert.Empty(PopupLevel.Calls);
        Wait(0.6f);
        Pop.Close(popup.transform);
        Assert.Equal(new[] { "Closed" }, PopupLevel.Calls);
        // Closing a playable popup also broadcasts PopupFail, besides sending Closed to the scene.
        Assert.Equal(new[] { "PopupActivated", "PopupFail" }, broadcasts);
        Assert.Equal(0, puzzle.Resets);

        // The second OnGrab reopens the same instance, which is where ResetState reaches the
        // puzzle.
        spot.GetComponent<InventoryItem>().OnGrab(null);
        Assert.Equal(1, puzzle.Resets);
        Wait(0.6f);
        popup.SendMessage("PopUpFail");
        // Two fails in a row yield a single Fail at the scene.
        popup.SendMessage("PopUpFail");
        Assert.Equal(new[] { "Closed", "Fail" }, PopupLevel.Calls);
    }

    [Fact]
    public void CombinePopupMakesTheCombinedItemAndReportsComplete()
    {
        OpenFromPuzzleSpot();
        Wait(0.6f);
        Pop.Close(popup.transform);
        Inventory.Instance.AddItem("Stick");
        Inventory.Instance.AddItem("Grease");
        // Loaded directly, not through a puzzle spot, and marked as a combine popup before its
        // entry wait.
        popup = ResourcesManager.LoadPopup("TestPopup").GetComponent<PopUp>();
        popup.IsCombinePopup = true;
        Wait(0.6f);

        // The expected combined key, Grease_Stick, joins the two keys in alphabetical order with
        // an underscore, as do the expected keys in PuzzleTests2.
        PopUp.CheckCombine(popup.transform.Find("Stick"), popup.transform.Find("Grease"), "InvGreaseStick");
        popup.SendMessage("PopUpDone");
        Wait(0.2f);
        // Closed comes from the close before the reload, and Complete from the combine popup's
        // name.
        Assert.Equal(new[] { "Closed", "Complete" }, PopupLevel.Calls);
        Assert.False(Inventory.Instance.HasItem("Stick"));
        Assert.True(Inventory.Instance.HasItem("Grease_Stick"));
        Assert.Equal("InvGreaseStick", System.Array.Find(Inventory.Instance.Items, I => I.key == "Grease_Stick").monologeCode);
    }
}
