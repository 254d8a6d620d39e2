/*
 * Moves an elevator cabin between two fixed heights. Toggle calls GoUp or GoDown from a resting
 * state. While a moving state is set, Update moves the cabin at 9 units per second and spins the
 * wheels until it passes its stop by 0.8. MoveCompleteHandler then snaps the cabin to its height,
 * updates the chain hotspot and waypoint 0, runs the stored callback once and stops the ropes.
 * SetState places the cabin and camera instantly, and arriving at the bottom opens the trap door
 * if it is still closed.
 */
using UnityEngine;

class Elevator : MonoBehaviourBase 
{
	const string PuzzleDone_Key = "ElevatorPuzzleDone";

	public enum ElevatorState
	{
		Up,
		Down,
		MovingUp,
		MovingDown
	}

	/// <summary>
	/// Heights come in pairs: Up uses camera -31 with cabin 8.25, and Down uses camera -91 with
	/// cabin -53.
	/// </summary>
	const float Camera_Up_Y = -31f, Camera_Down_Y = -91f;
	const float Cabine_Up_Y = 8.25f, Cabine_Down_Y = -53f;
	const float Speed = 9f;
	
	[SerializeField] ElevatorState currentState;
	[SerializeField] bool _trapDoorOpen;


	Transform _smallWheel;
	Transform _bigWheel;
	tk2dSpriteAnimator[] _ropes;
	Interactive cabinTop;
	System.Action moveCompleteCallback;
	Tweener tweener;
	
	public bool IsUp
	{
		get{ return currentState == ElevatorState.Up; }
	}
	
	public bool IsDown
	{
		get{ return currentState == ElevatorState.Down; }
	}
	
	void Start()
	{
		_smallWheel = Identity.GetObject<Transform>("SmallWheel");
		_bigWheel = Identity.GetObject<Transform>("BigWheel");
		_ropes = Identity.GetObject("Ropes").GetComponentsInChildren<tk2dSpriteAnimator>();
	}

	void Update()
	{
		// Resting states do nothing; only the two moving states animate.
		if (currentState == ElevatorState.Up || currentState == ElevatorState.Down)
			return;
		
		// At 9 units per second the 61.25-unit trip takes about 6.8 s, close to the 6.9 s used for
		// the camera and the sound.
		float _deltaY = Speed * Time.deltaTime;
		
		if (currentState == ElevatorState.MovingDown)
		{
			transform.Translate(0f, -_deltaY, 0f);			
			// The cabin stops only after passing its target by 0.8, and DoStopShock then snaps it
			// back to the exact height.
			if (transform.position.y < (Cabine_Down_Y - 0.8f))
			{
				MoveCompleteHandler(ElevatorState.Down, Cabine_Down_Y);
				if (!_trapDoorOpen)
					OpenTrapDoor();
			}
			
			// Each wheel turns 2 or 4 degrees per unit travelled, in opposite directions, and both
			// directions flip when going up.
			_bigWheel.Rotate(0, 0, _deltaY * 2f);
			_smallWheel.Rotate(0, 0, -_deltaY * 4f);
			
		}
		else if (currentState == ElevatorState.MovingUp)
		{
			transform.Translate(0f, _deltaY, 0f);
			if (transform.position.y > (Cabine_Up_Y + 0.8f))
			{
				MoveCompleteHandler(ElevatorState.Up, Cabine_Up_Y);
								
			}
			_bigWheel.Rotate(0, 0, -_deltaY * 2f);
			_smallWheel.Rotate(0, 0, _deltaY * 4f);
		}
	}
	
	void SetCameraY(float value)
	{
		Vector3 _camPos = MonoBehaviourInstance<CameraController>.Instance.transform.position;
		_camPos.y = value;
		MonoBehaviourInstance<CameraController>.Instance.transform.position = _camPos;
	}

	void MoveCompleteHandler(ElevatorState newState, float finalY)
	{
		Identity.GetObject<InventoryUseTarget>("ChainHotSpot").enabled = newState == ElevatorState.Down;
		GameController.Player.Movement.SetWaypointActive(true, "0");

		currentState = newState;		
		
		DoStopShock(finalY);
		
		// The callback is cleared after it runs, so it fires only once per trip.
		if (moveCompleteCallback != null)
		{
			moveCompleteCallback();
			moveCompleteCallback = null;
		}

		foreach(tk2dSpriteAnimator sprite in _ropes)
			sprite.Stop();
	}
	
	void DoStopShock(float toY)
	{
		transform.position = new Vector3(transform.position.x, toY, transform.position.z);
	}
	
	public void OpenTrapDoor()
	{
		_trapDoorOpen = true;
		MonoBehaviourSingleton<SoundSystem>.Instance.PlaySFX(Identity.GetObject("CabinTop").transform, "Elevator/bazshodanedarebalayeelevator", 0f);
		Destroy(Identity.GetObject<FixedJoint>("TrapDoor"));
		Identity.GetObject<MeshRenderer>("Wires").enabled = true;
	}

	/// <summary>
	/// Unlike Toggle, this places the cabin and camera at once; a moving state only updates the
	/// hotspot.
	/// </summary>
	public void SetState(ElevatorState state)
	{
		Vector3 _pos = transform.position;
		if (state == ElevatorState.Up)
		{
			SetCameraY(Camera_Up_Y);
			transform.position = new Vector3(_pos.x, Cabine_Up_Y, _pos.z);
			currentState = state;
		}
		else if (state == ElevatorState.Down)
		{
			SetCameraY(Camera_Down_Y);
			transform.position = new Vector3(_pos.x, Cabine_Down_Y, _pos.z);
			currentState = state;
		}
		
		Identity.GetObject<InventoryUseTarget>("ChainHotSpot").enabled = state == ElevatorState.Down;
	}
	
	void GoUp(System.Action Callback = null)
	{
		// A trip starts only from Down, so calls made during a move are ignored.
		if (currentState != ElevatorState.Down)
			return;
		
		MonoBehaviourInstance<CameraController>.Instance.MoveToY(Camera_Up_Y, 6.9f);
		MonoBehaviourSingleton<SoundSystem>.Instance.PlaySFX(Identity.GetObject<Transform>("Elevator"), "Elevator/Elevator", 6.9f);

		moveCompleteCallback = Callback;
		currentState = ElevatorState.MovingUp;

		foreach(tk2dSpriteAnimator sprite in _ropes)
			sprite.Play("Reverse");
	}

	void GoDown(System.Action Callback = null)
	{
		if (currentState != ElevatorState.Up)
			return;

		MonoBehaviourInstance<CameraController>.Instance.MoveToY(Camera_Down_Y, 6.9f);
		MonoBehaviourSingleton<SoundSystem>.Instance.PlaySFX(Identity.GetObject<Transform>("Elevator"), "Elevator/Elevator", 6.9f);

		moveCompleteCallback = Callback;
		currentState = ElevatorState.MovingDown;

		foreach(tk2dSpriteAnimator sprite in _ropes)
			sprite.Play("Normal");
	}

	public void Toggle(System.Action Callback = null)
	{
		// Waypoint 0 is disabled for the trip and turned back on in MoveCompleteHandler. The
		// monologue shows even when the elevator is moving and no trip starts.
		GameController.Player.Movement.SetWaypointActive(false, "0");
		MonoBehaviourSingleton<MonolougeSystem>.Instance.Show("Act1Switch");

		if (currentState == ElevatorState.Down)
		{
			GoUp(Callback);
		}
		else if (currentState == ElevatorState.Up)
		{
			GoDown(Callback);
			MonoBehaviourInstance<HintSystem>.Instance.RemoveHint("52");
		}
	}

	public void PuzzleDone()
	{
		// Swaps the control box from an inventory item to a plain interactive.
		Identity.GetObject<InventoryItem>("ControlBox").enabled = false;
		Identity.GetObject<Interactive>("ControlBox").enabled = true;
	}
	
}
