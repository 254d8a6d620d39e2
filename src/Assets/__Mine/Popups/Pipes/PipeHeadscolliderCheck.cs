/*
 * Tracks which pipe heads carry flow from the source pipe, and finishes the popup when all five
 * fuses are connected. A head marks itself connected, along with its paired end named "1" or "2",
 * when it stays touching a connected head, and it lights its sprite. Any loss of contact clears
 * every non-source head and lets the chain rebuild from the source through further trigger stays.
 * The static pipeLink2Fuse list is created by the FuseCol head, filled by the heads under the pipe
 * named "11", and shared by all instances.
 */
using UnityEngine;
using System.Collections;

public class PipeHeadscolliderCheck : MonoBehaviour 
{
	private PipeHeadscolliderCheck otherColScript;
	private PipeHeadscolliderCheck connectedWire;
	public static BetterList<PipeHeadscolliderCheck> pipeLink2Fuse;
	public bool isConnect2Source;
	private static bool localLock;
	private static bool lockTriggerStay;
	private static bool lockTriggerExit;

	void Start () 
	{
		if( transform.name == "FuseCol")
		{
			// Created here and filled later by CheckDone, whose half-second wait lets this Start
			// run first.
			pipeLink2Fuse = new BetterList<PipeHeadscolliderCheck>();
		}

		if( transform.name == "1")
			otherColScript = transform.parent.FindChild("2").GetComponent<PipeHeadscolliderCheck>();
		else if( transform.name == "2")
			otherColScript = transform.parent.FindChild("1").GetComponent<PipeHeadscolliderCheck>();
		if( transform.parent.name == "11")
			StartCoroutine( CheckDone());

	}

	void ResetState () { if( transform.parent.name == "11") StartCoroutine( CheckDone()); }

	IEnumerator CheckDone()
	{
		yield return new WaitForSeconds(.5f);
		if( transform.parent.name == "11" )
		{
			// Takes one head from each pipe: the first child when it is the FuseCol, otherwise the
			// first child of the first child.
			for( int a = 0 ; a < transform.parent.parent.childCount ; a++)
			{
				if( transform.parent.parent.GetChild(a).GetChild(0).name == "FuseCol")
					pipeLink2Fuse.Add(transform.parent.parent.GetChild(a).GetChild(0).GetComponent<PipeHeadscolliderCheck>());
				else
					pipeLink2Fuse.Add(transform.parent.parent.GetChild(a).GetChild(0).GetChild(0).GetComponent<PipeHeadscolliderCheck>());
			}
		}
		
		// The five fuses are fixed by the names of their pipes; each is polled every 0.5 s.
		PipeHeadscolliderCheck fuse1 = transform.parent.parent.FindChild ("14").GetChild (0).GetComponent<PipeHeadscolliderCheck> ();
		PipeHeadscolliderCheck fuse2 = transform.parent.parent.FindChild ("18").GetChild (0).GetComponent<PipeHeadscolliderCheck> ();
		PipeHeadscolliderCheck fuse3 = transform.parent.parent.FindChild ("33").GetChild (0).GetComponent<PipeHeadscolliderCheck> ();
		PipeHeadscolliderCheck fuse4 = transform.parent.parent.FindChild ("73").GetChild (0).GetComponent<PipeHeadscolliderCheck> ();
		PipeHeadscolliderCheck fuse5 = transform.parent.parent.FindChild ("68").GetChild (0).GetComponent<PipeHeadscolliderCheck> ();

		while( !fuse1.isConnect2Source || !fuse2.isConnect2Source || !fuse3.isConnect2Source || !fuse4.isConnect2Source || !fuse5.isConnect2Source ) 
		{
			yield return new WaitForSeconds(.5f);
		}

		yield return new WaitForSeconds(1);
		transform.parent.parent.parent.SendMessage ("PopUpDone");
	}

	void OnTriggerStay( Collider col)
	{
		// Heads under pipe "11" are never changed here, so they stay as the flow's starting point.
		if( !isConnect2Source && !lockTriggerStay && !localLock)
		{
			if( transform.parent.name != "11" )
			{
				localLock = true;
				connectedWire = col.GetComponent<PipeHeadscolliderCheck>();
				if( connectedWire && connectedWire.isConnect2Source && !lockTriggerStay)
				{
					isConnect2Source = true;
					if( otherColScript)
						otherColScript.isConnect2Source = true;
					// The Contains check makes sure " Light" is appended only once across repeated
					// stays. FuseCol heads light their parent's sprite; heads under a WireCollider
					// light their grandparent's.
					if( transform.name == "FuseCol" && !transform.parent.GetComponent<tk2dSprite>().CurrentSprite.name.Contains("Light"))
						transform.parent.GetComponent<tk2dSprite>().SetSprite(transform.parent.GetComponent<tk2dSprite>().CurrentSprite.name + " Light");
					else if( transform.parent.name == "WireCollider" && !transform.parent.parent.GetComponent<tk2dSprite>().CurrentSprite.name.Contains("Light"))
						transform.parent.parent.GetComponent<tk2dSprite>().SetSprite(transform.parent.parent.GetComponent<tk2dSprite>().CurrentSprite.name + " Light");
				}
				localLock = false;
			}
		}
	}

	IEnumerator OnTriggerExit( Collider col)
	{
		if ( isConnect2Source && !lockTriggerExit ) 

		{
			BetterList<PipeHeadscolliderCheck> connectedPipesList = new BetterList<PipeHeadscolliderCheck> ();

			// lockTriggerStay blocks new connections while every non-source head in the list is
			// cleared.
			lockTriggerStay = true;
			foreach (PipeHeadscolliderCheck p in pipeLink2Fuse) 
			{
				if (p.transform.parent.name != "11" && p.isConnect2Source)
				{
					p.isConnect2Source = false;
					if (p.otherColScript)
						p.otherColScript.isConnect2Source = false;
					connectedPipesList.Add (p);
				}
			}

			lockTriggerStay = false;

			// After 0.7 s, heads that reconnected by touching a connected neighbour keep their
			// light; only those still disconnected drop " Light".
			yield return new WaitForSeconds (.7f);
			foreach (PipeHeadscolliderCheck p in pipeLink2Fuse) {
				if (p.transform.parent.name != "11"&& !p.isConnect2Source) {
					
					if (p.transform.name == "FuseCol") {
						p.transform.parent.GetComponent<tk2dSprite> ().SetSprite (p.transform.parent.GetComponent<tk2dSprite> ().CurrentSprite.name.Replace (" Light", string.Empty));
					} else {
						p.transform.parent.parent.GetComponent<tk2dSprite> ().SetSprite (p.transform.parent.parent.GetComponent<tk2dSprite> ().CurrentSprite.name.Replace (" Light", string.Empty));
					}
				}
			}
			lockTriggerExit = false;
		}
	}
}
