/*
 * A clickable key that sends KeyDown with its key string to a receiver, then gives feedback for
 * half a second by hiding its renderer or shrinking to 0.8 scale.
 */
using UnityEngine;
using System.Collections;

public class ComputerLabratorKeyboardPopup : MonoBehaviour {
	public Transform reciever;
	public string key ;
	public bool blinkOnMouseDown = true;
	
	void Start () {
		// Unset fields fall back to the grandparent's Pages child and this object's name.
		if (!reciever){
			reciever = transform.parent.parent.FindChild("Pages");
		}
		if (key == string.Empty){
			key = transform.name;
		}
	}
	
	IEnumerator OnMouseUpAsButton (){
		reciever.SendMessage("KeyDown",key);
		if (blinkOnMouseDown){
			if (renderer) renderer.enabled = false;
			yield return new WaitForSeconds(0.5f);
			if (renderer) renderer.enabled = true;

		}else{
			transform.localScale = Vector3.one*0.8f;
			yield return new WaitForSeconds(0.5f);
			transform.localScale = Vector3.one;
		}
	}
}
