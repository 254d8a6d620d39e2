/*
 * When a collider whose parent is named "Value" enters this trigger, its name is parsed as an int
 * and sent as SetValue to the object three parents up.
 */
using UnityEngine;

public class NavigationShakhesPopup : MonoBehaviour {
	void OnTriggerEnter(Collider col) {
		if (col.transform.parent.name == "Value")
			col.transform.parent.parent.parent.SendMessage ("SetValue", int.Parse(col.name));
	}
}
