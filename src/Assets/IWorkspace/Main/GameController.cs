/*
 * Caches the Player statically after the first lookup by name and retries the lookup while it is
 * null. On Awake it adds the component named after the loaded level as the Scene script, then
 * initializes the sound and comic systems.
 */
using UnityEngine;
class GameController : MonoBehaviourInstance<GameController>
{
    private static PlayerController player = null;
    public static PlayerController Player
    {
        get
        {
            if (player == null)
            {
                player = Identity.GetObject<PlayerController>("Player", false);
            }
            return player;
        }
    }

    private SceneScript scene;
    public SceneScript Scene
    {
        get
        {
            return scene;
        }
    }

    void Awake()
    {
        scene = (SceneScript) gameObject.AddComponent(Application.loadedLevelName);
        SoundSystem.Instance.Initialize();
        ComicPlayer.Instance.Initialize();
    }
}
