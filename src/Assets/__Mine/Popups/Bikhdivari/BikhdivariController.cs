/*
 * Runs a coin-throwing contest in which the player's red coin and a computer-thrown blue coin are
 * launched with rigidbody forces, and the coin further left wins the throw. Two clicks drive the
 * player's throw: the first stops the swinging aghrabe to fix the direction, and the second reads
 * the pulsing power bar and launches. OnMouseDown then runs the rest of the throw as a coroutine:
 * hand animations, the blue throw with round-dependent randomness, scoring, and resetting both
 * coins. Three throw wins raise the round, and PopUpDone is sent after round three; three losses
 * send PopUpFail.
 */
using UnityEngine;
using System.Collections;

public class BikhdivariController : MonoBehaviour 
{
	public float forcePower = 3000;
	public float rotateSpeed = 30;
	public float powerSpeed = 1;
	/// <summary>
	/// isAghrabe and isPower together give the input phase: aiming, powering, or (both false) a
	/// throw sequence is running and clicks are ignored.
	/// </summary>
	private bool isAghrabe = true;
	private Vector3 coinStartPosition; 

	private Transform aghrabe;
	private Transform power;
	private Transform coinRed;
	private Transform coinBlue;
	private Transform hands;

	private tk2dSprite redScore;
	private tk2dSprite blueScore;

	private int redWins;
	private int blueWins;
	private bool isPower;

	public int round = 1;

	void SetRound(int roundValue)
	{
		round = roundValue;

		// Clamped so the Lot sprite name stays within Lot1 to Lot3, e.g. SetRound(5) shows "Lot3".
		round = Mathf.Clamp(round , 1 , 3);
		transform.parent.FindChild("Lot").GetComponent<tk2dSprite>().SetSprite("Lot" + round);
	}

	void Start () 
	{
		aghrabe = transform.parent.FindChild ("Aghrabe");
		hands = transform.parent.FindChild ("Hands");
		power = transform.parent.FindChild ("Power");
		coinRed = transform.parent.FindChild ("CoinRed");
		coinBlue = transform.parent.FindChild ("CoinBlue");
		redScore = transform.parent.FindChild ("ScoreRed").GetComponent<tk2dSprite>();
		blueScore = transform.parent.FindChild ("ScoreBlue").GetComponent<tk2dSprite>();
		coinBlue.gameObject.SetActive (false);
		// The red coin's start position is also the resting point for the blue coin and the height
		// target for the hands' return.
		coinStartPosition = coinRed.localPosition;

		// Raised far above the rigidbody default so the spin set at launch (up to 50 rad/s) is not
		// cut down.
		coinRed.rigidbody.maxAngularVelocity = 5000;
		coinBlue.rigidbody.maxAngularVelocity = 5000;
		
		SetRound(round);
	}

	void ResetState ()
	{
		// Returns to the aiming phase without touching scores or round.
		coinRed.rigidbody.isKinematic = coinBlue.rigidbody.isKinematic = true;
		coinRed.localPosition = coinStartPosition;
		coinBlue.gameObject.SetActive (false);
		isAghrabe = true;
	}

	void Update () 
	{
		// PingPong over 0..50 plus 20 sweeps the aghrabe between 20 and 70 degrees; with
		// rotateSpeed 30 one sweep takes about 1.7 s. The power bar's clip height pulses between 0
		// and 1 the same way.
		if (isAghrabe)
			aghrabe.eulerAngles = new Vector3(0 , 0 , Mathf.PingPong(Time.time * rotateSpeed, 50) + 20);
		else if (isPower) 
			power.GetComponent<tk2dClippedSprite>().ClipRect = new Rect(0 , 0 , 1 , Mathf.PingPong(Time.time * powerSpeed, 1));

		// The sign of up.y becomes -1 once a spinning coin turns more than 90 degrees, so its y
		// scale flips and the sprite is drawn mirrored for that half of the turn.
		coinBlue.localScale = new Vector3(1 , Mathf.Sign(coinBlue.up.y) * 1 , 1);
		coinRed.localScale = new Vector3(1 , Mathf.Sign(coinRed.up.y) * 1 , 1);
	}

	IEnumerator OnMouseDown ()
	{
		if (isAghrabe) {
			isAghrabe = false;
			isPower = true;
		} 
		else if (isPower) {
			isAghrabe = isPower = false;
			coinRed.rigidbody.isKinematic = false;
			// Spin uses the raw bar height (0 to 1, so up to 50 rad/s), while the force below uses
			// the clamped value.
			coinRed.rigidbody.angularVelocity = new Vector3 (0, 0, 50 * power.GetComponent<tk2dClippedSprite>().ClipRect.height);
			
			float powerAmount = power.GetComponent<tk2dClippedSprite>().ClipRect.height;
			
			// Example: a bar height of 0.3 is raised to 0.5, giving a force of 3000 * 0.5 = 1500
			// along the aghrabe's up axis; a full bar gives 3000.
			powerAmount = Mathf.Clamp(powerAmount , .5f , 1);

			coinRed.rigidbody.AddForce (aghrabe.up * forcePower * powerAmount);

			hands.GetComponent<tk2dSprite>().SetSprite("Bhand1");
			yield return new WaitForSeconds (1.0f);
			iTween.MoveTo (hands.gameObject, iTween.Hash ("y", -8, "time", .5f, "islocal", true, "easetype", iTween.EaseType.easeOutSine));
			yield return new WaitForSeconds (.6f);
			// Hand sprite names depend on the round, e.g. round 1 uses "N0hand0" and then
			// "N0hand1".
			hands.GetComponent<tk2dSprite>().SetSprite("N" + (round - 1) + "hand0");
			iTween.MoveTo (hands.gameObject, iTween.Hash ("y", coinStartPosition.y - 1, "time", .5f, "islocal", true, "easetype", iTween.EaseType.easeOutSine));
			coinBlue.gameObject.SetActive (true);
			// The blue coin rises from local y -7 to the start height over 0.5 s, alongside the
			// hands.
			coinBlue.localPosition = new Vector3 (coinBlue.localPosition.x, -7, coinBlue.localPosition.z); 
			iTween.MoveTo (coinBlue.gameObject, iTween.Hash ("y", coinStartPosition.y, "time", .5f, "islocal", true, "easetype", iTween.EaseType.easeOutSine));
			yield return new WaitForSeconds (1.5f);
			float rndPower;
			float rndAngle;
			
			// Later rounds narrow both ranges: round 1 draws power 0.5 to 1 and angle 30 to 65
			// degrees, while round 3 draws only 0.85 to 0.98 and 40 to 50, so the blue throw gets
			// more consistent.
			if(round == 1)
			{
				rndPower = Random.Range(.5f , 1.0f);
				rndAngle = Random.Range(30f , 65f) * Mathf.PI / 180.0f;
			}
			else if(round == 2)
			{
				rndPower = Random.Range(.7f , 1.0f);
				rndAngle = Random.Range(33f , 57f) * Mathf.PI / 180.0f;
			}
			else
			{
				rndPower = Random.Range(.85f , .98f);
				rndAngle = Random.Range(40f , 50f) * Mathf.PI / 180.0f;
			}
			
			coinBlue.rigidbody.isKinematic = false;
			coinBlue.rigidbody.angularVelocity = new Vector3 (0, 0, 50 * rndPower);
			// The direction (-cos, sin) points up and to the left; at 45 degrees it is about
			// (-0.71, 0.71), scaled by forcePower * rndPower, e.g. 3000 * 0.9 = 2700.
			coinBlue.rigidbody.AddForce (new Vector2 (-Mathf.Cos(rndAngle), Mathf.Sin(rndAngle)) * forcePower * rndPower);
			hands.GetComponent<tk2dSprite>().SetSprite("N" + (round - 1) + "hand1");
			// Both coins get three seconds to settle before their positions are compared.
			yield return new WaitForSeconds (3);

			// The smaller x wins the throw, and a tie goes to red.
			if( coinRed.position.x <= coinBlue.position.x)
				redWins ++;
			else 
				blueWins ++;
			
			// Score sprites are named by the plain number, so scores show as "0" up to "3".
			redScore.SetSprite(redWins.ToString());
			blueScore.SetSprite(blueWins.ToString());

			if( redWins >= 3)
			{
				// Round can reach 4 here; the Lot sprite is only updated while it is 3 or less,
				// and a round above 3 ends the popup with PopUpDone.
				round ++;
				transform.parent.FindChild ("Won").renderer.enabled = true;
				yield return new WaitForSeconds (1);
				transform.parent.FindChild ("Won").renderer.enabled = false;

				if(round <=3)
					transform.parent.FindChild("Lot").GetComponent<tk2dSprite>().SetSprite("Lot" + round);
				redWins = blueWins = 0 ;
				
				redScore.SetSprite(redWins.ToString());
				blueScore.SetSprite(blueWins.ToString());
				if(round > 3)
					transform.parent.SendMessage("PopUpDone");
			}
			else if (blueWins >= 3)
			{
				transform.parent.FindChild ("Lost").renderer.enabled = true;
				yield return new WaitForSeconds (1);
				transform.parent.FindChild ("Lost").renderer.enabled = false;
				yield return new WaitForSeconds (1);
				redWins = blueWins = 0 ;
				
				redScore.SetSprite(redWins.ToString());
				blueScore.SetSprite(blueWins.ToString());
				// After a loss only the scores reset; the round is kept.
				transform.parent.SendMessage("PopUpFail");
			}
			
			// The reset below runs after every throw, including one that just ended the popup.
			coinRed.rigidbody.isKinematic = true;
			coinRed.eulerAngles = Vector3.zero;
			coinBlue.rigidbody.isKinematic = true;
			coinBlue.localPosition = coinStartPosition;
			coinBlue.eulerAngles = Vector3.zero;
			coinBlue.gameObject.SetActive (false);
			iTween.MoveTo (hands.gameObject, iTween.Hash ("y", -8, "time", .5f, "islocal", true, "easetype", iTween.EaseType.easeOutSine));
			yield return new WaitForSeconds (.6f);
			hands.GetComponent<tk2dSprite>().SetSprite("Bhand0");
			iTween.MoveTo (hands.gameObject, iTween.Hash ("y", coinStartPosition.y - 1, "time", .5f, "islocal", true, "easetype", iTween.EaseType.easeOutSine));
			coinRed.gameObject.SetActive (true);
			coinRed.localPosition = new Vector3 (coinStartPosition.x, -7, coinStartPosition.z);
			iTween.MoveTo (coinRed.gameObject, iTween.Hash ("y", coinStartPosition.y, "time", .5f, "islocal", true, "easetype", iTween.EaseType.easeOutSine));
			yield return new WaitForSeconds (.7f);
			coinRed.localPosition = coinStartPosition;
			// Re-enabling the aiming phase last keeps clicks ignored until the coins and hands are
			// back in place.
			isAghrabe = true;
		}
	}
}
