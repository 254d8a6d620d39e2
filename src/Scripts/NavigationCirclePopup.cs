/*
 * A digit wheel spun by dragging vertically. While the wheel is held, each frame rotates child 0
 * about its local x axis by the world-space vertical distance the pointer moved, times
 * rotateSpeed. On release, a fast enough flick makes the wheel coast with iTween. Rotate2Defaults
 * then turns it so the Value child named after key lines up with the parent's Shakhes marker. key
 * is written only through SetValue.
 */
using UnityEngine;

public class NavigationCirclePopup : MonoBehaviour {
	bool isTouchDown;
	float mousePositionInWorld;
	float timeMousePositionInWorld;
	float lastTouch;
	float timeLastTouch;
	public int key;
	public float rotateSpeed = 1;

	void Update() {
		if (isTouchDown) {
			// The previous sample and its time are kept so OnMouseUp can compute the speed of the
			// last frame's movement.
			lastTouch=mousePositionInWorld;
			// Update always samples Input.mousePosition. Only OnMouseDown reads touch positions.
			mousePositionInWorld = Camera.main.ScreenToWorldPoint (Input.mousePosition).y;
			timeLastTouch = timeMousePositionInWorld;
			timeMousePositionInWorld = Time.time;
		
			transform.GetChild (0).Rotate (Vector3.right, (mousePositionInWorld - lastTouch) * rotateSpeed);

			// The sound plays only when the pointer moved more than 0.1 world units in one frame.
			if(Mathf.Abs(mousePositionInWorld - lastTouch) > .1f) {
				transform.parent.parent.GetComponent<PopupSoundManager>().PlaySoundRapidly("Rotate", .6f);
			}
		}
	}

	void OnMouseDown() {
		iTween.Stop (transform.GetChild (0).gameObject);
		isTouchDown = true;
		if (Input.touchCount > 0) {
			lastTouch = mousePositionInWorld = Camera.main.ScreenToWorldPoint(Input.touches[0].position).y; 
		}
		else lastTouch = mousePositionInWorld = Camera.main.ScreenToWorldPoint (Input.mousePosition).y;
		timeMousePositionInWorld = timeLastTouch = Time.time;

	}

	void OnMouseUp() {
		isTouchDown = false;
		float delta = (mousePositionInWorld - lastTouch) / Mathf.Abs (timeMousePositionInWorld - timeLastTouch) * Screen.height * 2 / Screen.dpi;
		// Speed in world units per second over the last frame.
		delta = (mousePositionInWorld - lastTouch)/ Mathf.Abs (timeMousePositionInWorld - timeLastTouch) ;
		// A release with no elapsed time gives an infinite value, which is clamped to ±2000. If
		// the position did not change either, the result is 0/0 = NaN.
		delta=Mathf.Clamp(delta,-2000,2000);
		// Releases slower than 100 units per second skip coasting and snap straight to the current
		// digit.
		if (float.IsNaN(delta) || Mathf.Abs(delta) < 100) {
			Rotate2Defaults ();
			return;
		}
		// Coasts by delta degrees over 100 times the last frame's duration. A 0.016 s frame gives
		// 1.6 s. It snaps to a digit when done.
		iTween.RotateAdd (transform.GetChild (0).gameObject, iTween.Hash ("islocal", true,
		                                                                  "time", Mathf.Abs (timeMousePositionInWorld - timeLastTouch) * 100f,
		                                                                  "x", delta,
		                                                                  "oncomplete", "Rotate2Defaults",
		                                                                  "oncompletetarget", gameObject,
		                                                                  "onupdate", "PlayRotateSound",
		                                                                  "onupdatetarget", gameObject));
	}

	void PlayRotateSound() {
		transform.parent.parent.GetComponent<PopupSoundManager>().PlaySoundRapidly("Rotate", .6f);
	}

	/// <summary>
	/// The angle is measured between the vector from the wheel to the current key's Value child and
	/// the vector to a point with that child's x and the marker's y and z. A child above the marker
	/// is rotated by a negative angle and one below by a positive angle.
	/// </summary>
	void Rotate2Defaults() {
		float angle = Vector3.Angle (transform.GetChild (0).FindChild ("Value/" + key.ToString ()).position - transform.GetChild(0).position,
		                             new Vector3 (transform.GetChild (0).FindChild ("Value/" + key.ToString ()).position.x, transform.parent.FindChild ("Shakhes").position.y, transform.parent.FindChild ("Shakhes").position.z) - transform.GetChild(0).position);
		if (transform.GetChild (0).FindChild ("Value/" + key.ToString ()).position.y > transform.parent.FindChild ("Shakhes").position.y) {
			iTween.RotateAdd (transform.GetChild (0).gameObject, iTween.Hash ("islocal", true,
		                                                                  "time", .5f,
		                                                                  "x", -angle,
		                                                                  "oncomplete", "SetRotateAmount"));
		}
		else {
			iTween.RotateAdd (transform.GetChild (0).gameObject, iTween.Hash ("islocal", true,
			                                                                  "time", .5f,
			                                                                  "x", angle,
			                                                                  "oncomplete", "SetRotateAmount"));
			}
		
	}

	/// <summary>
	/// Sets which digit the wheel reports and which Value child Rotate2Defaults aligns to.
	/// </summary>
	void SetValue(int value) {
		key = value;
	}
}
