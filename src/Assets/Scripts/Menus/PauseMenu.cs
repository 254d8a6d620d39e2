/*
 * Runs the in-game pause menu. Escape or the Resume button toggles it: time freezes, the menu
 * layers and background appear, sound pauses and a pause or play event is broadcast. Restart and
 * Main Menu unpause first and then hand off to SceneLoader. Quit exits the application. Create
 * instantiates the prefab under the camera so the menu stays in view.
 */
using UnityEngine;

class PauseMenu : MonoBehaviourBase
{
    /// <summary>
    /// Static, so other code can read IsActive without a reference. Each toggle overwrites it.
    /// </summary>
    private static bool isActive = false;
    public static bool IsActive { get { return isActive; } }

    Texture2D grayTex;
    Rect screenRect;
    GameObject layersObj;
    GameObject background;
    GameObject resumeButton;
    GameObject restartButton;
    GameObject mainMenuButton;
    GameObject quitButton;
    Tweener tweener;
    Vector2 defaultLayersPos;

    void Start()
    {
        tweener = Tweener.Create(base.gameObject);
        grayTex = new Texture2D(1, 1);
        screenRect = new Rect(0, 0, Screen.width, Screen.height);
        layersObj = Identity.GetObject("PauseMenuLayers");
        layersObj.SetActive(false);
        // The layers' starting local position is kept in defaultLayersPos.
        defaultLayersPos = layersObj.transform.localPosition;
        background = Identity.GetObject("PauseMenuBackground");
        // Scaled by the camera controller's Width so the background covers the view.
        background.transform.localScale = Vector3.one * MonoBehaviourInstance<CameraController>.Instance.Width;
        background.SetActive(false);
        resumeButton = Identity.GetObject("ResumeButton");
        restartButton = Identity.GetObject("RestartButton");
        mainMenuButton = Identity.GetObject("MainMenuButton");
        quitButton = Identity.GetObject("QuitButton");
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            ToggleMode();
        }

        if (InputManager.IsThereTouchUp && InputRay.Instance.Collided)
        {
            GameObject pressedButton = InputRay.Instance.GameObject;
            if (pressedButton == resumeButton)
            {
                ToggleMode();
            }
            else
                if (pressedButton == restartButton)
                {
                    // Unpausing restores timeScale to 1 and resumes sound before the scene
                    // changes.
                    ToggleMode();
                    SceneLoader.RestartScene();
                }
                else
                    if (pressedButton == mainMenuButton)
                    {
                        ToggleMode();
                        SceneLoader.LoadMainMenu();
                    }
                    else
                        if (pressedButton == quitButton)
                        {
                            Application.Quit();
                        }
        }
    }

    private void ToggleMode()
    {
        // The new state is the opposite of the layers' current visibility, so the layers object
        // decides whether this call pauses or resumes.
        isActive = !layersObj.activeSelf;
        // A timeScale of 0 stops time-scaled movement. Update still runs, so Escape and taps keep
        // working while paused.
        Time.timeScale = isActive ? 0 : 1;
        layersObj.SetActive(isActive);
        background.SetActive(isActive);
        
        if(isActive)
        {
            SoundSystem.Instance.Pause(true, true, true);
            Messenger.Broadcast(Constants.Game_Paused);
        }
        else
        {
            SoundSystem.Instance.Play(true, true, true);
            Messenger.Broadcast(Constants.Game_Played);
        }
    }

    public static void Create()
    {
        Transform t = ResourcesManager.CreateFromPrefab("PauseMenu").transform;
        // Parenting to the camera controller with a zero local position places the menu at the
        // camera's origin.
        t.parent = MonoBehaviourInstance<CameraController>.Instance.transform;
        t.localPosition = Vector3.zero;
    }
}
