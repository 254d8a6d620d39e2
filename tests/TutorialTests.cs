/*
 * Builds the tutorial prefab by hand and registers it under the path CreateFromPrefab loads. It
 * then sets up a level with an identification device, a cabinet holding a gun and a capsule, and a
 * character, and walks the tutorial through its steps. After each step it checks the four-letter
 * State string, the tutorial's wait flags and its hand objects. The steps run in a fixed order,
 * each relying on what the previous one left, and the waits give each timed phase room to finish
 * before the next assertion.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Job 21: the first level's tutorial, from the prefab the dressing room creates, stepped by its callers.</summary>
public class TutorialTests : GameTest
{
    /// <summary>
    /// The new object sits under Parent, or at the scene root when Parent is null, at local x = X.
    /// </summary>
    static GameObject Child(string Name, Transform Parent, float X = 0)
    {
        GameObject child = new GameObject(Name);
        child.transform.parent = Parent;
        child.transform.localPosition = new Vector3(X, 0, 0);
        return child;
    }

    /// <summary>
    /// The BoxCollider gives the object something that touches and taps can hit.
    /// </summary>
    static GameObject Thing(string Name, Transform Parent, float X)
    {
        GameObject thing = Child(Name, Parent, X);
        thing.AddComponent<BoxCollider>();
        return thing;
    }

    /// <summary>The tutorial prefab: every hand, layer and mouth sprite a child, every line 0.05 s long.</summary>
    static GameObject TutorialPrefab()
    {
        GameObject root = new GameObject("TutorialStandalone");
        root.AddComponent<Identity>().Name = "Tutorial";
        root.AddComponent<AudioSource>();
        Tutorial tutorial = root.AddComponent<Tutorial>();
        // Each public GameObject or Transform field of Tutorial gets its own child named after the
        // field, so every hand and layer the tutorial toggles exists; fields of other types are
        // set just below.
        foreach (FieldInfo field in typeof(Tutorial).GetFields())
        {
            if (field.FieldType == typeof(GameObject)) field.SetValue(tutorial, Child(field.Name, root.transform));
            if (field.FieldType == typeof(Transform)) field.SetValue(tutorial, Child(field.Name, root.transform).transform);
        }
        // EndPosHand is placed 4 units to the right, while every other generated child stays at
        // the root's origin.
        tutorial.EndPosHand.localPosition = new Vector3(4, 0, 0);
        tutorial.SpeakerTut = Child("SpeakerTut", root.transform).AddComponent<TextMesh>();
        tutorial.Transparent_layer = Child("Transparent_layer", root.transform).AddComponent<SpriteRenderer>();
        // With a null parent, the Bakhtaku object is not under the tutorial root; its FontStrock's
        // four text fields all share one TextMesh.
        tutorial.BakhtakuPrefab = Child("Bakhtaku", null);
        tutorial.BakhtakuPrefab.AddComponent<TextMesh>();
        FontStrock strock = tutorial.BakhtakuPrefab.AddComponent<FontStrock>();
        strock.text1 = strock.text2 = strock.text3 = strock.text4 = Child("Strock", tutorial.BakhtakuPrefab.transform).AddComponent<TextMesh>();
        tutorial.Speaker = new float[180];
        tutorial.Bakhtak = new float[45];
        // One loop fills both arrays: i % 45 folds the 180 indices onto Bakhtak's 45 (for example,
        // i = 47 writes Bakhtak[2]), so every entry becomes 0.05 s.
        for (int i = 0; i < 180; i++) tutorial.Speaker[i] = tutorial.Bakhtak[i % 45] = 0.05f;
        tutorial.speakerTiems = new Vector2[60];
        tutorial.BakhtakTimes = new Vector2[45];
        tutorial.IterativeTimeForAnimation = 0.2f;
        return root;
    }

    static string State
    {
        get
        {
            // Letters in a fixed order: M movement allowed, H hand allowed, L monologue locked, B
            // tutorial busy, with a dash for each false flag; "--LB" means only lock and busy are
            // set.
            return (InputManager.MovementAllow ? "M" : "-") + (InputManager.HandAllow ? "H" : "-")
                + (MonolougeSystem.Instance.IsLock ? "L" : "-") + (Tutorial.IsBusy ? "B" : "-");
        }
    }

    /// <summary>
    /// The During check catches the state the call sets at once, and the After check catches it
    /// once the call's timed part has run.
    /// </summary>
    static void Step(System.Action Call, string During, float Seconds, string After)
    {
        Call();
        Assert.Equal(During, State);
        Wait(Seconds);
        Assert.Equal(After, State);
    }

    /// <summary>
    /// Touches the player first, then presses and releases on World, waiting after each touch so
    /// the walk and the action on the target finish before tutorial flags are read.
    /// </summary>
    static void Reach(Vector3 World)
    {
        InventoryTests.Touch(GameController.Player.collider.bounds.center);
        Wait(1.1f);
        InventoryTests.Touch(World);
        Wait(2f);
        InventoryTests.Touch(World, false);
        Wait(2f);
    }

    [Fact]
    public void TheTutorialStepsFollowTheDressingRoomTheHandTheBagThePopupTheHoldAndTheHintDevice()
    {
        InventoryTests.Popup("GunCapsuleCombinPopUp");
        UnityHost.RegisterPrefab("Prefabs/TutorialStandalone", TutorialPrefab);
        GameSaveSystem.Instance.SetFloat("LastPercent", 0.99f); // the hint bar was nearly full at the last save
        InventoryTests.StartLevel();
        Transform player = GameController.Player.transform;
        Thing("IdentificationDevice", null, 0);
        // Nested Child calls build an empty SceneObjects > Cabinet > Items > Suit chain at the
        // root, from the innermost argument outward.
        Child("Suit", Child("Items", Child("Cabinet", Child("SceneObjects", null).transform).transform).transform);
        Transform cabinet = Thing("GunAndCapsule", null, 2).transform;
        foreach (string name in new[] { "Capsule", "Gun" })
        {
            // GunAndCapsule is at x = 2, so Gun at local -3 lands at world x = -1 and Capsule at
            // local 3 at x = 5.
            GameObject part = Thing(name, cabinet, name == "Gun" ? -3 : 3);
            part.AddComponent<Rigidbody>().isKinematic = true;
            InventoryItem item = part.AddComponent<InventoryItem>();
            item.key = name;
            // Only the capsule names the gun as its combination partner, together with the popup
            // registered at the start of the test.
            if (name == "Capsule")
            {
                item.combinableItemKey = "Gun";
                item.combinePopupName = "GunCapsuleCombinPopUp";
            }
        }
        cabinet.gameObject.AddComponent<Interactive>();
        GameObject jonior = Thing("Jonior", null, 14);
        jonior.AddComponent<Identity>().SetName("Jonior");
        jonior.AddComponent<MonolougeItem>();
        Tutorial tutorial = ResourcesManager.CreateFromPrefab("TutorialStandalone").GetComponent<Tutorial>();
        StartScenes.Frame();
        Assert.Equal("--L-", State);

        tutorial.Tut_InsertYourHand();
        Assert.Equal("--LB", State);
        Wait(1.2f);
        Assert.NotEmpty(tutorial.SpeakerTut.text);
        Assert.True(tutorial.Tut1);
        Assert.Equal("-HLB", State);
        Vector3 hand = tutorial.Hand.position;
        // Hand positions sampled 0.3 s apart must differ while the hand hint runs; after
        // Hand_tut_off the same check must find it unchanged.
        Wait(0.3f);
        Assert.NotEqual(hand, tutorial.Hand.position);

        tutorial.Hand_tut_off();
        hand = tutorial.Hand.position;
        Wait(0.5f);
        Assert.Equal(hand, tutorial.Hand.position);
        Assert.True(tutorial.WaitForSwipe);
        Assert.Equal("M-LB", State);
        // The D key is the movement input that clears WaitForSwipe; the 3.5 s wait lets the next
        // phase set WaitForSuit.
        StartScenes.Key(KeyCode.D);
        Assert.False(tutorial.WaitForSwipe);
        Wait(3.5f);
        Assert.True(tutorial.WaitForSuit);
        Assert.Equal("-HLB", State);

        tutorial.DragToPickUP_Off();
        Wait(0.5f);
        Assert.Equal("M-LB", State);
        tutorial.GoToNaghaleOff();
        Wait(3.6f);
        Assert.True(tutorial.WaitForGun);
        Assert.Equal("-HLB", State);

        Reach(cabinet.position);
        Assert.True(tutorial.WaitForCapsul);
        Assert.False(InventoryTests.Bag.AutoOpen);
        // Taking the gun before the capsule leaves the tutorial waiting for the capsule; only
        // capsule then gun moves it on to WaitForTap.
        Reach(cabinet.Find("Gun").position);
        Assert.True(tutorial.WaitForCapsul);
        Reach(cabinet.Find("Capsule").position);
        Assert.True(tutorial.WaitForGUNPURe);
        Reach(cabinet.Find("Gun").position);
        Assert.True(tutorial.WaitForTap);
        Assert.True(InventoryTests.Bag.HasItem("Gun") && InventoryTests.Bag.HasItem("Capsule"));

        Assert.True(StartScenes.Tap("BagPack"));
        Assert.False(tutorial.WaitForTap);
        Assert.True(InventoryTests.Bag.AutoOpen);
        Wait(0.6f);
        // Dragging slot 0 onto slot 1 leaves a PopUp open, and Hand7 stays shown until that popup
        // receives PopUpDone.
        InventoryTests.Drag(InventoryTests.Slot(0), InventoryTests.Slot(1).position);
        Assert.True(tutorial.Hand7.gameObject.activeSelf);
        Object.FindObjectOfType<PopUp>().SendMessage("PopUpDone");
        Assert.False(tutorial.Hand7.gameObject.activeSelf);
        Wait(2.1f);
        Assert.True(tutorial.HandHold.gameObject.activeSelf);
        // Eighteen frame touches at one spot up and to the right of the player make a hold; its
        // release hides HandHold.
        for (int f = 0; f < 18; f++) InventoryTests.Touch(player.position + new Vector3(4, 9, 0));
        InventoryTests.Touch(player.position + new Vector3(4, 9, 0), false);
        Assert.False(tutorial.HandHold.gameObject.activeSelf);
        Wait(1f);
        Assert.Equal("----", State);

        // Tapping the character and waiting 8.5 s reaches the tap-to-hint step, with the hint icon
        // showing.
        Assert.True(StartScenes.Tap("Jonior"));
        Wait(8.5f);
        Assert.True(tutorial.isTapToHint);
        Assert.True(HintSystem.Instance.ShowIcon);
        Assert.True(StartScenes.Tap("IconGlass"));
        Assert.True(tutorial.HandDEvice1.activeSelf);
        Wait(0.6f);
        // IconGlass, RedButton and Device are tapped in this order, and each tap shows or hides a
        // HandDEvice hint.
        Assert.True(StartScenes.Tap("RedButton"));
        Assert.True(tutorial.HandDEvice2.activeSelf);
        Assert.True(StartScenes.Tap("Device"));
        Wait(0.6f);
        Assert.False(tutorial.HandDEvice2.activeSelf);
        // Right after the device, the hand is allowed and busy stays set; movement comes back a
        // second later.
        Assert.Equal("-H-B", State);
        Wait(1f);
        Assert.Equal("MH-B", State);

        // The dressing room's later calls: the state while the speaker talks, then when the player's turn comes.
        Step(tutorial.InDressingRoom, "-H-B", 2.5f, "-H--");
        tutorial.BakhtakVoice(); // the player's next line, seconds after the speaker's forced idle
        Wait(1.1f);
        Assert.NotNull(GameController.Player.PlayClip("Bakhtaking")); // he is idle again: a clip plays, as when the human gets the capsule
        // Locked is cleared before the next steps, whose After states expect movement and hand
        // both allowed.
        GameController.Player.Locked = false;
        Step(tutorial.InDressingRoomAfterFirstUse, "--LB", 1f, "MH--");
        // InDressingRoomAfterCharge receives 2 s and is checked after 3 s, one second past that
        // value.
        Step(() => tutorial.InDressingRoomAfterCharge(2f), "---B", 3f, "MH--");
        Step(tutorial.InDressingRoomBeforeSoolidan2, "--LB", 0.5f, "MH--");
        Step(tutorial.InDressingRoomAfterBanafshShodan, "MHLB", 0.5f, "MH--");
        Assert.False(tutorial.SpeakerTut.gameObject.activeSelf);
    }
}
