/*
 * Empty virtual hooks for scene scripts to override, plus a shared CommonToDo startup: it creates
 * the console, loads settings and then the game save, and sets up iTween.
 */
using UnityEngine;

internal class SceneScript : MonoBehaviourBase
{
    public virtual void SetSceneState()
    {
    }
    public virtual void Initialize()
    {
    }
    public virtual void LevelStarted()
    {
    }

    public static void CommonToDo()
    {
        //Init console first
        var console = MonoBehaviourSingleton<Console>.Instance;

        SettingsSaveSystem.Instance.Load();
        GameSaveSystem.Instance.Load();

        //Init the dumy iTween
        iTween.Init(new GameObject("Dummy iTween"));
    }
}
