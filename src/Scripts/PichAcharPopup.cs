/*
 * Links the rotation of this object to three gears under the parent's Gears child. When the
 * object's z rotation changes by more than 0.1 degrees between frames, it plays the Rotate sound
 * and nudges the gears: the first two by +5 degrees and the third by −5. A trigger collision with
 * an object named "Large" consumes it, shows the Wrench child, enables CycleIt and enlarges the
 * box collider. CheckDone forwards PopUpDone to the parent.
 */
using UnityEngine;

public class PichAcharPopup : MonoBehaviour {
	float lastRotation;
	GameObject gear1;
	GameObject gear2;
	GameObject gear3;

	void Start(){
		lastRotation = transform.rotation.eulerAngles.z;
		gear1 = transform.parent.FindChild ("Gears").GetChild (0).gameObject;
		gear2 = transform.parent.FindChild ("Gears").GetChild (1).gameObject;
		gear3 = transform.parent.FindChild ("Gears").GetChild (2).gameObject;
	}

	void Update(){

		// Compares raw Euler z values, so a wrap from 359 to 0 also counts as a change.
		if (Mathf.Abs (transform.rotation.eulerAngles.z - lastRotation) > 0.1f) {

			transform.parent.GetComponent<PopupSoundManager>().PlaySoundRapidly("Rotate",0.5f);

			lastRotation = transform.rotation.eulerAngles.z;

			iTween.RotateUpdate (gear1, new Vector3(0,0,gear1.transform.rotation.eulerAngles.z+5), 1);
			iTween.RotateUpdate (gear2, new Vector3(0,0,gear2.transform.rotation.eulerAngles.z+5), 1);
			iTween.RotateUpdate (gear3, new Vector3(0,0,gear3.transform.rotation.eulerAngles.z-5), 1);
		}
	}

	void OnTriggerEnter(Collider col){
		if (col.name == "Large") {
			Destroy (col.gameObject);
			
			transform.FindChild ("Wrench").renderer.enabled = true;

			transform.GetComponent<CycleIt>().enabled=true;

			// The new collider size and offset are applied only after the Large object is picked
			// up.
			transform.GetComponent<BoxCollider> ().size = new Vector3 (20, 4, 2);
			transform.GetComponent<BoxCollider> ().center = new Vector3 (-7, 0, 0);
		}
	}

	void CheckDone(){
		transform.parent.SendMessage("PopUpDone");
	}
}
