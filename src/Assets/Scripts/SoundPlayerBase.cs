/*
 * Shared Play, Pause and Destroy calls through which SoundSystem controls registered players.
 */
using UnityEngine;

internal abstract class SoundPlayerBase : MonoBehaviourBase
{
    public abstract void Play();

    public abstract void Pause();

    public abstract void Destroy();
}
