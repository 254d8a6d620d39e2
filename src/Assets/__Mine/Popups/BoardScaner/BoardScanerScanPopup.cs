/*
 * Lets the player drag a scanner over a board of cards that flip every few seconds, lighting it
 * red or green by the name of the card under it. BoardRotate loops forever: every 3.1 s it spins
 * each card, swaps all sprites to the next of three sets and renames the Main card so it reads
 * "Main" in only one set. The trigger handlers share lastCol and isTriggerEnter so that one scan
 * runs per contact. A scan of "Main" slides the paper out and sends PopUpDone.
 */
using UnityEngine;
using System.Collections;

public class BoardScanerScanPopup : MonoBehaviour 
{
	private Transform boardCards;
	private int boardRotateCounter;
	private bool isTriggerEnter;
	private Transform lastCol;

	void Start () 
	{
		boardCards = transform.parent.FindChild ("Board");
		StartCoroutine (BoardRotate ());
	}

	void ResetState () { StartCoroutine (BoardRotate ()); }

	IEnumerator BoardRotate()
	{
		while (true) 
		{
			// Clearing isTriggerEnter each cycle lets a scanner left on one card scan it again
			// after the cards change.
			boardRotateCounter ++;
			isTriggerEnter = false;
			yield return new WaitForSeconds (3);
			transform.parent.SendMessage("PlaySound" , "Rotate" , SendMessageOptions.DontRequireReceiver);
			for( int a = 0 ; a < boardCards.childCount ; a++)
			{
				// 1081.055 degrees is about three full turns on x in 0.6 s; the sprite swap 0.1 s
				// later lands while the cards are still turning.
				iTween.RotateAdd (boardCards.GetChild(a).gameObject , new Vector3(1081.055f , 0 , 0) , .6f);
			}
			yield return new WaitForSeconds (.1f);
			for( int a = 0 ; a < boardCards.childCount ; a++)
			{
				// Sprite names join the set number and the card index, e.g. counter 4 on the first
				// child gives "2" + "1" = "21".
				boardCards.GetChild(a).GetComponent<tk2dSprite>().SetSprite( (boardRotateCounter % 3 + 1) + (a + 1).ToString());

				if( boardCards.GetChild(a).name.Contains("Main") )
				{
					// The name is "Main" only when counter % 3 == 2, the same cycles that show set
					// 3; otherwise "Main_" scans as wrong.
					if( (boardRotateCounter + 1) % 3 == 0)
						boardCards.GetChild(a).name = "Main";
					else 
						boardCards.GetChild(a).name = "Main_";
				}
			}
		}
	}

	void OnTriggerEnter( Collider col)
	{
		lastCol = col.transform;
	}

	IEnumerator OnTriggerStay( Collider col)
	{
		// Unity calls OnTriggerStay every physics step; this flag lets only the first call start a
		// scan, and OnTriggerExit or BoardRotate clearing it stops a running scan at its next
		// check.
		if (!isTriggerEnter) {
			isTriggerEnter = true;
			transform.FindChild("Sprite").FindChild("Light").GetComponent<tk2dSprite>().SetSprite("Scanner idle");
			// Comparing with lastCol makes the scan react only to the collider most recently
			// entered.
			if( lastCol && col.transform == lastCol )
			{
				iTween.MoveTo(transform.FindChild("Sprite/Line").gameObject , iTween.Hash("time" , .3f , "islocal" , true , "y" , 8 ,  "easetype" , iTween.EaseType.easeOutSine));
				yield return new WaitForSeconds(.3f);
				if( !isTriggerEnter)
					yield break;
				iTween.MoveTo(transform.FindChild("Sprite/Line").gameObject , iTween.Hash("time" , .3f , "islocal" , true , "y" , 1.5f ,  "easetype" , iTween.EaseType.easeOutSine));
				yield return new WaitForSeconds(.3f);
			}
			if( !isTriggerEnter)
				yield break;
			if( lastCol && col.transform == lastCol )
			{
				if( col.name == "Regular" || col.name == "Main_")
				{
					transform.parent.SendMessage("PlaySound" , "Wrong");
					transform.FindChild("Sprite").FindChild("Light").GetComponent<tk2dSprite>().SetSprite("Scanner Red");
				}
				if( col.name == "Main")
				{
					transform.parent.SendMessage("PlaySound" , "Correct");
					transform.FindChild("Sprite").FindChild("Light").GetComponent<tk2dSprite>().SetSprite("Scanner Green");
					transform.parent.SendMessage("PlaySound" , "Paper Out");
					iTween.MoveAdd (transform.parent.FindChild ("Front/Paper").gameObject, new Vector3 (0, -3, 0), 1);
					float t = .3f;
					// Each pass shortens the sweep by 0.05 s, so the five sweeps take 0.25, 0.2,
					// 0.15, 0.1 and 0.05 s each way.
					for( int a = 0 ; a < 5 ; a++)
					{
						t -= .05f;
						iTween.MoveTo(transform.FindChild("Sprite/Line").gameObject , iTween.Hash("time" , t , "islocal" , true , "y" , 8 ,  "easetype" , iTween.EaseType.easeOutSine , "loop" , true));
						yield return new WaitForSeconds(t);
						iTween.MoveTo(transform.FindChild("Sprite/Line").gameObject , iTween.Hash("time" , t , "islocal" , true , "y" , 1.5f ,  "easetype" , iTween.EaseType.easeOutSine));
						yield return new WaitForSeconds(t);
					}
					yield return new WaitForSeconds(1);
					transform.GetComponent<DragAndDropInPopUP>().enabled = false;
					iTween.Stop(gameObject);
					transform.parent.SendMessage("PopUpDone");
					transform.GetComponent<DragAndDropInPopUP>().enabled = false;
				}
			}
		}
	}

	void OnTriggerExit(  )
	{
		lastCol = null;
		// Leaving a card cancels the line tween and snaps the line back to its rest height of 1.5.
		iTween.Stop (transform.FindChild ("Sprite/Line").gameObject);
		transform.FindChild ("Sprite/Line").localPosition = new Vector3 (0, 1.5f, .05f);
		isTriggerEnter = false;
		transform.FindChild("Sprite").FindChild("Light").GetComponent<tk2dSprite>().SetSprite("Scanner idle");
	}
}
