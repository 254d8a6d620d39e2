/*
 * Sends PopUpDone one second after every child's ChainRotatePopup reports isDone. The check runs
 * each time CheckDone is called while the popup is Unfinised, and isLock stops a second send.
 */
using UnityEngine;
using System.Collections;

public class ChainCheckAllDonePopup : MonoBehaviour 
{
	private bool isLock;

	void CheckDone()
	{
		if( transform.parent.GetComponent<PopUp>().popUpState != PopUp.PopupState.Unfinised)
			return;
		if( isLock )
			return;
		isLock = true;
		for( int a = 0 ; a < transform.childCount ; a++)
		{
			if( !transform.GetChild(a).GetComponent<ChainRotatePopup>().isDone)
			{
				isLock = false;
				return;
			}
		}
		StartCoroutine( SendDone());
	}

	IEnumerator SendDone()
	{
		yield return new WaitForSeconds(1);
		transform.parent.SendMessage ("PopUpDone"); 
	}
}
