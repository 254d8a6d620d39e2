/*
 * Unity component that drives a Spine character through a CycledAnimations controller, built in
 * Awake from this object's AnimationDef and its child PlayerAnimationSlot components. The PlayClip
 * overloads play a cycle on track 0 of the current set. Direction mirrors the character through
 * the sign of its x scale.
 */
using UnityEngine;
using System;
using Spine;

class AnimationController : MonoBehaviourBase {
	public string DefaultAnimation;
	public bool Autoplay = true;

	private CycledAnimations controller;
	private AnimationDef _animationDef;
	private int direction;

	public string CurrentClip {
		get {
			return controller.CurrentClip;
		}
	}

	public int Direction {
		set {
			// Setting the same value does nothing. Otherwise value multiplies the absolute x
			// scale: with value -1 and x scale 2, the new x scale is -2.
			if(direction == value)
				return;

			direction = value;

			Vector3 scale = transform.localScale;
			transform.localScale = new Vector3 (value * Mathf.Abs (scale.x), scale.y, scale.z);
		}
		get {
			return direction;
		}
	}

	void Awake() {
		_animationDef = GetComponent<AnimationDef>();
		controller = CycledAnimations.CreateController(_animationDef, GetComponentsInChildren<PlayerAnimationSlot>(), this.transform);

		if (Autoplay) {		
			// With no DefaultAnimation, the first name in the AnimationDef loops; an empty
			// animationNames array throws here.
			if(String.IsNullOrEmpty(DefaultAnimation))
				PlayClip (_animationDef.animationNames[0], true);
			else
				PlayClip (DefaultAnimation, true);
		}

        // direction starts at 0, so this first assignment always passes the equality check and
        // makes the x scale positive.
        Direction = 1;

	}

	public Spine.Skeleton Skeleton {
		get {
			return controller.CurrentSkeleton.skeleton;
		}
	}
	
	public AnimationCallbackPromise PlayClip(string Name) {
		return PlayClip(Name, false);
	}
	
	public AnimationCallbackPromise PlayClip(string Name, bool Loop) {
		return controller.SetCycle (Name, Loop, null);
    }

    public void PlayClip(string Name, System.Action CompleteCallback)
    {
        // The callback is wrapped so that a null CompleteCallback does nothing when the clip
        // completes.
        controller.SetCycle(Name, false, null).Complete( () => { if (CompleteCallback != null) CompleteCallback(); });
    }
	
	public void Clear() {       
		controller.Clear();
	}
}
