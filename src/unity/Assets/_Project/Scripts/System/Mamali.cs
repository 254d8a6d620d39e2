/*
 * Controls a character that stays near the player: it faces the player, plays a random special
 * idle clip every 10 to 19 seconds and walks back into view when the player stops. Moves go
 * through a tweener whose duration grows with horizontal distance. The state field decides whether
 * a random idle may start and whether a re-entry must wait for a running special idle to end.
 * Manual suspends the automatic facing, idles and re-entry.
 */
using System;
using UnityEngine;

class Mamali : MonoBehaviourBase
{
	const float Padding = 20;
	
	Tweener tweener;	//	local tweener!!!
	bool manual, moving = false;
	Transform playerTransform;
	float nextSpecialIdleTime;

	#region States
	public enum State
	{
		Idle,
		CustomIdle,
		SpecialAnimation
	}
	State state;
	#endregion

	public bool Manual {
		get { return manual; }
		set { manual = value; }
	}
	public int Direction {
		get { return animation.Direction; }
		set { animation.Direction = value; }
	}

	void Start ()
	{
		tweener = Tweener.Create (gameObject);
		// The animation controller is only fetched here, so Direction and the play methods must
		// not be used before Start has run.
		animation = GetComponent<AnimationController> ();
		
		playerTransform = GameController.Player.transform;
		
		// Removed again in OnDestroy so the messenger stops calling this object once it is gone.
		Messenger.AddListener (Constants.Player_Stopped, EnterTheFrame);
		
		Idle ();
	}
	
	void OnDestroy ()
	{
		Messenger.RemoveListener (Constants.Player_Stopped, EnterTheFrame);
	}

	void Update ()
	{
		if (!moving && !manual) {
			// Set to +1, -1 or 0 from the sign of the x distance to the player.
			Direction = Math.Sign (transform.position.x - playerTransform.position.x);
			if (state == State.Idle && Time.time >= nextSpecialIdleTime) {
				// The integer overload excludes the top, so the next special idle comes 10 to 19
				// seconds later.
				nextSpecialIdleTime = Time.time + UnityEngine.Random.Range (10, 20);
				state = State.CustomIdle;
				animation 
					.PlayClip ("Idle" + (UnityEngine.Random.Range (0, 40) / 10 + 2))
						.Complete (() => {
					animation.PlayClip ("Idle1", true);
					state = State.Idle;
					// A re-entry requested during the special idle runs now that the clip has
					// finished.
					if (updatePosition) {
						updatePosition = false;
						EnterTheFrame ();
					}
				})
				;
			}
		}
	}
	
	bool updatePosition;
	AnimationController animation;

	public void WalkTo (float X, float Y, Action CompleteCallback = null)
	{
		// SpecialAnimation stops random idles from starting during the walk.
		state = State.SpecialAnimation;
		animation.PlayClip ("Move", true);
		moving = true;
		MoveTo (X, Y, () => {
			moving = false;
			Idle ();
			if (CompleteCallback != null)
				CompleteCallback ();
		});
	}

	public void MoveTo (float X, float Y, Action CompleteCallback = null)
	{
		// Duration is the x distance divided by 20, so a 60-unit walk takes 3 seconds; y is not
		// counted.
		float Time = Mathf.Abs (transform.position.x - X) / Padding;
		tweener.MoveTo (transform, Time, new Vector3 (X, Y, transform.position.z))
			.Complete (() => {
			if (CompleteCallback != null)
				CompleteCallback ();
		});
	}

	public void Idle ()
	{
		state = State.Idle;
		animation.PlayClip ("Idle1", true);
	}

	public void Talk ()
	{
		state = State.SpecialAnimation;
		animation.PlayClip ("Talk", true);
	}
	
	public AnimationCallbackPromise PlayClip (string Name)
	{
		state = State.SpecialAnimation;
		return animation.PlayClip (Name, false);
	}
	
	public AnimationCallbackPromise PlayClip (string Name, bool Loop)
	{
		state = State.SpecialAnimation;
		return animation.PlayClip (Name, Loop);
	}
	
	public void PlayClip (string Name, Action CallBack)
	{
		state = State.SpecialAnimation;
		animation.PlayClip (Name, CallBack);
	}
	
	

	public void EnterTheFrame ()
	{
		// During a special idle the move is put off through updatePosition instead of cutting the
		// clip short.
		if (state == State.CustomIdle) {
			updatePosition = true;
		} else {
			if (manual)
				return;
			float X, Y;
			Vector3 position = transform.position;
			// If off the left edge, the character is placed 20 units beyond it and walks to 20
			// units inside; the right edge works the same way. If already on screen, nothing
			// happens.
			if (position.x < CameraController.Instance.Left) {
				transform.position = new Vector3 (CameraController.Instance.Left - Padding, position.y, position.z);
				X = CameraController.Instance.Left + Padding;
			} else if (position.x > CameraController.Instance.Right) {
				transform.position = new Vector3 (CameraController.Instance.Right + Padding, position.y, position.z);
				X = CameraController.Instance.Right - Padding;
			} else
				return;
			Y = position.y;
			WalkTo (X, Y);
		}
	}
}
