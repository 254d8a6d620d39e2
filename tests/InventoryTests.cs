/*
 * Checks the inventory bag by loading a real level through the scene loader and driving it frame
 * by frame with simulated pointer input. Each test registers any popup prefabs it needs, loads
 * InventoryTestLevel, fills slots with AddItem and then taps or drags. Touch and Drag turn world
 * positions into screen points through the main camera. The tests then assert on slot contents,
 * the bag's open state, the player's animation and the messages recorded by the level script. That
 * record is a static list shared by every test, so each test's constructor clears it; the
 * assembly-wide setting keeps tests from running at the same time.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>A level whose script records the messages the inventory and its popups send it.</summary>
internal class InventoryTestLevel : SceneScript
{
    /// <summary>
    /// Static so the level script, which the scene loader creates, and the tests see the same list;
    /// entries are the exact strings the tests compare against.
    /// </summary>
    public static List<string> Calls = new List<string>();

    /// <summary>
    /// The last test relies on this start point: one press of D from waypoint "1" must reach "2".
    /// </summary>
    public override void Initialize() { GameController.Player.Movement.CurrentWaypointName = "1"; }
    /// <summary>
    /// Records the sender's name, so a drop on the object named Door gives "DoorUse Door".
    /// </summary>
    void DoorUse(Transform Sender) { Calls.Add("DoorUse " + Sender.name); }
    /// <summary>
    /// The combine test expects exactly one of these after its popup finishes: the popup's name
    /// with Complete appended.
    /// </summary>
    void Eye2BinCombinPopUpComplete() { Calls.Add("Eye2BinCombinPopUpComplete"); }
}

/// <summary>Job 15: the bag and its slots in a level of the host's rig, reached by taps and drags.</summary>
public class InventoryTests : GameTest
{
    /// <summary>
    /// The list outlives each test because it is static, so it is emptied before the level can add
    /// to it.
    /// </summary>
    public InventoryTests() { InventoryTestLevel.Calls.Clear(); }

    internal static Inventory Bag { get { return Inventory.Instance; } }

    /// <summary>
    /// Slots are the bag's children in index order; AddItem fills the lowest free one, so slot
    /// numbers follow the order items were added into free slots.
    /// </summary>
    internal static Transform Slot(int I) { return Bag.transform.GetChild(I); }

    /// <summary>A popup prefab Resources can load: just a root with PopUp.</summary>
    internal static void Popup(string Name)
    {
        // The factory runs on each load, so every opened popup is a fresh object whose PopUp
        // component is found by FindObjectOfType.
        UnityHost.RegisterPrefab("Prefabs/Popups/" + Name, () => new GameObject(Name).AddComponent<PopUp>().gameObject);
    }

    /// <summary>Loads the level through the loader.</summary>
    internal static void StartLevel(string Name = "InventoryTestLevel")
    {
        // Frames are pumped until the loader reports the new level. The 2.2 s wait, 66 frames,
        // lets its start-up run before the test acts.
        SceneLoader.LoadLevel(Name);
        while (Application.loadedLevelName != Name) StartScenes.Frame();
        Wait(2.2f);
    }

    internal static void Touch(Vector3 World, bool Down = true)
    {
        // A release is sent with Down false at the same point; exactly one frame runs, so each
        // call is one input step.
        UnityHost.SetPointer(Camera.main.WorldToScreenPoint(World), Down);
        StartScenes.Frame();
    }

    /// <summary>Presses on the item, moves the finger to the point over ten frames and lifts it there.</summary>
    internal static void Drag(Transform Item, Vector3 To)
    {
        // The start point is read once, before the press, so the path below is a fixed line even
        // if the item moves with the finger.
        Vector3 from = Item.position;
        Touch(from);
        Wait(0.1f);
        // f / 10 runs 0.1, 0.2 … 1.0, so the tenth frame lands exactly on To before the release.
        for (int f = 1; f <= 10; f++) Touch(Vector3.Lerp(from, To, f / 10f));
        Wait(0.1f);
        Touch(To, false);
        Wait(0.6f);
    }

    /// <summary>
    /// Read from the player's skeleton; "NoNo" is the value the tests expect when a drop is
    /// refused.
    /// </summary>
    static string Animation { get { return GameController.Player.GetComponentInChildren<SkeletonAnimation>().AnimationName; } }

    [Fact]
    public void AddedItemsFillFreeSlotsAndTheBagOpensOnTapAndClosesByItself()
    {
        Popup("Eye2BinCombinPopUp");
        StartLevel();
        Assert.False(Bag.IsOpen);
        // The four arguments land in key, combinableItemKey, combinePopupName and monologeCode, in
        // that order, as the next assertions show.
        Bag.AddItem("DirtyEye", "CrapBucket", "Eye2BinCombinPopUp", "InvEye");
        InventoryItem eye = Slot(0).GetComponent<InventoryItem>();
        Assert.True(Bag.IsOpen);
        Assert.True(eye.gameObject.activeSelf);
        Assert.Equal(new[] { "DirtyEye", "CrapBucket", "Eye2BinCombinPopUp", "InvEye" }, new[] { eye.key, eye.combinableItemKey, eye.combinePopupName, eye.monologeCode });
        Assert.Equal("DirtyEye", eye.transform.GetChild(0).GetComponent<tk2dSprite>().CurrentSprite.name);
        // Adding opened the bag by itself. It is still open 3.8 s later and closed 0.3 s after
        // that, so the automatic close falls in that window.
        Wait(3.8f);
        Assert.True(Bag.IsOpen);
        Wait(0.3f);
        Assert.False(Bag.IsOpen);
        // While the bag is closed its item colliders are off, so items cannot be hit; tapping
        // BagPack turns them back on.
        Assert.False(eye.collider.enabled);

        Assert.True(StartScenes.Tap("BagPack"));
        Assert.True(Bag.IsOpen);
        Assert.True(eye.collider.enabled);
        Wait(0.6f);
        Assert.True(StartScenes.Tap("BagPack"));
        Assert.False(Bag.IsOpen);

        // Gun takes slot 1. Deleting DirtyEye frees slot 0, and a second delete of it returns
        // false. The next add, Capsule, goes to the freed slot 0, not after Gun.
        Bag.AddItem("Gun");
        Assert.True(Bag.DeleteItem("DirtyEye"));
        Assert.False(Bag.DeleteItem("DirtyEye"));
        Assert.False(Slot(0).gameObject.activeSelf);
        Bag.AddItem("Capsule");
        Assert.Equal("Capsule", Slot(0).GetComponent<InventoryItem>().key);
        Assert.True(Bag.HasItem("Gun"));
    }

    [Fact]
    public void AnItemDroppedOnAUseTargetIsUsedOnlyWhereItIsWanted()
    {
        StartLevel();
        GameObject door = new GameObject("Door");
        door.transform.position = new Vector3(2, -4, -2);
        door.AddComponent<BoxCollider>();
        InventoryUseTarget target = door.AddComponent<InventoryUseTarget>();
        target.ItemToUse = "Key";
        target.MessageName = "DoorUse";
        target.enabled = false;
        GameObject wall = new GameObject("Wall");
        wall.transform.position = door.transform.position;
        // This larger collider sits at the door's spot; the successful drop further down shows the
        // door's target is still reached through it.
        wall.AddComponent<BoxCollider>().size = new Vector3(5, 5, 1);
        Bag.AddItem("Key");
        Bag.AddItem("Coin");
        Wait(0.2f);

        // With the target disabled even the wanted Key is refused with NoNo.
        Drag(Slot(0), door.transform.position);
        Assert.Equal("NoNo", Animation);
        Wait(1f);
        target.enabled = true;
        // Enabled now, but Coin is not the wanted item: NoNo, no message, and the Coin stays in
        // the bag.
        Drag(Slot(1), door.transform.position);
        Assert.Equal("NoNo", Animation);
        Assert.Empty(InventoryTestLevel.Calls);
        Assert.True(Bag.HasItem("Coin"));

        Wait(1f);
        Drag(Slot(0), door.transform.position);
        Assert.Equal(new[] { "DoorUse Door" }, InventoryTestLevel.Calls);
        Assert.False(Bag.HasItem("Key"));
        Assert.NotEqual("NoNo", Animation);
        // With AutoRemove off and Coin wanted, the use still sends the message, a second DoorUse,
        // but Coin stays in the bag.
        target.AutoRemove = false;
        target.ItemToUse = "Coin";
        Drag(Slot(1), door.transform.position);
        Assert.Equal(2, InventoryTestLevel.Calls.Count);
        Assert.True(Bag.HasItem("Coin"));
    }

    [Fact]
    public void DroppingAnItemOnItsPartnerOpensTheCombinePopupThatMakesTheJoinedItem()
    {
        UnityHost.RegisterPrefab("Prefabs/Popups/Eye2BinCombinPopUp", () =>
        {
            GameObject popup = new GameObject("Eye2BinCombinPopUp");
            popup.AddComponent<PopUp>();
            foreach (string key in new[] { "DirtyEye", "CrapBucket" })
            {
                GameObject piece = new GameObject(key);
                piece.transform.parent = popup.transform;
                InventoryItem item = piece.AddComponent<InventoryItem>();
                item.key = key;
                // Only DirtyEye names a partner; the combine still works because the bag's
                // DirtyEye is dragged onto CrapBucket.
                item.combinableItemKey = key == "DirtyEye" ? "CrapBucket" : "";
                item.itemFunction = InventoryItem.ItemType.InInventory;
            }
            return popup;
        });
        StartLevel();
        // CrapBucket goes to slot 0 and DirtyEye to slot 1, so the drag below carries DirtyEye
        // onto its partner.
        Bag.AddItem("CrapBucket");
        Bag.AddItem("DirtyEye", "CrapBucket", "Eye2BinCombinPopUp", "InvEye");
        Wait(0.2f);

        Drag(Slot(1), Slot(0).position);
        PopUp popup = Object.FindObjectOfType<PopUp>();
        Assert.Equal("Eye2BinCombinPopUp", popup.PopupName);
        Assert.True(popup.IsCombinePopup);
        Assert.True(Bag.HasItem("DirtyEye"));

        // Closed unsolved, the bag forgets the dropped item: a tap on its partner only picks the partner.
        popup.SendMessage("OnMouseUpAsButton");
        Wait(0.3f);
        Touch(Slot(0).position);
        Wait(0.1f);
        Touch(Slot(0).position, false);
        Wait(0.6f);
        Assert.True(Bag.HasItem("DirtyEye") && Bag.HasItem("CrapBucket"));
        Assert.Empty(InventoryTestLevel.Calls);
        Drag(Slot(1), Slot(0).position);

        // The puzzle joins its two pieces, then reports done.
        PopUp.CheckCombine(popup.transform.GetChild(0), popup.transform.GetChild(1), "InvEye");
        popup.SendMessage("PopUpDone");
        // Both pieces leave as soon as the popup reports done; the joined item appears 0.2 s later
        // in slot 0. It carries the monologue code passed to CheckCombine.
        Assert.False(Bag.HasItem("DirtyEye") || Bag.HasItem("CrapBucket"));
        Wait(0.2f);
        Assert.True(Bag.HasItem("CrapBucket_DirtyEye"));
        Assert.Equal("InvEye", Slot(0).GetComponent<InventoryItem>().monologeCode);
        Assert.Equal(new[] { "Eye2BinCombinPopUpComplete" }, InventoryTestLevel.Calls);
    }

    [Fact]
    public void SelectingTwoItemsJoinsThemUnderTheirSortedNamesOnlyWhenOneTakesTheOther()
    {
        StartLevel();
        // Stick takes Grease and Capsule takes Charger; Grease and Charger name no partner.
        Bag.AddItem("Stick", "Grease");
        Bag.AddItem("Grease");
        Bag.AddItem("Charger");
        Bag.AddItem("Capsule", "Charger");
        InventoryItem stick = Slot(0).GetComponent<InventoryItem>(), grease = Slot(1).GetComponent<InventoryItem>();
        InventoryItem charger = Slot(2).GetComponent<InventoryItem>(), capsule = Slot(3).GetComponent<InventoryItem>();

        // Stick then Charger: neither takes the other, so the selection just moves to Charger and
        // all four items stay.
        Bag.SelectedItem = stick;
        Bag.SelectedItem = charger;
        Wait(0.3f);
        Assert.Same(charger, Bag.SelectedItem);
        Assert.Equal(4, Bag.Items.Length);

        // Stick then Grease joins because Stick takes Grease. Charger then Capsule joins because
        // Capsule takes Charger, so the order of selection does not matter. The names are sorted:
        // "Grease" < "Stick" and "Capsule" < "Charger".
        Bag.SelectedItem = stick;
        Bag.SelectedItem = grease;
        Bag.SelectedItem = charger;
        Bag.SelectedItem = capsule;
        Wait(0.3f);
        Assert.Equal(2, Bag.Items.Length);
        Assert.True(Bag.HasItem("Grease_Stick") && Bag.HasItem("Capsule_Charger"));
    }

    [Fact]
    public void AnItemWithOnlyAPopupOpensItAndOneAddedAndDeletedInAFrameLeavesItsSlotFree()
    {
        Popup("ReportPopup");
        StartLevel();
        // Added and deleted within the same frame, the item still frees its slot at once.
        Bag.AddItem("Suit");
        Assert.True(Bag.DeleteItem("Suit"));
        Assert.False(Slot(0).gameObject.activeSelf);

        // An empty combine key with a popup name makes a tap open that popup as a plain one; the
        // bag closes and the item is kept.
        Bag.AddItem("Report", "", "ReportPopup");
        Wait(0.2f);
        Touch(Slot(0).position);
        Wait(0.1f);
        Touch(Slot(0).position, false);
        Wait(0.1f);
        PopUp popup = Object.FindObjectOfType<PopUp>();
        Assert.Equal("ReportPopup", popup.PopupName);
        Assert.False(popup.IsCombinePopup);
        Assert.False(Bag.IsOpen);
        Assert.True(Bag.HasItem("Report"));

        // Once it is put away the player walks again.
        Wait(0.5f);
        popup.SendMessage("OnMouseUpAsButton");
        Wait(0.3f);
        // Walking works again only after the popup is closed; D moves the player from "1" to "2".
        StartScenes.Key(KeyCode.D);
        Wait(1.5f);
        Assert.Equal("2", GameController.Player.Movement.CurrentWaypointName);
    }
}
