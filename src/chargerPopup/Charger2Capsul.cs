/*
 * When an object named Capsul enters the trigger, passes both to PopUp.CheckCombine, stops
 * dragging, snaps to the capsule and reports PopUpDone after 1 s.
 */
using UnityEngine;
using System.Collections;

public class Charger2Capsul : MonoBehaviour {
	IEnumerator OnTriggerEnter(Collider col) {
		if (col.name=="Capsul") {
			PopUp.CheckCombine(transform,col.transform,"InvChargerGun");
			transform.parent.GetComponent<DragAndDropInPopUP>().enabled=false;			
			transform.parent.position = col.transform.position;
			yield return new WaitForSeconds(1f);	
			transform.parent.parent.parent.SendMessage("PopUpDone");
			}
		}
}
