/*
 * Plays one clip through an AudioSource it adds at runtime, and removes itself when the clip ends.
 * A looping clip ends once its loop time has passed; a one-shot clip ends when playback stops.
 * Removal unregisters it from SoundSystem and destroys both the source and this component.
 */
using UnityEngine;

internal class SFXPlayer : SoundPlayerBase
{
    public const string PlaySoundFx_Key = "PlaySoundFx";

    private AudioSource source;
    private float loopTime;
    private float startTime;
    private bool alreadyStarted;
	
	// Update is called once per frame
	void Update () {
        var destroy = false;

        // A looping source never stops on its own, so it is timed out by elapsed time instead of
        // isPlaying.
        if (source.loop)
        {
            if (Time.time - startTime >= loopTime)
            {
                destroy = true;
            }
        }
        else if (alreadyStarted)
        {
            if (!source.isPlaying)
            {
                destroy = true;
            }
        }

        if (destroy)
        {
            Destroy();
        }
	}

    public void Initialize(AudioClip Clip, float LoopTime)
    {
        source = gameObject.AddComponent<AudioSource>();
        source.clip = Clip;
        // A LoopTime of 0 plays the clip once. Any other value loops it: with LoopTime 3, the
        // player is removed on the first frame at least 3 seconds after Initialize.
        source.loop = LoopTime != 0;

        loopTime = LoopTime;
        startTime = Time.time;

        source.Play();
        // This flag keeps the one-shot check in Update from running before the clip has started.
        alreadyStarted = true;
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

        // Cause it was added to old players
        Destroy(source);
        Destroy(this);
    }
}
