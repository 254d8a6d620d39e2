/*
 * Marks this piece done while it touches a non-"Link" collider of its own name, and asks the
 * grandparent to check all pieces on each such entry.
 */
using UnityEngine;

public class ChainLocalCheckPopup : MonoBehaviour 
{
	public bool isDone;
	public bool isInCollide;

	void Start () 
	{
		isDone = false;
	}

	void OnTriggerEnter( Collider col)
	{
		if( col.name != "Link")
		{
			isInCollide = true;
			if (col.name == transform.name)
				isDone = true;
			transform.parent.parent.SendMessage("CheckDone" );
		}
	}

	void OnTriggerExit( Collider col)
	{
		if( col.name != "Link")
			isDone = isInCollide = false;
	}
}
