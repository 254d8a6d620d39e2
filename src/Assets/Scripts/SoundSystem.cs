/*
 * Central audio service. It keeps a looping music source, a dialog source and a list of registered
 * sound players, so they can all be paused or resumed together. Initialize must run before any SFX
 * call, because it creates the players list. On-off preferences are read from and written to
 * SettingsSaveSystem. Music starts on the Level_Started message, and NextSceneMusic steps through
 * numbered music clips.
 */
using System.Collections.Generic;
using UnityEngine;

internal class SoundSystem : MonoBehaviourSingleton<SoundSystem>
{
    private const string PlaySound_Key = "PlaySound";
    private const string PlayDialog_Key = "PlayDialog";

    private AudioSource music;
    private AudioSource dialog;

    private List<SoundPlayerBase> players;
    
    private int musicIndex;

    /// <summary>
    /// Defaults to true when no setting is stored. Setting it saves the value and immediately
    /// starts or stops the music.
    /// </summary>
    public bool PlaySoundAllow
    {
        get
        {
            return SettingsSaveSystem.Instance.GetBool(PlaySound_Key, true);
        }

        set
        {
            SettingsSaveSystem.Instance.SetBool(PlaySound_Key, value);

            if (music != null)
            {
                if (value)
                {
                    music.Play();
                }
                else
                {
                    music.Stop();
                }
            }
        }
    }

    /// <summary>
    /// Like PlaySoundAllow, but it controls the dialog source.
    /// </summary>
    public bool PlayDialogAllow
    {
        get
        {
            return SettingsSaveSystem.Instance.GetBool(PlayDialog_Key, true);
        }

        set
        {
            SettingsSaveSystem.Instance.SetBool(PlayDialog_Key, value);

            if (dialog != null)
            {
                if (value)
                {
                    dialog.Play();
                }
                else
                {
                    dialog.Stop();
                }
            }
        }
    }

    private bool autoPlayMusic = true;
    public bool AutoPlayMusic
    {
        get
        {
            return autoPlayMusic;
        }

        set
        {
            autoPlayMusic = value;
        }
    }

    /// <summary>
    /// With sound disabled, no music source or Level_Started listener is created, so music stays
    /// null.
    /// </summary>
    public void Initialize()
    {
        if (!PlaySoundAllow)
        {
            dialog = gameObject.AddComponent<AudioSource>();
            dialog.playOnAwake = false;
            players = new List<SoundPlayerBase>();
            return;
        }

        //Check for non-numberic name music
        var musicClip = ResourcesManager.LoadAudio("Musics/" + Application.loadedLevelName);

        // Falls back to the scene name with musicIndex appended. musicIndex is still 0 here, so
        // for a scene "SceneCage" the path is "Musics/SceneCage0".
        if (musicClip == null)
        {
            //If it haven't 1 appended to it's name ex: SceneCage1
            musicClip = ResourcesManager.LoadAudio("Musics/" + Application.loadedLevelName + musicIndex);
        }

        // Due to have music, create an AudioSource for it and play
        if (musicClip != null)
        {
            music = gameObject.AddComponent<AudioSource>();
            music.clip = musicClip;
            music.loop = true;
            music.playOnAwake = false;
        }

        //Create a falt one for our voice messages(dialogs)
        dialog = gameObject.AddComponent<AudioSource>();
        dialog.playOnAwake = false;

        if (autoPlayMusic)
        {
            // PlayMusic unregisters itself, so music starts on the first Level_Started message
            // only.
            Messenger.AddListener(Constants.Level_Started, PlayMusic);
        }

        players = new List<SoundPlayerBase>();
    }

    /// <summary>
    /// Slot in for playing background music. Called by "LevelStart" message and after it unregister itself
    /// </summary>
    public void PlayMusic()
    {
        // Removing the listener before playing makes later Level_Started messages ignored.
        Messenger.RemoveListener(Constants.Level_Started, PlayMusic);

        if (music != null)
        {
            music.Play();
        }
    }

    public void PlayDialog(int Code)
    {
        if (!PlayDialogAllow)
        {
            return;
        }

        // Clips are found by scene and number. Code 7 in a scene "SceneRoof" loads
        // "Dialogs/SceneRoof/7".
        dialog.clip = ResourcesManager.LoadAudio("Dialogs/" + Application.loadedLevelName + "/" + Code);
        dialog.Play();
    }

    public void PlaySFX(string HolderIdentity, string NamedPath, float LoopTime = 0)
    {
        if (!PlaySoundAllow)
        {
            return;
        }

        // Resolves the named holder, then uses the Transform overload.
        var holder = Identity.GetObject<Transform>(HolderIdentity);
        PlaySFX(holder, NamedPath, LoopTime);
    }

    public void PlaySFX(Transform Holder, string NamedPath, float LoopTime = 0)
    {
        if (!PlaySoundAllow)
        {
            return;
        }

        var clip = ResourcesManager.LoadAudio("SFX/" + NamedPath);
        // Each call adds a new SFXPlayer to the holder. It destroys itself and unregisters when
        // its clip ends.
        var player = Holder.gameObject.AddComponent<SFXPlayer>();

        player.Initialize(clip, LoopTime);
        players.Add(player);
    }

    public void AddPlayer(SoundPlayerBase Player)
    {
        players.Add(Player);
    }

    public void RemovePlayer(SoundPlayerBase Player)
    {
        players.Remove(Player);
    }

    /// <summary>
    /// The flags pick which groups are affected. Pause(false, false, true), for instance, pauses
    /// only registered players.
    /// </summary>
    public void Pause(bool Music = true, bool Dialog = true, bool Players = true)
    {
        if (Music && music != null)
        {
            music.Pause();
        }

        if (Dialog && dialog != null)
        {
            dialog.Pause();
        }

        if (Players && players != null)
        {
            for(var i = 0; i < players.Count; i++)
            {
                players[i].Pause();
            }
        }
    }

    public void Play(bool Music = true, bool Dialog = true, bool Players = true)
    {
        if (Music && music != null)
        {
            music.Play();
        }

        if (Dialog && dialog != null)
        {
            dialog.Play();
        }

        if (Players && players != null)
        {
            for (var i = 0; i < players.Count; i++)
            {
                players[i].Play();
            }
        }
    }

    //Change music played before for the next scene with playing it
    public void NextSceneMusic()
    {
        if (!MonoBehaviourSingleton<SoundSystem>.Instance.PlaySoundAllow)
        {
            return;
        }
        // The index is incremented before use, so the first call loads suffix 1, the next suffix
        // 2, and so on. The clip plays only if it was found.
        music.clip = ResourcesManager.LoadAudio("Musics/" + Application.loadedLevelName + (musicIndex += 1));
        if (music.clip)
        {
            music.Play();
        }
    }
}
