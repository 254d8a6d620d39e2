/*
 * Controls one arm of the player: it keeps a hand and a shoulder transform, runs their positions
 * through ArmElasticPhysics and draws the curve with a SplineRenderer built from LineRenderers.
 * When not Active, Update sends the hand back to its rest point. While Active, it tracks what the
 * input ray hits and sends over and out events through HandCollisionData. Going from Active to
 * Deactive while an object is hovered grabs that object. Grab puts the arm into GrabItem and locks
 * the player, then carries the item with the hand until the arm's speed settles, runs the callback
 * and unlocks.
 */
using System;
using UnityEngine;

class Hand
{
	public enum State
	{
		Active,
		Deactive,
		GrabItem,
		Rested
	}
	
	public const float Default_Magnitude = 35;
	private const float Linecast_Half_Length = 100;
	
	public float ArmMagnitude {
		// Scaled by the player's x scale so the arm stays in proportion; 35 at scale 2 gives 70.
		set { physics.MaxMagnitude = value * GameController.Player.transform.localScale.x; }
	}
	
	private Transform hand;
	private Transform shoulder;
	private SplineRenderer renderer;
	private ArmElasticPhysics physics;
	private Hand.State currentState;
	private Vector3 restLocalPosition;
	
	public Hand (Transform Hand, Texture2D[] Textures, Transform Shoulder)
	{
		hand = Hand;
		shoulder = Shoulder;
		// The starting local position is kept as the rest point the hand goes back to whenever it
		// isn't Active.
		restLocalPosition = hand.localPosition;
		CreateRenderers (hand, Textures);
		physics = new ArmElasticPhysics ();
		ArmMagnitude = Default_Magnitude;
		// The global qualifier is needed because the parameter named Hand hides the class name
		// here.
		SetState (global::Hand.State.Deactive);
	}
	
	public void SetState (Hand.State State)
	{
		// A repeated state is ignored, and while GrabItem is set no new state is taken; only the
		// Position setter leaves GrabItem, once the item has settled.
		if (currentState == State || currentState == Hand.State.GrabItem)
			return;
		// Worked out before currentState changes because it compares against the old state.
		bool grabLastHit = currentState == Hand.State.Active && State == Hand.State.Deactive && lastHit != null;
		currentState = State;
		if (grabLastHit) {
			lastHit.Grab ();
			lastHit = null;
		}
		UpdateState ();
	}
	
	public Vector3 Position {
		get {
			return hand.position;
		}
		
		set {
			Vector3 position = value;
			position.z = shoulder.position.z;
			physics.Update (shoulder.position, position);
			Vector3[] vertices = physics.Vertices; 
			renderer.Update (ref vertices);
			int length = vertices.Length;
			// The shoulder is turned toward the third vertex (the second anchor), and the hand
			// along the last segment.
			shoulder.rotation = Mathematics.GetScreenAngle (vertices [0], vertices [2]);
			hand.rotation = Mathematics.GetScreenAngle (vertices [length - 2], vertices [length - 1]);
			hand.position = vertices [length - 1].AddZ (-.5f);
			if (currentState == Hand.State.GrabItem) {
				_grabbedItem.position = hand.position.AddZ (1);
				// The grab ends when the hand anchor's squared speed is below 0.1 (speed under
				// about 0.32). currentState is set directly because SetState refuses to leave
				// GrabItem.
				if (physics.Velocity.sqrMagnitude < 0.1f) {
					grabCallback ();
					currentState = Hand.State.Deactive;
					UpdateState ();
					GameController.Player.Locked = false;
				}
			}
		}
	}
	
	HandCollisionData lastHit;
	Vector3 position;

	public void Update ()
	{
		if (currentState != Hand.State.Active) {
			// Setting Position runs the physics, so an inactive arm is still simulated as it is
			// pulled toward the rest point.
			Position = hand.parent.TransformPoint (restLocalPosition);
			return;
		}

		HandCollisionData currentHit = null;
		// A new HandCollisionData is built every frame that has a hit, but events fire only when
		// the hit object changes.
		if (MonoBehaviourSingleton<InputRay>.Instance.Collided) {
			currentHit = new HandCollisionData (this, MonoBehaviourSingleton<InputRay>.Instance.GameObject);
		}

		if (currentHit == null) {
			if (lastHit != null) {
				lastHit.Out ();
				lastHit = null;
			}
		} else if (lastHit == null || lastHit.Target != currentHit.Target) {
			if (lastHit != null)
				lastHit.Out ();
			currentHit.Over ();
			lastHit = currentHit;
		}
	}
	
	void UpdateState ()
	{
		physics.SetState (currentState);
		// GrabItem and Rested leave the objects' active flags as they were.
		if (currentState == Hand.State.Active) {
			hand.gameObject.SetActive (true);
			shoulder.gameObject.SetActive (true);
		} else if (currentState == Hand.State.Deactive) {
			hand.gameObject.SetActive (false);
			shoulder.gameObject.SetActive (false);
		}
	}
	
	void CreateRenderers (Transform Parent, Texture2D[] Textures)
	{
		GameObject renderers = new GameObject ("Renderers");
		renderers.transform.parent = Parent;
		
		// One LineRenderer per texture, each with its own alpha-blended material, all placed under
		// a child named Renderers.
		LineRenderer[] r = new LineRenderer[Textures.Length];
		for (int i = 0; i < Textures.Length; ++i) {
			GameObject obj = new GameObject ("Renderer_" + i);
			obj.transform.parent = renderers.transform;
			r [i] = obj.AddComponent<LineRenderer> ();
			
			Material mat = new Material (Shader.Find ("Particles/Alpha Blended"));
			mat.mainTexture = Textures [i];
			obj.renderer.material = mat;
		}
		renderer = new SplineRenderer (r, GameController.Player.transform.localScale.x, 5);
	}

	System.Action grabCallback;
	private Transform _grabbedItem;

	public void Grab(Transform Transform, Action Callback)
	{
		grabCallback = Callback;
		_grabbedItem = Transform;
		// The callback and item are stored before the state change so the Position setter can use
		// them on later frames.
		SetState(Hand.State.GrabItem);
		GameController.Player.Locked = true;
	}
}
