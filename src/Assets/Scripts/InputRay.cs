/*
 * A singleton that finds the pointer's world point once per frame and, only when asked, casts a
 * ray from there along +z. The point comes from the player's active hand if there is one,
 * otherwise from the mouse through the camera. The ray starts at z -50 and reaches 1000 units. The
 * hit result is cached until the next Update sets touchDirty.
 */
using UnityEngine;


class InputRay : MonoBehaviourSingleton<InputRay> {
	private const float Ray_Start_Z = -50f;
	
	private const float Ray_Distance = 1000f;

	private bool touchAll;
	
	private bool touchDirty = true;
	
	private RaycastHit[] touchHit;

	private Vector3 position;
	
	private int frameNumber;

	//__________________________________________________________


	public bool Collided {
		get { return Transform != null; }
	}
	
	public Transform Transform {
		get {
			if (touchDirty) {
				UpdateTouchHit();
			}

			return touchHit == null || touchHit.Length == 0 ? null : touchHit[0].transform;
		}
	}
	
	public GameObject GameObject {
		get { return Transform == null ? null : Transform.gameObject; }
	}

	public Vector3 Position {
		get { return position; }
	}
	
	/// <summary>
	/// If Transform was read first in a frame, this returns that single-hit cache rather than all
	/// hits, because touchDirty is already false.
	/// </summary>
	public RaycastHit[] Hits {
		get {
			if (touchDirty) {
				touchAll = true;
				UpdateTouchHit();
			}
			
			return touchHit;
		}
	}

	//__________________________________________________________


	public void Update() {
		touchDirty = true;

		UpdatePosition();
	}

	private void UpdateTouchHit() {
		touchHit = null;
		
		UpdatePosition();
		
		Ray ray = new Ray(position.SetZ(Ray_Start_Z), Vector3.forward);

		if (touchAll) {
			touchHit = Physics.RaycastAll(ray, Ray_Distance);
		} else {
			RaycastHit hit;
			// The closest hit is wrapped in a one-element array, so Transform can read both ray
			// modes the same way.
			Physics.Raycast(ray, out hit, Ray_Distance);
			
			if (hit.transform != null) {
				touchHit = new RaycastHit[] { hit };
			}
		}
		
		touchDirty = false;
		touchAll = false;
	}

	private void UpdatePosition() {
		// Time.frameCount guards this method, so the point is worked out once per frame however
		// many getters call it.
		if (frameNumber == Time.frameCount) {
			return;
		}
		frameNumber = Time.frameCount;
		
		if (GameController.Player != null && GameController.Player.HandController.ActiveHand != null) {
			position = GameController.Player.HandController.ActiveHand.Position;
		} else {
			position = CameraController.Camera.ScreenToWorldPoint(InputManager.TouchPosition);
		}
		position = position.SetZ(0f);
	}
}
