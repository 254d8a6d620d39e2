/*
 * Check button for three digit wheels named Slot1, Slot2 and Slot3. On release it compares their
 * keys against the digits of correctKey and falseKey. Both matches blink the Eye, slide Paper down
 * 3 units and disable the button. A match on correctKey then sends PopUpDone to the grandparent,
 * and a match on falseKey sends PopUpFail. Any other combination shows an error on the eye and
 * leaves the button usable. ResetState undoes the slide and re-enables the button.
 */
using UnityEngine;
using System.Collections;

public class NavigationCheckKeysButton : MonoBehaviour {

	/// <summary>
	/// Split into hundreds, tens and units digits, one per slot. For 244, Slot1 must read 2, Slot2
	/// must read 4 and Slot3 must read 4.
	/// </summary>
	public int correctKey = 244;
	public int falseKey = 314;
	NavigationCirclePopup first, second, third;
	Transform eye;

	void Start() {
		first = transform.parent.FindChild ("Slot1").GetComponent<NavigationCirclePopup>();
		second = transform.parent.FindChild ("Slot2").GetComponent<NavigationCirclePopup>();
		third = transform.parent.FindChild ("Slot3").GetComponent<NavigationCirclePopup>();
		eye = transform.parent.FindChild ("Eye");
	}

	void OnMouseDown() {
		// Hides the button while it is held. It is shown again at the end of the release handling.
		transform.renderer.enabled = false;
	}

	IEnumerator OnMouseUpAsButton() {
		if (first.key == correctKey / 100 && second.key == correctKey /10 % 10 && 
		    third.key == correctKey % 10) {
			// Disabled so the result can't be submitted twice. Only ResetState turns it back on.
			collider.enabled = false;
			eye.renderer.enabled = true;
			yield return new WaitForSeconds (.3f);
			eye.renderer.enabled = false;
			iTween.MoveTo (transform.parent.FindChild ("Paper").gameObject, new Vector3 (transform.parent.FindChild ("Paper").position.x, transform.parent.FindChild ("Paper").position.y - 3, transform.parent.FindChild ("Paper").position.z), 1);
			yield return new WaitForSeconds (1f);
			transform.renderer.enabled = true;
			yield return new WaitForSeconds (.5f);
			transform.parent.parent.SendMessage ("PopUpDone");
		}
		else if(first.key == falseKey / 100 && second.key == falseKey/10 %10 && 
		        third.key == falseKey % 10) {
			collider.enabled = false;
			eye.renderer.enabled = true;
			yield return new WaitForSeconds (.3f);
			eye.renderer.enabled = false;
			iTween.MoveTo (transform.parent.FindChild ("Paper").gameObject, new Vector3 (transform.parent.FindChild ("Paper").position.x, transform.parent.FindChild ("Paper").position.y - 3, transform.parent.FindChild ("Paper").position.z), 1);
			yield return new WaitForSeconds (1);
			transform.renderer.enabled = true;
			yield return new WaitForSeconds (.5f);
			transform.parent.parent.SendMessage ("PopUpFail");
		}
		else {
			// The collider stays enabled so the player can try again. The eye switches to the
			// EyeError sprite and then to EyeClose before it is hidden.
			eye.renderer.enabled = true;
			yield return new WaitForSeconds (.3f);
			eye.GetComponent<tk2dSprite>().SetSprite("EyeError");
			yield return new WaitForSeconds (.5f);
			eye.GetComponent<tk2dSprite>().SetSprite("EyeClose");
			yield return new WaitForSeconds (.3f);
			eye.renderer.enabled = false;
		}
		yield return new WaitForSeconds (.5f);
		transform.renderer.enabled = true;
	}

	/// <summary>
	/// Moves Paper back up by the 3 units it was slid down.
	/// </summary>
	void ResetState() {
		collider.enabled = true;
		Transform paper = transform.parent.FindChild("Paper");
		paper.position = paper.position.AddY (3);
	}
}
