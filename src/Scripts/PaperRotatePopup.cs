/*
 * Flips the attached object half a turn with a horizontal swipe. The first Update after a press in
 * which the pointer's world x differs from the press position rotates the object by 180.1758
 * degrees about y, in the direction of the swipe. It also plays the Rotate sound and sends
 * PopUpDone to the parent two seconds later.
 */
using UnityEngine;
using System.Collections;

public class PaperRotatePopup : MonoBehaviour {
	Vector2 firstMousePositionInWorld,secondMousePositionInWorld = Vector2.zero;
	bool isMouseDown=false;

	void Update() {
		if (isMouseDown) {
			if (Input.touchCount > 0) {
				secondMousePositionInWorld = Camera.main.ScreenToWorldPoint(Input.touches[0].position); 
			}
			else secondMousePositionInWorld = Camera.main.ScreenToWorldPoint (Input.mousePosition);

			// Any difference in x, however small, triggers the flip. Clearing isMouseDown limits
			// each press to one flip.
			if (secondMousePositionInWorld.x > firstMousePositionInWorld.x) {
				transform.parent.SendMessage("PlaySound", "Rotate");
				iTween.RotateAdd (gameObject, new Vector3(0,-180.1758f,0),/*time*/.5f);
				isMouseDown=false;
				StartCoroutine(PopupEnds());
			}
			if (secondMousePositionInWorld.x < firstMousePositionInWorld.x) {
				transform.parent.SendMessage("PlaySound", "Rotate");
				iTween.RotateAdd (gameObject, new Vector3(0,180.1758f,0),/*time*/.5f);
				isMouseDown = false;
				StartCoroutine(PopupEnds());
			}
		}
	}

	void OnMouseDown() {
		isMouseDown = true;
		if (Input.touchCount > 0) {
			firstMousePositionInWorld = Camera.main.ScreenToWorldPoint(Input.touches[0].position); 
		}
		else firstMousePositionInWorld = Camera.main.ScreenToWorldPoint (Input.mousePosition);
	}

	void OnMouseUp() {
		isMouseDown = false;
	}

	/// <summary>
	/// The two-second wait lets the 0.5 s rotate tween finish before the popup is reported done.
	/// </summary>
	IEnumerator PopupEnds() {
		yield return new WaitForSeconds (2);
		transform.parent.SendMessage ("PopUpDone");
	}

}
