/*
 * Drives the start-up flow scene by scene through UnityHost: boot to splash, splash to main menu,
 * the menu buttons, level loads through the Loading scene, the pause menu, credits and one locked
 * interaction. The save and sound tests also use LoadCrawlSpace and RegisterCrawlSpace.
 * Registering only tells the host how to build the level scene; loading then goes through
 * SceneLoader and waits 2.5 seconds for the level to become active. Most checks wait a set time,
 * then read the loaded level name, a sprite name or a flag.
 */
using UnityEngine;
using Xunit;

/// <summary>Jobs 1-6: boot, splash, main menu, loading, pause and credits, through the host's start scenes.</summary>
public class StartTests : GameTest
{
    /// <summary>Loads the level as the game does, on the level rig plus the one object its scene script looks up.</summary>
    internal static void LoadCrawlSpace(System.Action Extra = null)
    {
        RegisterCrawlSpace(Extra);
        SceneLoader.LoadLevel("SceneCrawlSpace");
        Wait(2.5f);
    }

    /// <summary>
    /// Registers a builder that runs when the host loads the level: the level rig first, then a
    /// Darkness object, then Extra. Because Extra runs last, it can use rig objects such as
    /// waypoint 5.
    /// </summary>
    internal static void RegisterCrawlSpace(System.Action Extra = null)
    {
        UnityHost.RegisterScene("SceneCrawlSpace", () =>
        {
            LevelScene.Build("SceneCrawlSpace");
            StartScenes.Named("Darkness", Vector3.zero);
            if (Extra != null) Extra();
        });
    }

    /// <summary>
    /// Reads the name of the sprite a named object shows; the logo and toggle-button checks compare
    /// these names.
    /// </summary>
    private static string Sprite(string Name)
    {
        return Identity.GetObject<SpriteRenderer>(Name).sprite.name;
    }

    [Fact]
    public void BootLoadsTheSplash()
    {
        UnityHost.LoadScene("Boot");
        Wait(0.05f);
        Assert.Equal("Splash", Application.loadedLevelName);
    }

    [Fact]
    public void SplashStepsItsLogosThenFadesInTheLegendWithItsNarrationThenLoadsTheMainMenu()
    {
        // Timeline from the load: Logo0 at once, Logo1 at 2.05 seconds, the logo hidden and
        // CanShow set by 6.05, the legend fully shown with narration by 9.1, and the main menu
        // arriving between 74.6 and 75.2 seconds.
        UnityHost.LoadScene("Splash");
        Assert.Equal("Logo0", Sprite("LogoManager"));
        Wait(2.05f);
        Assert.Equal("Logo1", Sprite("LogoManager"));
        SplashScreen splash = Object.FindObjectOfType<SplashScreen>();
        Wait(4f);
        Assert.False(Identity.GetObject<SpriteRenderer>("LogoManager").enabled);
        Assert.True(splash.CanShow);

        GUIText legend = Identity.GetObject<GUIText>("FirstTimeText");
        string[] lines = legend.text.Split('\n');
        Assert.True(lines.Length > 5);
        // Visual order: the legend's first word "بختک" ends the first line.
        Assert.EndsWith("کتخب", lines[0].TrimEnd('\r'));
        Assert.Equal(0f, legend.color.a);
        AudioSource narration = splash.GetComponent<AudioSource>();
        Assert.Equal("ravi", narration.clip.name);
        Wait(3.05f);
        Assert.Equal(1f, legend.color.a);
        Assert.True(narration.isPlaying);

        Wait(65.5f);
        Assert.Equal("Splash", Application.loadedLevelName);
        Wait(0.6f);
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void SplashSkipButtonGoesToTheMainMenuAtOnce()
    {
        UnityHost.LoadScene("Splash");
        Wait(6.1f);
        // The tap comes at 6.1 seconds, after the logos, and Tap is expected to report that it
        // found the skip button.
        Assert.True(StartScenes.Tap("SkipButton"));
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void NewGameResetsTheSceneStateAndLoadsTheFirstLevelThroughLoading()
    {
        // The flag is set before the menu loads, so the test can see New Game clear it; the game
        // save string is already empty while Loading is showing.
        GameSaveSystem.Instance.SetBool("ToghiGone", true);
        UnityHost.LoadScene("MainMenu");
        Wait(0.1f);
        StartScenes.Tap("NewGameButton");

        Assert.Equal("Loading", Application.loadedLevelName);
        Assert.False(GameSaveSystem.Instance.HasKey("ToghiGone"));
        Assert.Equal("", PlayerPrefs.GetString("SaveSystemGameDataPart1"));
        Wait(0.2f);
        Assert.Equal(Constants.First_Level, Application.loadedLevelName);
    }

    [Fact]
    public void ContinueIsShownOnlyWithASavedLevelAndLoadsIt()
    {
        UnityHost.LoadScene("MainMenu");
        Wait(0.1f);
        // GetObject is passed true here and in the pause menu check, both places where the object
        // is expected to be inactive.
        Assert.False(Identity.GetObject("ContinueButton", true).activeSelf);

        RegisterCrawlSpace();
        // Saving a level name in the settings save is what makes Continue show after the menu
        // reloads and load that level.
        SettingsSaveSystem.Instance.SaveState("SceneCrawlSpace");
        SceneLoader.LoadMainMenu();
        Wait(0.1f);
        StartScenes.Tap("ContinueButton");
        Assert.Equal("Loading", Application.loadedLevelName);
        Wait(0.2f);
        Assert.Equal("SceneCrawlSpace", Application.loadedLevelName);
    }

    [Fact]
    public void CreditsButtonLoadsTheCreditsThroughLoadingAndQuitQuits()
    {
        UnityHost.LoadScene("MainMenu");
        Wait(0.1f);
        StartScenes.Tap("CreditsButton");
        Assert.Equal("Loading", Application.loadedLevelName);
        Wait(0.2f);
        Assert.Equal("Credits", Application.loadedLevelName);

        SceneLoader.LoadMainMenu();
        Wait(0.1f);
        StartScenes.Tap("QuitButton");
        Assert.True(UnityHost.QuitRequested);
    }

    [Fact]
    public void SoundTogglesFlipTheirSpriteAndFlagWhichTheMenuShowsWhenItOpensAgain()
    {
        UnityHost.LoadScene("MainMenu");
        Wait(0.1f);
        AudioSource music = SoundSystem.Instance.GetComponent<AudioSource>();
        Assert.Equal("MainMenu", music.clip.name);
        Assert.True(music.isPlaying);

        // DialogButton flips PlaySound and SoundButton flips PlayDialog, as the flags read after
        // each tap show; each tap also swaps the button's sprite between its 0 and 1 names.
        StartScenes.Tap("DialogButton");
        Assert.Equal("DialogButton1", Sprite("DialogButton"));
        Assert.False(SettingsSaveSystem.Instance.GetBool("PlaySound"));
        Assert.False(music.isPlaying);
        StartScenes.Tap("SoundButton");
        Assert.Equal("SoundButton1", Sprite("SoundButton"));
        Assert.False(SettingsSaveSystem.Instance.GetBool("PlayDialog"));
        StartScenes.Tap("SoundButton");
        Assert.Equal("SoundButton0", Sprite("SoundButton"));
        Assert.True(SettingsSaveSystem.Instance.GetBool("PlayDialog"));

        // The reloaded menu builds its buttons and SoundSystem from the saved flags, so the
        // sprites match the last taps.
        SceneLoader.LoadMainMenu();
        Wait(0.1f);
        Assert.Equal("DialogButton1", Sprite("DialogButton"));
        Assert.Equal("SoundButton0", Sprite("SoundButton"));
        Assert.False(SoundSystem.Instance.PlaySoundAllow);
    }

    [Fact]
    public void LoadLevelSavesTheStateResetsTheGameWideStateAndActivatesTheLevelAtNinetyPercent()
    {
        UnityHost.LoadScene("MainMenu");
        Wait(0.1f);
        GameSaveSystem.Instance.SetBool("ToghiGone", true);
        InputManager.SetAllow(InputManager.InputLayer.Movement, false);
        bool heard = false;
        Messenger.AddListener("GamePaused", () => heard = true);

        RegisterCrawlSpace();
        SceneLoader.LoadLevel("SceneCrawlSpace");
        // Right after LoadLevel, with no wait, the game flag is saved, movement input is allowed
        // again, the menu objects are gone and GamePaused listeners no longer fire. The level
        // replaces Loading between 0.10 and 0.15 seconds.
        Assert.Equal("ToghiGone%True", PlayerPrefs.GetString("SaveSystemGameDataPart1"));
        Assert.True(InputManager.MovementAllow);
        Assert.Null(Identity.GetObject("NewGameButton"));
        Messenger.Broadcast("GamePaused", false);
        Assert.False(heard);
        Wait(0.05f);
        Assert.Equal("Loading", Application.loadedLevelName);
        Wait(0.05f);
        Assert.Equal("Loading", Application.loadedLevelName);
        Wait(0.05f);
        Assert.Equal("SceneCrawlSpace", Application.loadedLevelName);
    }

    [Fact]
    public void RestartReloadsTheLevelFromTheLastSaveAndTheMenusLoadStraight()
    {
        LoadCrawlSpace();
        // RestartScene drops this change made after the last save, so the read with default true
        // is expected to return true.
        GameSaveSystem.Instance.SetBool("FromElevator", false);
        SceneLoader.RestartScene();
        Assert.True(GameSaveSystem.Instance.GetBool("FromElevator", true));
        Wait(0.2f);
        Assert.Equal("SceneCrawlSpace", Application.loadedLevelName);

        // Credits and the main menu load without the Loading scene, within 0.05 seconds.
        SceneLoader.LoadCredits();
        Wait(0.05f);
        Assert.Equal("Credits", Application.loadedLevelName);
        SceneLoader.LoadMainMenu();
        Wait(0.05f);
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void EscapeOrResumeTogglesThePauseMenuWhichStopsTimeAndSound()
    {
        LoadCrawlSpace();
        string heard = "";
        Messenger.AddListener("GamePaused", () => heard += "Paused ");
        Messenger.AddListener("GamePlayed", () => heard += "Played ");
        AudioSource music = SoundSystem.Instance.GetComponent<AudioSource>();
        Assert.True(music.isPlaying);

        // Escape opens the pause menu, sets timeScale to 0 and stops the music; Resume undoes all
        // of these, and two more Escapes add a second pair of broadcasts.
        StartScenes.Key(KeyCode.Escape);
        Assert.True(PauseMenu.IsActive);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(music.isPlaying);
        Assert.True(Identity.GetObject("PauseMenuLayers").activeSelf);
        StartScenes.Tap("ResumeButton");
        Assert.False(PauseMenu.IsActive);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(music.isPlaying);
        Assert.False(Identity.GetObject("PauseMenuLayers", true).activeSelf);
        StartScenes.Key(KeyCode.Escape);
        StartScenes.Key(KeyCode.Escape);
        Assert.Equal("Paused Played Paused Played ", heard);
    }

    [Fact]
    public void PauseMenuRestartMainMenuAndQuitDoWhatTheySay()
    {
        LoadCrawlSpace();
        StartScenes.Key(KeyCode.Escape);
        StartScenes.Tap("RestartButton");
        // Restart from the pause menu sets timeScale back to 1 before going through Loading.
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("Loading", Application.loadedLevelName);
        Wait(2.5f);
        Assert.Equal("SceneCrawlSpace", Application.loadedLevelName);

        StartScenes.Key(KeyCode.Escape);
        // The main menu button loads the menu at once and closes the pause menu.
        StartScenes.Tap("MainMenuButton");
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.False(PauseMenu.IsActive);
        Wait(0.1f);

        LoadCrawlSpace();
        StartScenes.Key(KeyCode.Escape);
        StartScenes.Tap("QuitButton");
        Assert.True(UnityHost.QuitRequested);
    }

    [Fact]
    public void CreditsShowTheLogoThenScrollTheTextUpBackToTheMainMenu()
    {
        UnityHost.LoadScene("Credits");
        // The logo is still shown at 4.9 seconds, and Credit is enabled by 5.1; the skip test taps
        // at 5.3.
        Wait(4.9f);
        Assert.True(Identity.GetObject<SpriteRenderer>("CreditLogo").enabled);
        Credit credit = Identity.GetObject<Credit>("CreditManager");
        Assert.False(credit.enabled);
        Wait(0.2f);
        Assert.False(Identity.GetObject<SpriteRenderer>("CreditLogo").enabled);
        Assert.True(credit.enabled);

        Wait(0.1f);
        // Visual order: the first line "مدیر استودیو" reads from its last letter.
        Assert.StartsWith("ویدوتسا ریدم", credit.guiText.text);
        float y = credit.transform.position.y;
        Wait(1f);
        Assert.True(credit.transform.position.y > y);
        // Runs at most 1800 frames and stops as soon as the level changes, so a scroll that never
        // ends fails on the MainMenu assertion instead of looping forever.
        for (int i = 0; i < 60 * 30 && Application.loadedLevelName == "Credits"; i++)
        {
            StartScenes.Frame();
        }
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void CreditsSkipButtonGoesToTheMainMenuAtOnce()
    {
        UnityHost.LoadScene("Credits");
        Wait(5.3f);
        Assert.True(StartScenes.Tap("SkipButton"));
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void LockedInteractionKeepsThePlayerOnHisWaypointUntilItEnds()
    {
        LoadCrawlSpace(() =>
        {
            // This runs inside the level build after the rig, so GameObject.Find can reach the
            // waypoint named 5.
            GameObject door = StartScenes.Named("Door", new Vector3(20, 2, 0));
            door.AddComponent<BoxCollider>();
            door.AddComponent<Interactive>();
            InteractiveObject interaction = door.AddComponent<InteractiveObject>();
            interaction.LockPosition = interaction.UseTouch = true;
            interaction.TargetWaypoint = GameObject.Find("5").transform;
        });
        PlayerMovement movement = GameController.Player.Movement;
        Assert.Equal("5", movement.CurrentWaypointName);
        // While the interaction is locked, two taps and a D press leave the player on waypoint 5;
        // only after FinishInteraction does D move him on to 6.
        StartScenes.Tap("Door");
        StartScenes.Tap("Door");
        StartScenes.Key(KeyCode.D);
        Wait(2f);
        Assert.Equal("5", movement.CurrentWaypointName);

        Identity.GetObject<InteractiveObject>("Door").FinishInteraction();
        StartScenes.Key(KeyCode.D);
        Wait(2f);
        Assert.Equal("6", movement.CurrentWaypointName);
    }
}
