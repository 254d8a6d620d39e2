/*
 * Asks the object two parents up to play the "Get" sound when this object is pressed.
 */
using UnityEngine;

public class WrenchGetSoundPopup : MonoBehaviour {

	void OnMouseDown(){
		transform.parent.parent.SendMessage("PlaySound",  "Get");
	}

}
