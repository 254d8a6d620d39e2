/*
 * Clicking disables the collider and plays Daman2Chatr; each item then moves up a level, except
 * the last under its parent, which waits a second, combines with Gereh and sends PopUpDone.
 */
using UnityEngine;
using System.Collections;

public class Daman2Chatr : MonoBehaviour {
	
	
	IEnumerator OnMouseDown()
	{
		collider.enabled = false;
		transform.GetComponent<tk2dSpriteAnimator>().Play("Daman2Chatr");
		if(transform.parent.childCount<=1)
		{
			yield return new WaitForSeconds(1);
			PopUp.CheckCombine (transform.parent.parent.FindChild("Gereh"),transform, "InvChatr");
			transform.parent.parent.SendMessage("PopUpDone");
		}
		else
		{
			transform.parent = transform.parent.parent;
		}

	}
}
