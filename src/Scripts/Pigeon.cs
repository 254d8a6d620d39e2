/*
 * Controls a pigeon: GetTheSeeds flies it to a point through a take-off clip, a looping flight
 * clip during the tween and a landing clip. It then starts a cycle with no end in which Eat and
 * PauseEating call each other through animation callbacks.
 */
using UnityEngine;
using System;

class Pigeon : MonoBehaviour
{
	AnimationController _animation;

	Tweener tweener;

	void Awake()
	{
		tweener = Tweener.Create(gameObject);
		_animation = gameObject.GetComponent<AnimationController>();
	}

	public void GetTheSeeds(Vector3 pos)
	{
		MoveTo(pos, () => {
			Eat();
		});
	}

	public void MoveTo(Vector3 to, Action callback)
	{
		_animation.PlayClip("Idle2Fly").Complete(() => {
			_animation.PlayClip("Fly", true);
			tweener.MoveTo(transform, GetMoveTime(to), to).Complete(() => {
				_animation.PlayClip("Fly2Idle").Complete(callback);
			});
		});
	}

	void Eat()
	{
		_animation.PlayClip("Idle2Eat").Complete(() => {
			_animation.PlayClip("Eat", true).TimesLooped(UnityEngine.Random.Range(2, 4), () => {
				PauseEating();
			});
		});
	}

	void PauseEating()
	{
		_animation.PlayClip("Eat2Idle").Complete(() => {
			_animation.PlayClip("AwakeIdle", true).TimesLooped(UnityEngine.Random.Range(1, 3), () => {
				Eat();
			});
		});
	}

	/// <summary>
	/// Flight time is the larger of the x and y gaps at 8 units per second, and z is ignored; from
	/// (0,0) to (16,4) it gives 16/8 = 2 seconds.
	/// </summary>
	float GetMoveTime(Vector3 to)
	{
		Vector3 dist = transform.position - to;
		float x = Mathf.Abs(dist.x);
		float y = Mathf.Abs(dist.y);
		return Mathf.Max(x, y) / 8f;
	}
}
