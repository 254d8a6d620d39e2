/*
 * Swipe minigame. SendGestures sends direction hands across to local x 15.5 one at a time, paced
 * by speed and timeBetweenMoves. A hand entering this object's trigger turns Yellow and becomes
 * the target. A press and drag in its direction turns it Green and scores when counting is on. A
 * wrong direction, or letting the hand pass, turns it Red and costs a point. The count fills the
 * status bar, scales the pace through CheckSpeed, and once past 24 sends PopUpDone to the parent.
 */
using UnityEngine;
using System.Collections;

public class WalkManGestureChecker : MonoBehaviour {
	
	public AudioClip sadSong;
	public AudioClip happySong;
	private Transform currentDirection;
	private Transform hands;
	public float speed = 8;
	public float timeBetweenMoves = 2;
	public float speedWaveMultiplier = 1.2f;
	private tk2dClippedSprite statusBar;
	
	private int numberOfCorrectSwipes = 0;
	private Vector3 defaultHandPosition;
	private Vector2 firstTouch;
	private float defaultSpeed;
	private float defaultTime;
	
	private bool isPause = false;
	private bool isMouseDown = false;
	private bool canCountSwipes;
	
	// Use this for initialization
	void Start () {
		// The starting values are kept so CheckSpeed can scale from them and a non-counting swipe
		// can restore them.
		defaultTime = timeBetweenMoves;
		defaultSpeed = speed;

		hands = transform.parent.FindChild( "Hands" );
		statusBar = transform.parent.FindChild("StatusBar/2").GetComponent<tk2dClippedSprite>();
		defaultHandPosition = hands.GetChild(0).localPosition;
		StartCoroutine( SendGestures() );
	}
	
	/// <summary>
	/// Restarts only the hand sender; the count and pace stay as they are.
	/// </summary>
	void ResetState() { StartCoroutine( SendGestures() ); }
	
	IEnumerator SendGestures() {
		// A hand that is still tweening is rerolled every frame until a free one is found.
		int rnd = Random.Range( 0, hands.childCount );
		while( !isPause ) {
			yield return new WaitForSeconds( timeBetweenMoves );
			
			while( hands.GetChild( rnd ).GetComponent<iTween>() != null ) {
				rnd = Random.Range( 0, hands.childCount );
				yield return null;
			}
			
			hands.GetChild( rnd ).localPosition = defaultHandPosition;
			
			// A hand left Green or Red from its last pass has that suffix replaced by Blue before
			// it is sent again.
			if( hands.GetChild( rnd ).GetComponent<tk2dSprite>().CurrentSprite.name.Contains( "Green") ) {
				hands.GetChild( rnd ).GetComponent<tk2dSprite>().SetSprite( hands.GetChild( rnd ).GetComponent<tk2dSprite>().CurrentSprite.name.Remove( hands.GetChild( rnd ).GetComponent<tk2dSprite>().CurrentSprite.name.Length - 5, 5 ) + "Blue" );
			} else if( hands.GetChild( rnd ).GetComponent<tk2dSprite>().CurrentSprite.name.Contains( "Red") ){
				hands.GetChild( rnd ).GetComponent<tk2dSprite>().SetSprite( hands.GetChild( rnd ).GetComponent<tk2dSprite>().CurrentSprite.name.Remove( hands.GetChild( rnd ).GetComponent<tk2dSprite>().CurrentSprite.name.Length - 3, 3 ) + "Blue" );
			}
			
			iTween.MoveTo( hands.GetChild( rnd ).gameObject, iTween.Hash("position", new Vector3( 15.5f, defaultHandPosition.y, defaultHandPosition.z ), "speed", speed,"easetype", iTween.EaseType.linear, "islocal", true ));
			
		}
	}
	
	// Update is called once per frame
	void Update () {
		// The bar fills in 24 steps, so 12 correct swipes show it half full.
		statusBar.ClipRect = new Rect( 0, 0, numberOfCorrectSwipes/24f, 1 );
		
		if( isMouseDown && currentDirection != null) 
		{
			if( Input.touchCount > 0 ) {
				// A swipe registers after more than 10 pixels along one axis with under 9 on the
				// other; right, left, up and down map to 4, 3, 1 and 2.
				if( Input.touches[0].position.x - firstTouch.x > 10 && Mathf.Abs( Input.touches[0].position.y - firstTouch.y ) < 9) {
					CheckSwipe( 4 );
					return;
				}
				if( Input.touches[0].position.x - firstTouch.x < -10 && Mathf.Abs( Input.touches[0].position.y - firstTouch.y ) < 9) {
					CheckSwipe( 3 );
					return;
				}
				if( Mathf.Abs( Input.touches[0].position.x - firstTouch.x ) < 9 && Input.touches[0].position.y - firstTouch.y > 10) {
					CheckSwipe( 1 );
					return;
				}
				if( Mathf.Abs( Input.touches[0].position.x - firstTouch.x ) < 9 && Input.touches[0].position.y - firstTouch.y < -10) {
					CheckSwipe( 2 );
					return;
				}
			} else {
				if( Input.mousePosition.x - firstTouch.x > 10 && Mathf.Abs( Input.mousePosition.y - firstTouch.y ) < 9) {
					CheckSwipe( 4 );
					return;
				}
				if( Input.mousePosition.x - firstTouch.x < -10 && Mathf.Abs( Input.mousePosition.y - firstTouch.y) < 9) {
					CheckSwipe( 3 );
					return;
				}
				if( Mathf.Abs( Input.mousePosition.x - firstTouch.x) < 9 && Input.mousePosition.y - firstTouch.y > 10) {
					CheckSwipe( 1 );
					return;
				}
				if( Mathf.Abs( Input.mousePosition.x - firstTouch.x) < 9 && Input.mousePosition.y - firstTouch.y < -10) {
					CheckSwipe( 2 );
					return;
				}
			}
		}
	}
	
	void CheckSwipe( int direction ) {
		
		// The collider's name is the direction it expects.
		if( currentDirection.name == direction.ToString() ) {
			// With counting off, even a matching swipe resets the count to zero.
			if(canCountSwipes)
				numberOfCorrectSwipes++;
			else {
				numberOfCorrectSwipes = 0;
				speed = defaultSpeed;
				timeBetweenMoves = defaultTime;
			}
				
			CheckSpeed();
			
			currentDirection.GetComponent<tk2dSprite>().SetSprite( currentDirection.GetComponent<tk2dSprite>().CurrentSprite.name.Remove( currentDirection.GetComponent<tk2dSprite>().CurrentSprite.name.Length - 6, 6 ) + "Green" );
			// Clearing the target allows only one swipe per pass.
			currentDirection = null;
			
			// The 25th counted swipe completes the popup, one past a full bar.
			if( numberOfCorrectSwipes > 24) {
				transform.parent.SendMessage( "PopUpDone" );
			}
		} else {
			currentDirection.GetComponent<tk2dSprite>().SetSprite( currentDirection.GetComponent<tk2dSprite>().CurrentSprite.name.Remove( currentDirection.GetComponent<tk2dSprite>().CurrentSprite.name.Length - 6, 6 ) + "Red" );
			numberOfCorrectSwipes--;
			if( numberOfCorrectSwipes < 0) {
				numberOfCorrectSwipes = 0;
			}
			CheckSpeed();
			currentDirection = null;
		}
	}
	
	void OnTriggerEnter( Collider col ) {
		if( col.name == "1" || col.name == "2" || col.name == "3" || col.name == "4" ) {
			// The last four characters, the length of Blue, give way to Yellow; clearing the press
			// flag means a swipe needs a press made after the hand arrived.
			col.GetComponent<tk2dSprite>().SetSprite( col.GetComponent<tk2dSprite>().CurrentSprite.name.Remove( col.GetComponent<tk2dSprite>().CurrentSprite.name.Length - 4, 4 ) + "Yellow" );
			currentDirection = col.transform;
			isMouseDown = false;
		}
	}
	
	void OnTriggerExit( Collider col ) {
		if( col.name == "1" || col.name == "2" || col.name == "3" || col.name == "4" ) {
			currentDirection = null;
			// A hand still Yellow as it leaves was never swiped, so it turns Red and costs a
			// point.
			if( col.GetComponent<tk2dSprite>().CurrentSprite.name.Contains( "Yellow") ) {
				col.GetComponent<tk2dSprite>().SetSprite( col.GetComponent<tk2dSprite>().CurrentSprite.name.Remove( col.GetComponent<tk2dSprite>().CurrentSprite.name.Length - 6, 6 ) + "Red" );
				numberOfCorrectSwipes--;
				if( numberOfCorrectSwipes < 0 ) {
					numberOfCorrectSwipes = 0;
				}
				CheckSpeed();
			}
		}
	}
	
	void CheckSpeed() {
		// Integer division changes the pace every third swipe: 7 swipes give 7/3 = 2, so with the
		// defaults speed becomes 8 × 1.44 = 11.52 and the delay 2 / 1.44 ≈ 1.39.
		speed = defaultSpeed * Mathf.Pow(speedWaveMultiplier, numberOfCorrectSwipes/3 );
		timeBetweenMoves = defaultTime / Mathf.Pow(speedWaveMultiplier, numberOfCorrectSwipes/3 );
	}
	
	void OnMouseDown() {
		isMouseDown = true;
		// The touch position is used when a touch exists; both sources are screen pixels, as
		// Update compares.
		if( Input.touchCount > 0 ) {
			firstTouch = Input.touches[0].position;
		} else {
			firstTouch = Input.mousePosition;
		}
	}
	
	void OnMouseUp() {
		isMouseDown = false;
	}
	
	public void CanCountCorrectSwipes( bool value ) {
		canCountSwipes = value;
		// True selects sadSong and false selects happySong before playback starts.
		if(canCountSwipes)
			transform.GetComponent<AudioSource>().clip = sadSong;
		else
			transform.GetComponent<AudioSource>().clip = happySong;
		
		audio.Play();
	}
}
