/*
 * While the popup two levels up is Unfinised, a collider named Charkh plus one character forces
 * the dragged parent to release and return, and one named JobDone locks dragging and sends
 * PopUpDone after a second.
 */
using UnityEngine;
using System.Collections;

public class DoorSoozanPopup : MonoBehaviour {
	IEnumerator OnTriggerEnter(Collider col)
	{
		if(col.name.Substring(0,col.name.Length-1) == "Charkh" && transform.parent.parent.GetComponent<PopUp>().popUpState==PopUp.PopupState.Unfinised)
		{   
			transform.parent.GetComponent<DragAndDropInPopUP>().SendMessage("OnMouseUp");
		}
		if(col.name == "JobDone" && transform.parent.parent.GetComponent<PopUp>().popUpState==PopUp.PopupState.Unfinised)
		{   
			transform.parent.GetComponent<DragAndDropInPopUP>().enabled = false;
			yield return new WaitForSeconds(1);
			transform.parent.parent.GetComponent<PopUp>().SendMessage("PopUpDone");   
		}

	}
}
