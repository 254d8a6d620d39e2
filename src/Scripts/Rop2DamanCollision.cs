/*
 * When this child's trigger meets Gereh, it stops the parent's tween and dragging, disables its
 * collider, shows Gereh and places the parent 0.1 past it in z. The container's last piece then
 * waits a second, combines and sends PopUpDone; earlier ones move up a level, lowering the count.
 */
using UnityEngine;
using System.Collections;

public class Rop2DamanCollision : MonoBehaviour {

	IEnumerator OnTriggerEnter(Collider col)
	{
		if(col.name == "Gereh")
		{
			iTween.Stop(transform.parent.gameObject);
			transform.parent.GetComponent<DragAndDropInPopUP>().enabled = false;
			transform.collider.enabled = false;
			col.renderer.enabled = true;
			if(transform.parent.parent.childCount<=1)
			{
				transform.parent.position = new Vector3(col.transform.position.x,col.transform.position.y,col.transform.position.z+.1f);
				yield return new WaitForSeconds(1);
				PopUp.CheckCombine(col.transform, transform, MonoBehaviourInstance<Inventory>.Instance.CombineMonologueCode);
				transform.parent.parent.parent.SendMessage("PopUpDone");
			}
			else
			{
				transform.parent.parent = transform.parent.parent.parent;
				transform.parent.position = new Vector3(col.transform.position.x,col.transform.position.y,col.transform.position.z+.1f);
			}
		}
	}
}
