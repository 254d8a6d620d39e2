/*
 * Switches between sibling buttons RedButton and BlueButton by showing the clicked one and hiding
 * the other. Red sets WalkMan's swipe counting to false, and any other button sets it to true.
 */
using UnityEngine;

public class WalkManButton : MonoBehaviour {
	
	void OnMouseUpAsButton() {
		if(transform.name == "RedButton") {
			transform.parent.FindChild("WalkMan").GetComponent<WalkManGestureChecker>().CanCountCorrectSwipes(false);
			transform.renderer.enabled = true;
			transform.parent.FindChild("BlueButton").renderer.enabled = false;
		} else {
			transform.parent.FindChild("WalkMan").GetComponent<WalkManGestureChecker>().CanCountCorrectSwipes(true);
			transform.renderer.enabled = true;
			transform.parent.FindChild("RedButton").renderer.enabled = false;
		}
	}
}
