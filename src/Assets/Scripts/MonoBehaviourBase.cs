using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// This class provides an extra functionality for <see cref="MonoBehaviour"/>
/// </summary>
public class MonoBehaviourBase : MonoBehaviour
{
    // Little trick to speed access to transform
    private Transform _transform;
    /// <summary>
    /// The Transform is cached on first use. This hides Component.transform, so a reference typed
    /// as MonoBehaviour bypasses the cache.
    /// </summary>
    public new Transform transform
    {
        get
        {
            if (this._transform == null)
            {
                this._transform = base.GetComponent<Transform>();
            }
            return this._transform;
        }
    }

    /// <summary>
    /// Calls a function, after waiting given time
    /// </summary>
    /// <param name="Time"></param>
    /// <param name="Action"></param>
    public void DelayedCall(float Time, Action Action)
    {
        // This runs as a coroutine on this component, so deactivating or destroying the GameObject
        // cancels it. WaitForSeconds uses scaled time, so it also waits out a pause.
        this.StartCoroutine(this.DelayedCoroutine(Time, Action));
    }
    private IEnumerator DelayedCoroutine(float Time, Action Action)
    {
        yield return new WaitForSeconds(Time);
        Action.Invoke();
    }
}
