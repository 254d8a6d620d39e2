/*
 * Moves a chameleon along x toward a given transform or the parking fly, turning to face its
 * target and firing a callback on arrival. MoveTo and ChaseFly set the target and a flag, and
 * Update steps the position each frame. Stepping stops when the target is within 0.1 or when
 * FlyInTarget holds.
 */
using UnityEngine;
using System;

public class Chameleon : MonoBehaviourBase 
{
	public float ValidDistance = 4;
	public float speed = 0.1f;

	Tweener tweener;
	AnimationController animation;
	Transform fly;
	ParkingFly flyScr;
	Transform target;
	bool chase = false;
	bool move = false;
	Action onAchieveFly;
	Action onAchieveTarget;

	public bool FlyInTarget{
		get{
			return !flyScr.IsTransing && Vector3.Distance(transform.position, fly.position) <= ValidDistance 
					&& Mathf.Abs(transform.position.x - fly.position.x) > 10;
		}
	}

	public int Direction{
		set{ animation.Direction = value; }
		get{ return animation.Direction; }
	}	

	// Use this for initialization
	void Start () 
	{
		name = "Chameleon";
		tweener = Tweener.Create(gameObject);
		animation = GetComponent<AnimationController>();
		fly = Identity.GetObject<Transform>("Fly", true);
		flyScr = fly.GetComponent<ParkingFly>();
		target = null;
		Direction = -1;
	}

	public void PlayMove()
	{
		animation.Clear();
		animation.PlayClip("Move", true);
	}

	public void PlayMove(bool Reverse)
	{
		if(Reverse)
			Direction *= -1;
		PlayMove();
	}

	public void PlayIdle()
	{
		chase = false;
		animation.Clear();
		animation.PlayClip("Idle", true);
	}

	public void PlayIdleDog()
	{
		animation.Clear();
		animation.PlayClip("IdleDog", true);
	}

	public void PlayAction(Action CompleteCallback)
	{
		animation.Clear();
		animation.PlayClip("Action", CompleteCallback);
	}

	public void PlayActionDog(Action CompleteCallback)
	{
		animation.Clear();
		animation.PlayClip("ActionDog", CompleteCallback);
	}

	/// <summary>
	/// Ignored while a chase is already running; PlayIdle clears that flag.
	/// </summary>
	public void ChaseFly(Action AchieveCallback = null)
	{
		if(chase)
			return;
		target = fly;
		chase = true;
		PlayMove();
		onAchieveFly = AchieveCallback;
	}

	/// <summary>
	/// Ignored while a move runs. The chameleon's z snaps to the target's, and only x changes after
	/// that.
	/// </summary>
	public void MoveTo(Transform Target, Action CompleteAction = null)
	{
		if(move)
			return;
		target = Target;
		transform.position = transform.position.SetZ(Target.position.z);
		move = true;
		PlayMove();
		onAchieveTarget = CompleteAction;
	}

	void Update()
	{
		if(target)
		{
			// The chameleon turns only when the target lies more than 10 units behind the side its
			// localScale.x faces, which leaves a dead zone against flipping back and forth.
			if((target.position.x > transform.position.x + 10 && transform.localScale.x < 0) ||
				(target.position.x < transform.position.x - 10 && transform.localScale.x > 0))
			{
				Direction *= -1;
			}
		}
		if(move)
		{
			var pos = transform.position;
			// Advances speed * Direction per second, for example 0.1 units per second at the
			// default speed.
			pos.x += speed * Direction * Time.deltaTime;
			transform.position = pos;
			if(Vector3.Distance(transform.position, target.position) <= 0.1f)
			{
				// On arrival the target reverts to the fly, so the facing check keeps following
				// it.
				move = false;
				target = fly;
				if(onAchieveTarget != null)
					onAchieveTarget();
			}
		}
		if(chase)
		{
			var pos = transform.position;
			pos.x += speed * Direction * Time.deltaTime;
			transform.position = pos;
			if(FlyInTarget)
			{
				chase = false;
				if(onAchieveFly != null)
					onAchieveFly();
			}
		}
	}
}
