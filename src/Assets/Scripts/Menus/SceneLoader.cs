/*
 * Routes most scene changes through a loading scene. Static calls store the target name, reset
 * shared state and load the loading scene. The SceneLoader instance in that scene then loads the
 * stored scene asynchronously and activates it once loading reaches 90%. The main menu and credits
 * load directly, without the loading scene.
 */
using UnityEngine;

class SceneLoader : MonoBehaviour
{
    /// <summary>
    /// Static, so the name survives the switch into the loading scene.
    /// </summary>
    private static string sceneName = string.Empty;
    private static bool shouldSave;

    private AsyncOperation operation;
    private float timer = -1;

    void Awake() { ResetStaticValues(); }

    void Start()
    {
        StartCoroutine(this.LoadScene());
    }

    System.Collections.IEnumerator LoadScene()
    {
        Debug.Log("dev : added this -> Scene Name is : "+SceneLoader.sceneName);
        if (this.operation == null)
        {
            // Loading starts only once per instance.
            this.operation = Application.LoadLevelAsync(SceneLoader.sceneName);
        }
        // Cleared right after use, so a later load does not reuse the old name.
        SceneLoader.sceneName = string.Empty;
        // Activation is held back here. Update allows it once progress reaches 0.9, the point
        // where Unity pauses an async load until activation is allowed.
        this.operation.allowSceneActivation = false;
        yield return this.operation;
    }

    void Update()
    {
        if (this.operation != null)
        {
            if (this.operation.progress >= 0.9f)
            {
                this.operation.allowSceneActivation = true;
            }
        }
    }

    public static void LoadLevel(string Name)
    {
        SceneLoader.LoadScene(Name, true);
    }

    public static void RestartScene()
    {
        // Restart reloads the saved game state and does not save the current one.
        GameSaveSystem.Instance.Load();
        SceneLoader.LoadScene(Application.loadedLevelName, false);
    }

    public static void LoadLastScene()
    {
        SceneLoader.LoadScene(SettingsSaveSystem.Instance.LevelName, false);
    }

    public static void LoadMainMenu()
    {
        ResetStaticValues();
        Application.LoadLevel(Constants.Scene_Main_Menu);
    }

    public static void LoadCredits()
    {
        ResetStaticValues();
        Application.LoadLevel(Constants.Scene_Credits);
    }

    private static void LoadScene(string Name, bool SaveState)
    {
        if (SaveState)
        {
            GameSaveSystem.Instance.SaveSceneState();
        }
        Debug.Log("dev : added this -> Load Scene : "+Name);
        SceneLoader.sceneName = Name;
        SceneLoader.ResetStaticValues();
        Application.LoadLevel(Constants.Scene_Loading);
    }

    /// <summary>
    /// Re-enables all input, clears Identity's objects, reinitializes ResourcesManager and cleans
    /// up Messenger. It runs before each load and again in Awake in the loading scene.
    /// </summary>
    private static void ResetStaticValues()
    {
        InputManager.SetAllowAll(true);
        Identity.ClearObjects();
        ResourcesManager.Initialize();
        Messenger.Cleanup();
    }
}
