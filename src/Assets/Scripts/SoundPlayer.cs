/*
 * Plays an assigned clip through an AudioSource it adds in Start, then registers with SoundSystem.
 * It either loops natively or, when a delay is set, replays every delay seconds. Nothing is
 * created or registered while sound is disabled.
 */
using UnityEngine;

internal class SoundPlayer : SoundPlayerBase
{
    public bool loop = true;
    
    [Range(0, 10000)]
    public float range = 100;
    
    [Range(0, 10000)]
    public float delay;
    
    public AudioClip clip;
    private AudioSource source;

    public string Clip
    {
        get
        {
            // Throws if no clip is assigned.
            return clip.name;
        }
        set
        {
            clip = ResourcesManager.LoadAudio("SFX/" + value);
            // With sound disabled, Start returned before creating the source, so the setter stops
            // before touching it.
            if (!MonoBehaviourSingleton<SoundSystem>.Instance.PlaySoundAllow) return;

            source.clip = clip;
            if (delay != 0 && loop)
            {
                // The pending replay is cancelled so that only one PlayDelayed chain runs.
                CancelInvoke("PlayDelayed");
                PlayDelayed();
            }
            else
            {
                source.Play();
            }
        }
    }

    private void Start()
    {
        if (!MonoBehaviourSingleton<SoundSystem>.Instance.PlaySoundAllow)
        {
            return;
        }

        //Because we want to avaid including the AudioSource in hierachy and it's better to do it like this in prefabs
        source = gameObject.AddComponent<AudioSource>();
        source.clip = clip;
        // Native looping is used only without a delay. With a delay, PlayDelayed provides the
        // repetition instead.
        source.loop = loop && delay == 0;
        source.playOnAwake = false;
        source.minDistance = range;

        if (delay != 0 && loop)
        {
            PlayDelayed();
        }
        else
        {
            source.Play();
        }

        //Insert it in the central system to be controled later if it's neccessary
        MonoBehaviourSingleton<SoundSystem>.Instance.AddPlayer(this);
    }

    /// <summary>
    /// Restarts the clip and schedules itself again. With delay 5, playback restarts at 0, 5, 10
    /// and so on, cutting off any clip longer than 5 s.
    /// </summary>
    private void PlayDelayed()
    {
        source.Play();
        Invoke("PlayDelayed", delay);
    }

    public override void Play()
    {
        source.Play();
    }

    public override void Pause()
    {
        source.Pause();
    }

    public override void Destroy()
    {
        MonoBehaviourSingleton<SoundSystem>.Instance.RemovePlayer(this);

        Destroy(source);
        Destroy(this);
    }
}
