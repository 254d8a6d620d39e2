/*
 * Counts CorrectNumber colliders inside this trigger; when the fifth enters, it waits 1.5 seconds
 * and sends PopUpDone to the parent.
 */
using UnityEngine;
using System.Collections;

public class CheckDoneDoorLockShakhes : MonoBehaviour {
	int count;
	IEnumerator OnTriggerEnter (Collider col)
	{
		if(col.name == "CorrectNumber")
		{
			count ++;

			if(count == 5)
			{
				yield return new WaitForSeconds(1.5f);	
				transform.parent.SendMessage("PopUpDone");

			}
		}
	}
	void OnTriggerExit (Collider col)
	{
		if(col.name == "CorrectNumber")
		{
			count --;			
		}
	}
}
