/*
 * Runs the elevator level on the test host and checks its dialogs, monologues and hints through
 * what is shown on screen and what is saved. Before each test, ElevatorTest registers a builder
 * for the SceneElevator scene and a ChainPopup prefab. StartElevator loads that scene, waits out
 * its start and then puts a DialogRecorder on the GameController, whose static Calls list collects
 * the dialog messages sent there. DialogTests, MonologueTests and HintTests drive the level with
 * taps, grabs, triggers and scene messages and move time on with Wait. They read the results from
 * named objects such as DialogText, MonolougeText, IconBar and HintText.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Beside the scene script on the GameController: records the dialog messages the scene gets.</summary>
internal class DialogRecorder : MonoBehaviour
{
    /// <summary>
    /// Static, so the list outlives each test instance; the ElevatorTest constructor clears it
    /// before every test.
    /// </summary>
    public static List<string> Calls = new List<string>();
    void PlayerDialogStart() { Calls.Add("PlayerDialogStart"); }
    /// <summary>
    /// Private handlers still get messages, because the message lookup searches non-public members;
    /// the one-argument handlers write their argument after the message name, as in
    /// "MamaliDialogEnd Player".
    /// </summary>
    void PlayerDialogEnd(string Next) { Calls.Add("PlayerDialogEnd " + Next); }
    void MamaliDialogStart() { Calls.Add("MamaliDialogStart"); }
    void MamaliDialogEnd(string Next) { Calls.Add("MamaliDialogEnd " + Next); }
}

/// <summary>The elevator level (its dialogs, monologues and hints) on the host's rig, with the objects its scripts look up.</summary>
public abstract class ElevatorTest : GameTest
{
    /// <summary>
    /// xUnit makes a new test instance for each test, so these registrations and the clearing of
    /// Calls happen before every test.
    /// </summary>
    protected ElevatorTest()
    {
        DialogRecorder.Calls.Clear();
        UnityHost.RegisterPrefab("Prefabs/Popups/ChainPopup", () => new GameObject("ChainPopup").AddComponent<PopUp>().gameObject);
        // Builds the objects the level's scripts look up by name: the Elevator with its parts, the
        // chain hot spot, Mamali with an animation slot and clips, and Mamali's use target.
        UnityHost.RegisterScene("SceneElevator", () =>
        {
            LevelScene.Build("SceneElevator");
            GameObject elevator = StartScenes.Named("Elevator", Vector3.zero);
            elevator.AddComponent<Elevator>();
            foreach (string name in new[] { "SmallWheel", "BigWheel", "Ropes", "CabinTop" }) StartScenes.Named(name, Vector3.zero, elevator.transform);
            StartScenes.Named("ChainHotSpot", new Vector3(3, -4, 0), elevator.transform).AddComponent<InventoryUseTarget>();
            GameObject mamali = StartScenes.Named("Mamali", new Vector3(12, -4, 0), elevator.transform);
            // One array serves both AnimationDef and the slot, so both list the same clip names,
            // which the reply-tree test later reads back as ClimbSuccessful.
            string[] clips = { "Idle1", "ClimbSuccessful", "ClimbFailure" };
            mamali.AddComponent<AnimationDef>().animationNames = clips;
            PlayerAnimationSlot slot = StartScenes.Named("Set", Vector3.zero, mamali.transform).AddComponent<PlayerAnimationSlot>();
            slot.name = "Set";
            slot.AnimationDefObject = mamali;
            slot.Clips = clips;
            mamali.AddComponent<AnimationController>();
            GameObject target = StartScenes.Named("MamaliUseTarget", new Vector3(12, -2, 0), elevator.transform);
            target.AddComponent<Interactive>();
            // The target answers a grab through Interactive and an item use with FixedChain
            // through InventoryUseTarget; the tests start dialogs both ways.
            target.AddComponent<InventoryUseTarget>().ItemToUse = "FixedChain";
        });
    }

    /// <summary>Goes to the elevator (down, so Mamali can be asked to climb) and waits out the level start.</summary>
    protected static void StartElevator()
    {
        GameSaveSystem.Instance.SetBool("FromMainHall", false);
        SceneLoader.LoadLevel("SceneElevator");
        while (Application.loadedLevelName != "SceneElevator") StartScenes.Frame();
        Wait(2.2f);
        // The recorder is added only after the start-up wait, so Calls holds only the messages
        // sent after the level has started.
        GameController.Instance.gameObject.AddComponent<DialogRecorder>();
    }

    internal static GUIOutlinedText Subtitle { get { return GameObject.Find("DialogText").GetComponent<GUIOutlinedText>(); } }

    internal static GUIOutlinedText Monologue { get { return GameObject.Find("MonolougeText").GetComponent<GUIOutlinedText>(); } }

    /// <summary>
    /// Fails the test when the tap hits nothing, with the object's name as the failure message.
    /// </summary>
    protected static void Tap(string Name) { Assert.True(StartScenes.Tap(Name), Name); }
}

/// <summary>Job 16: the level's conversations, their subtitles, sound, skip, reply tree and scene callbacks.</summary>
public class DialogTests : ElevatorTest
{
    [Fact]
    public void SceneAsksMamaliAndTheDialogPlaysLineByLineThenGivesInputBack()
    {
        StartElevator();
        // Grabbing the use target opens dialog 0 with Mamali's first line.
        Identity.GetObject<Interactive>("MamaliUseTarget").OnGrab();

        Assert.False(InputManager.MovementAllow);
        Assert.Equal("Mamali, dialog 0, line 1.", Subtitle.text);
        // Mamali's lines are tinted (1, 0.8, 0.2); the player's lines are white, as checked after
        // the skip.
        Assert.Equal(new Color(1f, 0.8f, 0.2f, 1f), Subtitle.color);
        // The subtitle's x follows the speaker's viewport x, compared to three decimal places.
        Vector3 mamali = CameraController.Camera.WorldToViewportPoint(Identity.GetObject("Mamali").transform.position);
        Assert.Equal(mamali.x, Subtitle.transform.position.x, 3);
        AudioSource audio = GameObject.Find("DialogAudio").GetComponent<AudioSource>();
        // The voice clip is named by the scene name followed by the dialog number, here
        // SceneElevator + 0.
        Assert.Equal("SceneElevator0", audio.clip.name);
        Assert.True(audio.isPlaying);
        Assert.Equal(new[] { "MamaliDialogStart" }, DialogRecorder.Calls);

        // Skip moves on to the next line at once.
        Tap("SkipButton");
        Assert.Equal("Player, dialog 0, line 2.", Subtitle.text);
        Assert.Equal(Color.white, Subtitle.color);
        // The last line is still running 2.4 s after the skip and is over by 2.6 s; by then input
        // is back and the four messages have arrived in this order.
        Wait(2.4f);
        Assert.False(InputManager.MovementAllow);
        Wait(0.2f);
        Assert.Equal(new[] { "MamaliDialogStart", "MamaliDialogEnd Player", "PlayerDialogStart", "PlayerDialogEnd Player" }, DialogRecorder.Calls);
        Assert.True(InputManager.MovementAllow);
        Assert.False(Subtitle.enabled);
        Assert.False(GameObject.Find("DialogAudio").GetComponent<AudioSource>().enabled);
        Assert.Null(GameObject.Find("SkipButton"));
    }

    [Fact]
    public void ReplyTreeOffersTheQuestionsLeftUntilNoneRemainThenCallsBack()
    {
        // With the chain fixed, using the item on Mamali opens dialog 1, the reply tree.
        GameSaveSystem.Instance.SetBool("ChainFixed", true);
        StartElevator();
        // Dialog sound is off only around the trigger, so the opened dialog sets no clip, as the
        // next line checks.
        SoundSystem.Instance.PlayDialogAllow = false;
        Identity.GetObject<InventoryUseTarget>("MamaliUseTarget").OnTrigger();
        SoundSystem.Instance.PlayDialogAllow = true;
        Assert.Null(GameObject.Find("DialogAudio").GetComponent<AudioSource>().clip);

        Transform labels = GameObject.Find("Labels").transform;
        Assert.True(GameObject.Find("DialogTree").activeSelf);
        // The tree has four label slots; the two questions fill the first two and the others stay
        // empty.
        Assert.Equal(new[] { "Question 1", "Question 2", "", "" }, new[] { Label(labels, 0), Label(labels, 1), Label(labels, 2), Label(labels, 3) });
        Assert.False(Subtitle.enabled);

        // Block2 asks question 2: the player's question, then Mamali's answer after 2.6 s, then
        // after another 2.6 s the tree comes back with question 2 gone and question 1 in the first
        // slot.
        Tap("Block2");
        Assert.Null(GameObject.Find("DialogTree"));
        Assert.Equal("Player, dialog 1, question 2.", Subtitle.text);
        Wait(2.6f);
        Assert.Equal("Mamali, dialog 1, answer 2.", Subtitle.text);
        Wait(2.6f);
        Assert.True(GameObject.Find("DialogTree").activeSelf);
        Assert.Equal(new[] { "Question 1", "" }, new[] { Label(labels, 0), Label(labels, 1) });

        // Block2 is empty now, so tapping it leaves the tree open.
        Tap("Block2");
        Assert.True(GameObject.Find("DialogTree").activeSelf);
        Tap("Block1");
        Assert.Equal("Player, dialog 1, question 1.", Subtitle.text);
        // Two lines of 2.6 s each make 5.2 s; the tree is gone by then, but the save flag is set
        // and Mamali climbs only within the next 0.6 s.
        Wait(5.2f);
        Assert.Null(GameObject.Find("DialogTree"));
        Assert.False(GameSaveSystem.Instance.GetBool("CrawlSpacePassed"));
        Wait(0.6f);
        Assert.True(GameSaveSystem.Instance.GetBool("CrawlSpacePassed"));
        Assert.Equal("ClimbSuccessful", Identity.GetObject<AnimationController>("Mamali").CurrentClip);
        Assert.Equal("MamaliDialogEnd Player", DialogRecorder.Calls[DialogRecorder.Calls.Count - 1]);
    }

    [Fact]
    public void ASecondInitializeKeepsTheDialogsPlaying()
    {
        StartElevator();
        // A second Initialize on the running manager must not stop grabs from starting dialogs,
        // nor send the start message twice.
        DialogManager.Instance.Initialize();
        Identity.GetObject<Interactive>("MamaliUseTarget").OnGrab();
        Assert.Equal(new[] { "MamaliDialogStart" }, DialogRecorder.Calls);
    }

    [Fact]
    public void AnimatedFadeGoesDownAfterEachRise()
    {
        StartElevator();
        // Built inactive so that FadeTween starts only on activation, after animatedFade has been
        // set.
        GameObject light = new GameObject("Light");
        light.SetActive(false);
        light.AddComponent<MeshRenderer>();
        light.AddComponent<FadeTween>().animatedFade = true;
        light.SetActive(true);
        Wait(0.38f);
        // 0.38 s after activation, the alpha must lie between 0.5 and 0.6.
        Assert.InRange(light.renderer.material.color.a, 0.5f, 0.6f);
    }

    /// <summary>
    /// Reads the GUIText of the label at that child index.
    /// </summary>
    static string Label(Transform Labels, int Index) { return Labels.GetChild(Index).GetComponent<GUIText>().text; }
}

/// <summary>Job 17: the player's one-liners by code, from the scene and from an item's tap and grab, and the lock.</summary>
public class MonologueTests : ElevatorTest
{
    /// <summary>
    /// Places the capsule at the camera's x and y on z = 0, with a BoxCollider so a tap can hit it;
    /// Surakh is its tap line and the grab keys are used in order.
    /// </summary>
    static MonolougeItem Item()
    {
        Vector3 at = Camera.main.transform.position;
        GameObject item = StartScenes.Named("Capsule", new Vector3(at.x, at.y, 0));
        item.AddComponent<BoxCollider>();
        MonolougeItem monologue = item.AddComponent<MonolougeItem>();
        monologue.TapKey = "Surakh";
        monologue.InteractKeys = new[] { "UseSurakh", "Act1Surakh" };
        return monologue;
    }

    [Fact]
    public void SceneAndItemsSayTheirLinesAboveThePlayer()
    {
        StartElevator();
        MonolougeItem item = Item();
        // This scene message makes the player say "Done.".
        GameController.Instance.Scene.SendMessage("Eye2BinCombinPopUpComplete");
        Assert.Equal("Done.", Monologue.text);
        Assert.True(Monologue.enabled);
        Assert.Equal(Color.white, Monologue.color);
        Vector3 player = CameraController.Camera.WorldToViewportPoint(GameController.Player.transform.position);
        Assert.Equal(player.x, Monologue.transform.position.x, 3);
        // The line is gone within 2.1 s.
        Wait(2.1f);
        Assert.False(Monologue.enabled);

        Tap("Capsule");
        Assert.Equal("A hole.", Monologue.text);
        Wait(2.1f);
        // Each grab says the line of the next grab key: UseSurakh first, then Act1Surakh.
        item.OnGrab();
        Assert.Equal("Use the hole.", Monologue.text);
        Wait(2.1f);
        item.OnGrab();
        Assert.Equal("A hole in it.", Monologue.text);
    }

    [Fact]
    public void NothingIsSaidWhileADialogLocksTheLinesAndCallbacksStillRun()
    {
        StartElevator();
        Item();
        int done = 0;
        // A line with a callback is still showing when the dialog starts; by then its callback has
        // run once and the line is hidden.
        MonolougeSystem.Instance.Show("Act1Switch", false, () => done++);
        Wait(1f);
        Identity.GetObject<Interactive>("MamaliUseTarget").OnGrab();
        Assert.Equal(1, done);
        Assert.False(Monologue.enabled);

        // While the dialog holds the lock, a tap says nothing, and Show runs its callback at once
        // without showing the line.
        Tap("Capsule");
        MonolougeSystem.Instance.Show("Done", false, () => done++);
        Assert.Equal(2, done);
        Assert.False(Monologue.enabled);

        // Skipping Mamali's line and then waiting 2.6 s ends the dialog, and after that the
        // capsule speaks again.
        Tap("SkipButton");
        Wait(2.6f);
        Tap("Capsule");
        Assert.Equal("A hole.", Monologue.text);
        Assert.True(Monologue.enabled);
    }
}

/// <summary>Job 18: the hint icon fills, the device shows the current hint, removals advance it and are saved.</summary>
public class HintTests : ElevatorTest
{
    /// <summary>
    /// The bar's y scale is the icon's fill, from 0 to 1.
    /// </summary>
    static Transform IconBar { get { return GameObject.Find("IconBar").transform; } }

    static GUIText HintText { get { return GameObject.Find("HintText").GetComponent<GUIText>(); } }

    [Fact]
    public void FullIconBringsTheDeviceItsButtonShowsTheHintAndATapClosesIt()
    {
        GameSaveSystem.Instance.SetFloat("LastPercent", 0.95f);
        StartElevator();
        // Saved at 0.95, the fill has grown to between 0.96 and 0.99 during the 2.2 s start; a tap
        // before the icon is full brings no device.
        Assert.InRange(IconBar.localScale.y, 0.96f, 0.99f);
        Tap("IconGlass");
        Assert.Null(GameObject.Find("Device"));
        // Seven more seconds fill the icon to exactly 1.
        Wait(7f);
        Assert.Equal(1f, IconBar.localScale.y);

        Tap("IconGlass");
        Assert.NotNull(GameObject.Find("Device"));
        Assert.False(InputManager.MovementAllow);
        Assert.Equal("Hint 2.", HintText.text);
        // The hint text opens fully transparent.
        Assert.Equal(0f, HintText.color.a);
        Wait(0.6f);
        Assert.Equal(Camera.main.transform.position.x, GameObject.Find("Device").transform.position.x, 3);

        // The red button shows the hint in green and empties the bar.
        Tap("RedButton");
        Wait(0.6f);
        Assert.Equal(Color.green, HintText.color);
        Assert.Equal(0f, IconBar.localScale.y);

        Tap("Device");
        Wait(0.6f);
        Assert.Null(GameObject.Find("Device"));
        Assert.True(InputManager.MovementAllow);
        // Closing the device saves the emptied fill.
        Assert.InRange(GameSaveSystem.Instance.GetFloat("LastPercent"), 0f, 0.01f);
    }

    [Fact]
    public void RemovalsSkipTheirCodesAndTheOrderAndAFullIconSurviveAReload()
    {
        GameSaveSystem.Instance.SetFloat("LastPercent", 1f);
        StartElevator();
        GameController.Instance.Scene.SendMessage("Eye2BinCombinPopUpComplete");
        Assert.Equal("2", HintSystem.Instance.CurrentCode);
        // Removing 7, which is not current, and then the current 2 moves on to 6, so 7 is passed
        // over.
        HintSystem.Instance.RemoveHint("7");
        HintSystem.Instance.RemoveHint("2");
        Assert.Equal("6", HintSystem.Instance.CurrentCode);

        // The save is loaded again while the level reloads, so the removals and the order must
        // come back from the save.
        SceneLoader.LoadLevel("SceneElevator");
        GameSaveSystem.Instance.Load();
        while (Application.loadedLevelName != "SceneElevator") StartScenes.Frame();
        Wait(2.2f);
        Assert.Equal("6", HintSystem.Instance.CurrentCode);
        foreach (string code in "6 10 11 13 14 16 17 19 20 21 22 27 32 36 47 50 52 53 55 56".Split(' ')) HintSystem.Instance.RemoveHint(code);
        Assert.Equal("61", HintSystem.Instance.CurrentCode);
        Tap("IconGlass");
        Assert.Equal("Hint 61.", HintText.text);
    }

    [Fact]
    public void AReloadWithEveryHintRemovedStillBuildsTheIconEmpty()
    {
        GameSaveSystem.Instance.SetFloat("LastPercent", 1f);
        StartElevator();
        // After these 27 removals no current code is left.
        foreach (string code in "2 6 7 10 11 13 14 16 17 19 20 21 22 27 32 36 47 50 52 53 55 56 59 61 62 63 67".Split(' ')) HintSystem.Instance.RemoveHint(code);
        Assert.Null(HintSystem.Instance.CurrentCode);

        SceneLoader.LoadLevel("SceneElevator");
        while (Application.loadedLevelName != "SceneElevator") StartScenes.Frame();
        Wait(2.2f);
        Assert.NotNull(GameObject.Find("IconGlass"));
        // Even with LastPercent saved as 1, the rebuilt icon is empty when no hint is left, and
        // removing an already removed code leaves no current code.
        Assert.Equal(0f, IconBar.localScale.y);
        HintSystem.Instance.RemoveHint("59");
        Assert.Null(HintSystem.Instance.CurrentCode);
    }

    [Fact]
    public void ALongHintBreaksIntoLinesThatFitTheDeviceFrame()
    {
        GameSaveSystem.Instance.SetFloat("LastPercent", 1f);
        // StartHintCode 67 makes hint 67, a long one, the current hint.
        GameSaveSystem.Instance.SetInt("StartHintCode", 67);
        StartElevator();
        Tap("IconGlass");
        Wait(0.6f);
        // The screen width of the 8.28-unit device frame: the screen x of (8.28, 0, 0) minus the
        // screen x of the origin.
        float frame = CameraController.Camera.WorldToScreenPoint(new Vector3(8.28f, 0, 0)).x - CameraController.Camera.WorldToScreenPoint(Vector3.zero).x;
        string[] lines = HintText.text.Split('\n');
        Assert.True(lines.Length > 3);
        // Each trimmed line, measured at the text's font size, must fit the frame and be at least
        // 1 pixel wide, so no line is empty; with this measure, a fontSize of 20 and a 400-pixel
        // frame, a line can hold up to 40 characters, since 40 * 20 * 0.5 = 400.
        foreach (string line in lines) Assert.InRange(new GUIStyle { fontSize = HintText.fontSize }.CalcSize(new GUIContent(line.Trim())).x, 1, frame);
    }
}
