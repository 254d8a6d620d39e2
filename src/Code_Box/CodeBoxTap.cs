/*
 * Sends this cell to Tap on the great-grandparent's Button child when clicked.
 */
using UnityEngine;

public class CodeBoxTap : MonoBehaviour {
	void OnMouseUpAsButton (){
		transform.parent.parent.parent.FindChild("Button").SendMessage("Tap",transform);
	}
}
