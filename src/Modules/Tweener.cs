/*
 * Each tween is a TweenCallbackPromise held in the component's list. Update advances each live
 * tween by Time.deltaTime, and the tween feeds its percent and value callbacks; the move, rotate,
 * scale and colour helpers use the percent callback. A tween that reaches its end is removed, then
 * its Complete callbacks run. CancelAll marks each pending tween cancelled and drops it, so its
 * remaining callbacks stop. Tweens advance only while this component's Update runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// A per-object tweener: linear tweens in game time, several at once, each answering with a promise.
class Tweener : MonoBehaviour {
	private List<TweenCallbackPromise> _tweens = new List<TweenCallbackPromise>();
	private List<TweenCallbackPromise> _running = new List<TweenCallbackPromise>();

	public static Tweener Create(GameObject target) {
		return target.AddComponent<Tweener>();
	}

	/// <summary>
	/// Nothing steps until the next Update, so callbacks chained onto the returned promise right
	/// away see every step.
	/// </summary>
	public TweenCallbackPromise Tween(float from, float to, float time) {
		TweenCallbackPromise promise = new TweenCallbackPromise(from, to, time);
		_tweens.Add(promise);
		return promise;
	}

	public TweenCallbackPromise MoveTo(Transform target, float time, Vector3 position) {
		// The start position is read when this is called, not on the first step.
		Vector3 start = target.position;
		return Tween(0f, 1f, time).UpdateWithPercent(p => target.position = Vector3.Lerp(start, position, p));
	}

	public TweenCallbackPromise MoveRelative(Transform target, float time, Vector3 offset) {
		// The target is the current position plus the offset: (1, 2, 0) plus (3, 0, 0) ends at (4,
		// 2, 0).
		return MoveTo(target, time, target.position + offset);
	}

	public TweenCallbackPromise MoveRelative(Transform target, float time, float x, float y, float z) {
		return MoveRelative(target, time, new Vector3(x, y, z));
	}

	public TweenCallbackPromise RotateTo(Transform target, float time, Vector3 euler) {
		Vector3 start = target.eulerAngles;
		// Each axis turns the shorter way. From z = 350 to z = 10 the difference is -340, which
		// ShortAngle turns into +20.
		return RotateRelative(target, time, new Vector3(ShortAngle(euler.x - start.x), ShortAngle(euler.y - start.y), ShortAngle(euler.z - start.z)));
	}

	public TweenCallbackPromise RotateRelative(Transform target, float time, Vector3 euler) {
		Vector3 start = target.eulerAngles;
		return Tween(0f, 1f, time).UpdateWithPercent(p => target.eulerAngles = start + euler * p);
	}

	public TweenCallbackPromise ScaleTo(Transform target, float time, Vector3 scale) {
		Vector3 start = target.localScale;
		return Tween(0f, 1f, time).UpdateWithPercent(p => target.localScale = Vector3.Lerp(start, scale, p));
	}

	public TweenCallbackPromise ColorTo(GUIText target, float time, Color color) {
		Color start = target.color;
		return Tween(0f, 1f, time).UpdateWithPercent(p => target.color = Color.Lerp(start, color, p));
	}

	public TweenCallbackPromise ColorTo(SpriteRenderer target, float time, Color color) {
		Color start = target.color;
		return Tween(0f, 1f, time).UpdateWithPercent(p => target.color = Color.Lerp(start, color, p));
	}

	public void CancelAll() {
		for (int i = 0; i < _tweens.Count; i++)
			_tweens[i].Cancelled = true;
		_tweens.Clear();
	}

	/// <summary>
	/// C#'s % keeps the sign, and the result is brought into [-180, 180]. For example, 190 gives
	/// -170, -190 gives 170, and 540 gives 180.
	/// </summary>
	private static float ShortAngle(float angle) {
		angle %= 360f;
		if (angle > 180f)
			return angle - 360f;
		return angle < -180f ? angle + 360f : angle;
	}

	// Handlers may cancel or start tweens: walk a copy, new tweens run from the next frame.
	private void Update() {
		_running.Clear();
		_running.AddRange(_tweens);
		for (int i = 0; i < _running.Count; i++) {
			TweenCallbackPromise tween = _running[i];
			if (tween.Cancelled)
				continue;
			// A tween that a callback cancels during its final step does not finish. Removal comes
			// before Finish, so a Complete handler may call CancelAll or start new tweens without
			// touching this one.
			if (tween.Step(Time.deltaTime) && !tween.Cancelled) {
				_tweens.Remove(tween);
				tween.Finish();
			}
		}
	}
}

class TweenCallbackPromise {
	private List<Action> _completeCallbacks = new List<Action>();
	private List<Action<float>> _percentCallbacks = new List<Action<float>>();
	private List<Action<float>> _valueCallbacks = new List<Action<float>>();

	private float _from;
	private float _to;
	private float _time;
	private float _elapsed;

	internal bool Cancelled;

	public TweenCallbackPromise(float from, float to, float time) {
		_from = from;
		_to = to;
		_time = time;
	}

	public TweenCallbackPromise Complete(Action callback) {
		_completeCallbacks.Add(callback);
		return this;
	}

	public TweenCallbackPromise UpdateWithPercent(Action<float> callback) {
		_percentCallbacks.Add(callback);
		return this;
	}

	public TweenCallbackPromise UpdateWithValue(Action<float> callback) {
		_valueCallbacks.Add(callback);
		return this;
	}

	// Advances by the given seconds and reports the new point; true once the end is reached.
	internal bool Step(float deltaTime) {
		_elapsed += deltaTime;
		// A time of zero or less gives percent 1 on the first step. Otherwise, for example, time 2
		// after 0.5 s gives 0.25, and a tween from 10 to 20 reports 12.5.
		float percent = _time > 0f ? Mathf.Min(_elapsed / _time, 1f) : 1f;
		// Both loops stop as soon as a callback cancels the tween.
		for (int i = 0; i < _percentCallbacks.Count && !Cancelled; i++)
			_percentCallbacks[i](percent);
		for (int i = 0; i < _valueCallbacks.Count && !Cancelled; i++)
			_valueCallbacks[i](_from + (_to - _from) * percent);
		// Min clamps the percent, so the final step reports exactly 1 and the value exactly _to.
		return percent >= 1f;
	}

	internal void Finish() {
		for (int i = 0; i < _completeCallbacks.Count; i++)
			_completeCallbacks[i]();
	}
}
