/*
 * Collects callbacks for one Spine TrackEntry: some run on its first Complete event, others are
 * keyed by loop count. One TargetCompleteHandler is subscribed to the entry's Complete event the
 * first time either kind is registered. It runs the complete list once, then passes the loop count
 * on to the loop callbacks. It unsubscribes when there are no loop callbacks, or when the count
 * passes the highest registered one. Both registration methods return this so calls can be
 * chained.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Spine;
using AnimationState = Spine.AnimationState;

class AnimationCallbackPromise {
    private List<Action> _completeCallbacks;
    private Dictionary<int, List<Action>> _loopCallbacks;

	private TrackEntry _target;
	/// <summary>
	/// Starts at 0 and holds the largest loopCount registered through TimesLooped.
	/// </summary>
	private int _maxLoopCallback;

	private bool _hasCompleteCallback;
	private bool _hasLoopCallback;

	public AnimationCallbackPromise(TrackEntry target)	{
		_target = target;
	}

	public AnimationCallbackPromise Complete(Action callback) {
		InitCompleteCallbacks ();
		_completeCallbacks.Add(callback);

		return this;
	}

	public AnimationCallbackPromise TimesLooped(int loopCount, Action callback) {
		InitLoopCallbacks ();

		if (!_loopCallbacks.ContainsKey (loopCount)) {
			_loopCallbacks[loopCount] = new List<Action>();
		}

		_loopCallbacks [loopCount].Add (callback);
		_maxLoopCallback = Mathf.Max(_maxLoopCallback, loopCount);

		return this;
	}

	private void InitCompleteCallbacks() {
		if (_hasCompleteCallback)
			return;

		// Subscribes only if InitLoopCallbacks has not already subscribed, so the handler is
		// attached once.
		if (!_hasLoopCallback)
			_target.Complete += TargetCompleteHandler;

		_completeCallbacks = new List<Action> ();
		_hasCompleteCallback = true;
	}

	private void InitLoopCallbacks() {
		if (_hasLoopCallback)
			return;

		// Mirrors InitCompleteCallbacks so that the two kinds of callback share one subscription.
		if (!_hasCompleteCallback)
			_target.Complete += TargetCompleteHandler;

		_loopCallbacks = new Dictionary<int, List<Action>> ();
		_hasLoopCallback = true;
	}

	/// <summary>
	/// When both kinds are registered, the first Complete event feeds both the complete list and
	/// the loop callbacks, using the same loopCount.
	/// </summary>
	private void TargetCompleteHandler(AnimationState state, int trackIndex, int loopCount) {
		if (_hasCompleteCallback) {
			for(int length = _completeCallbacks.Count, i = 0; i < length; i++)
				_completeCallbacks[i]();

			// Cleared so the complete list runs only on the first Complete event.
			_hasCompleteCallback = false;
			if(!_hasLoopCallback)
				_target.Complete -= TargetCompleteHandler;
			else
				TargetLoopHandler (loopCount);
		} else {
			TargetLoopHandler (loopCount);
		}
	}

	private void TargetLoopHandler(int loopCount) {
		// Example: after TimesLooped(2, f), events with loopCount 1 and 2 keep the handler
		// subscribed and f runs on 2. An event with loopCount 3 unsubscribes the handler.
		if (loopCount > _maxLoopCallback) {
			_target.Complete -= TargetCompleteHandler;
		}

		if (_loopCallbacks.ContainsKey (loopCount)) {
			ExecuteLoopCallbacks (loopCount, _loopCallbacks [loopCount]);
		}
	}

	private void ExecuteLoopCallbacks(int loopCount, List<Action> callbacks) {
		for(int length = callbacks.Count, i = 0; i < length; i++)
			callbacks[i]();
	}
}
