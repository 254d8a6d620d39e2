/*
 * Each call stores its callback and starts a linear iTween move along the path over `time`
 * seconds. iTween's oncomplete message calls PathComplete, which runs that callback once.
 */
using System;
using UnityEngine;

// Moves the object along the iTweenPath named activePath, forwards or back, then calls back.
internal class MoveToPathItween : MonoBehaviour
{
	public string activePath;
	public float time = 2f;

	private Action _onComplete;

	public void MoveToPath(Action OnComplete)
	{
		Move(iTweenPath.GetPath(activePath), OnComplete);
	}

	public void MoveReversed(Action OnComplete)
	{
		// Reversing a cloned copy leaves the array returned by iTweenPath unchanged.
		Vector3[] path = (Vector3[])iTweenPath.GetPath(activePath).Clone();
		Array.Reverse(path);
		Move(path, OnComplete);
	}

	private void Move(Vector3[] Path, Action OnComplete)
	{
		// A new move replaces a stored callback that has not run yet; the replaced callback is
		// never called.
		_onComplete = OnComplete;
		iTween.MoveTo(gameObject, iTween.Hash("path", Path, "time", time, "easetype", iTween.EaseType.linear, "oncomplete", "PathComplete"));
	}

	private void PathComplete()
	{
		// The field is cleared before the call, so a callback that starts another move keeps that
		// move's new callback.
		Action callback = _onComplete;
		_onComplete = null;
		if (callback != null)
			callback();
	}
}
