/*
 * Sets up the main menu. It stretches the background over the camera view, pins the logo and the
 * button group to the bottom corners, finds the menu buttons and binds the two toggle buttons to
 * SoundSystem flags. On the first Update it initializes sound and broadcasts Level_Started. After
 * that, each touch release over a collider is matched against the buttons to start a new game,
 * continue, open the credits or quit. The toggle callbacks store the new flag and save the
 * settings.
 */
using UnityEngine;

class MainMenu : MonoBehaviour
{
    GameObject newGameButton;
    GameObject continueButton;
    GameObject creditsButton;
    GameObject quitButton;
    GameObject soundButton;
    GameObject dialogButton;
    MenuButton musicButton;
    MenuButton sfxButton;
    #region Event Listener
    const string Music_Key = "MusicKey";
    const string SFX_Key = "SFXKey";
    #endregion
    /// <summary>
    /// Set after the first Update, so the one-time sound setup and broadcast run after the scene's
    /// Start calls.
    /// </summary>
    bool firstUpdateDone;

    void Start()
    {
        SpriteRenderer backgroundRenderer = Identity.GetObject<SpriteRenderer>("Background");
        #region Set Background & Logo Position Scale
        Vector3 bottomLeftCornerPos = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, -10));
        Vector3 topRightCornerPos = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, -10));
        Vector3 gameViewSize = topRightCornerPos - bottomLeftCornerPos;
        // The divisors treat the background as 30 by 15 units at scale 1. A view of 40 by 20 gives
        // a scale of about 1.33 on both axes.
        float factorX = gameViewSize.x / 30f;
        float factorY = gameViewSize.y / 15f;
        backgroundRenderer.transform.localScale = new Vector3(factorX, factorY, 1);

        //Set Logo Position
        Transform logo = Identity.GetObject<Transform>("Logo");
        // Viewport (1,0) is the bottom right corner. The logo keeps its own z.
        Vector3 rightPos = Camera.main.ViewportToWorldPoint(new Vector3(1, 0, -10));
        logo.position = new Vector3(rightPos.x, rightPos.y, logo.position.z);

        //Set Button Position
        Transform button = Identity.GetObject<Transform>("Button");
        // Viewport (0,0) is the bottom left corner, where the button group is anchored.
        rightPos = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, -10));
        button.position = new Vector3(rightPos.x, rightPos.y, button.position.z);
        #endregion
        #region Ensure Layers On Screen
        Bounds backgroundBounds = backgroundRenderer.bounds;
        // The left edge of an orthographic view is the camera x minus half the view width, which
        // is orthographicSize times aspect.
        float backgroundMinX = Camera.main.transform.position.x - (Camera.main.orthographicSize * Camera.main.aspect);
        if (backgroundBounds.min.x != backgroundMinX)
        {
            // Shifts the background so its left edge meets the view's left edge. y is set to 0.
            backgroundRenderer.transform.position = new Vector3(backgroundMinX + (backgroundBounds.size.x / 2), 0);
        }
        #endregion
        #region Get Buttons
        newGameButton = Identity.GetObject("NewGameButton");
        continueButton = Identity.GetObject("ContinueButton");
        creditsButton = Identity.GetObject("CreditsButton");
        quitButton = Identity.GetObject("QuitButton");
        soundButton = Identity.GetObject("SoundButton");
        dialogButton = Identity.GetObject("DialogButton");
        musicButton = Identity.GetObject<MenuButton>("DialogButton");
        musicButton.Switch = MusicSwitch;
        sfxButton = Identity.GetObject<MenuButton>("SoundButton");
        sfxButton.Switch = SFXSwitch;
        #endregion
        #region Deactivate Continue Button If Nothing To Continue From
        // Continue is shown only when a saved level name exists.
        continueButton.SetActive(!string.IsNullOrEmpty(SettingsSaveSystem.Instance.LevelName));
        #endregion
        // Each flag is copied into its button and then read back from it, so SoundSystem ends with
        // whatever the button reports.
        musicButton.On = SoundSystem.Instance.PlaySoundAllow;
        SoundSystem.Instance.PlaySoundAllow = musicButton.On;
        sfxButton.On = SoundSystem.Instance.PlayDialogAllow;
        SoundSystem.Instance.PlayDialogAllow = sfxButton.On;
    }

    void Update()
    {
        if (!firstUpdateDone)
        {
            SoundSystem.Instance.Initialize();
            Messenger.Broadcast(Constants.Level_Started);
            firstUpdateDone = true;
        }

        // Only touch releases that hit a collider are handled. The chain checks one button per
        // tap.
        if (InputManager.IsThereTouchUp && InputRay.Instance.Collided)
        {
            GameObject selectedGO = InputRay.Instance.GameObject;
            if (selectedGO == newGameButton)
            {
                // A new game clears the saved scene state before the first level loads.
                GameSaveSystem.Instance.ResetSceneState();
                SceneLoader.LoadLevel(Constants.First_Level);
            }
            else
                if (selectedGO == continueButton)
                {
                    SceneLoader.LoadLastScene();
                }
                else
                    if (selectedGO == creditsButton)
                    {
                        SceneLoader.LoadLevel(Constants.Scene_Credits);
                    }
                    else
                        if (selectedGO == quitButton)
                        {
                            Application.Quit();
                        }
        }
    }

    /// <summary>
    /// Both toggles save the settings immediately, so the choice persists.
    /// </summary>
    private void MusicSwitch(bool On)
    {
        SoundSystem.Instance.PlaySoundAllow = On;
        SettingsSaveSystem.Instance.Save();
    }

    private void SFXSwitch(bool On)
    {
        SoundSystem.Instance.PlayDialogAllow = On;
        SettingsSaveSystem.Instance.Save();
    }
}
