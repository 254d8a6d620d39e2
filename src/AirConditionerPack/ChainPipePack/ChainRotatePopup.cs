/*
 * Turns a popup piece a quarter turn per click and tracks whether it sits in place, shown by a red
 * or green Status sprite. Its child colliders stay off until the PopUp two levels up reports
 * Unfinised. CheckDone, once run, marks the piece done unless a touching child is not done, then
 * asks the parent to re-check.
 */
using UnityEngine;
using System.Collections;

public class ChainRotatePopup : MonoBehaviour {
	float rotateTo;

	public bool isDone;
	Transform colliders;
	IEnumerator Start (){
		rotateTo = transform.eulerAngles.z;
		
		colliders = transform.FindChild("Colliders");
		
		colliders.gameObject.SetActive(true);
		
		transform.FindChild("Status").GetComponent<tk2dSprite>().color = Color.red;
		
		isDone = false;
		
		for (int i=0 ; i<colliders.childCount ; i++){
			colliders.GetChild(i).collider.enabled = false;
		}
		
		
		// Polls every 0.2 s, so colliders cannot register contacts while the popup is still in
		// another state.
		while (transform.parent.parent.GetComponent<PopUp>().popUpState != PopUp.PopupState.Unfinised){
			yield return new  WaitForSeconds(0.2f);
		}
		
		for (int i=0 ; i<colliders.childCount ; i++){
			colliders.GetChild(i).collider.enabled = true;
		}
		
		transform.rigidbody.WakeUp();
	}
	private void OnMouseUpAsButton (){
		// Steps from the stored target rather than the live angle, so a click during a tween still
		// lands on a quarter turn, e.g. 270 gives (270+90)%360 = 0.
		rotateTo = (rotateTo + 90)%360;
		iTween.RotateTo(gameObject,new  Vector3(0,0,rotateTo),0.5f);
		MonoBehaviourSingleton<SoundSystem>.Instance.PlaySFX(Identity.GetObject("ChainPopup").transform,"Elevator/charkhandanesafheyerangi");
		
	}
	
	IEnumerator CheckDone(){
		
		yield return new  WaitForSeconds(0.1f);
		
		isDone = true;
		for (int i=0 ; i<colliders.childCount ; i++){
			// Only children that are touching and not done block completion, so a piece with no
			// touching child counts as done.
			if (colliders.GetChild(i).GetComponent<ChainLocalCheckPopup>().isInCollide && !colliders.GetChild(i).GetComponent<ChainLocalCheckPopup>().isDone){
				isDone = false;
			}
		}
		UpdateStatus();
		if (isDone){
			transform.parent.SendMessage("CheckDone");
		}
	}
	
	void UpdateStatus (){
		if (isDone){
			transform.FindChild("Status").GetComponent<tk2dSprite>().color = Color.green;
		}else{
			transform.FindChild("Status").GetComponent<tk2dSprite>().color = Color.red;
		}
	}
}
