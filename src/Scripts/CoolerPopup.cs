/*
 * Reacts to a piece reporting done: the last remaining piece finishes the popup by moving Cooler
 * down 36 units over 3 s, removing an inventory item, notifying the scene and then destroying
 * Cooler. Earlier pieces just fade and disappear.
 */
using UnityEngine;
using System.Collections;

public class CoolerPopup : MonoBehaviour {
	void CheckDone (Transform sender){
		StartCoroutine(DestroyAndCheckDone());
	}
	
	IEnumerator DestroyAndCheckDone () {
		
		if (transform.parent.childCount<2){
			transform.GetComponent<CycleIt>().SendMessage("OnMouseUp");
			transform.GetComponent<FadeTween>().FadeIn(1); 
			iTween.MoveAdd( transform.parent.parent.FindChild("Cooler").gameObject , new Vector3(0 , -36 , 0) , 3);
			MonoBehaviourInstance<Inventory>.Instance.DeleteItem("Pichgooshti");
			MonoBehaviourInstance<GameController>.Instance.Scene.SendMessage("AirDuctPopupDone" , GameObject.Find("Cooler").transform);
			yield return new WaitForSeconds(3);
			Destroy(transform.parent.parent.FindChild("Cooler").gameObject);
			transform.parent.parent.SendMessage("OnMouseUpAsButton");
		}else{
			transform.GetComponent<FadeTween>().FadeIn(1); 
			transform.GetComponent<CycleIt>().SendMessage("OnMouseUp");
			// Reparenting drops it from the parent's children at once, so the next piece's count
			// check already sees one fewer.
			transform.parent = transform.parent.parent;
			Destroy(gameObject,1);
		}
	}
}
