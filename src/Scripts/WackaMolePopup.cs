/*
 * Whack-a-mole minigame. WackMole repeatedly places this object over a random hole of the current
 * wave and makes it clickable only while the out_and_in animation plays. A click sets a flag that
 * Update consumes to count hits. Every third hit advances the wave: RunHitAnim plays the
 * hard-damage animation and RunNextWave scrolls the next wave in. After the third wave, SendDone
 * sends PopUpDone to the parent. Two pause flags hold the spawn loop during hits and wave changes,
 * and each new wave speeds everything up by speedMultiplier.
 */
using UnityEngine;
using System.Collections;

public class WackaMolePopup : MonoBehaviour {
	private Transform wavesTransform;
	public float speedMultiplier = 1.4f;
	
	private int wave = 1;
	private int hitCount;
	float time = 1f;
	private bool isHit;
	private bool isPausedByWave;
	private bool isPausedByHit;
	private GameObject wavesAtStart;
	
	
	// Use this for initialization
	void Start () {
		wavesTransform = transform.parent.FindChild( "Waves" );
		wavesAtStart = (GameObject)Instantiate( wavesTransform.gameObject ); // The waves a reopened game starts over with
		wavesAtStart.SetActive( false );
		StartCoroutine( WackMole() );
	}
	
	// A reopened game starts over: the waves as they were at the start, wave 1, no hits, the first speed
	void ResetState() {
		// The stored clone stays inactive; each reset copies it again and gives the copy the old
		// waves' parent and local placement.
		Transform waves = ((GameObject)Instantiate( wavesAtStart )).transform;
		waves.parent = wavesTransform.parent;
		waves.localPosition = wavesTransform.localPosition;
		waves.localScale = wavesTransform.localScale;
		Destroy( wavesTransform.gameObject );
		wavesTransform = waves;
		waves.gameObject.SetActive( true );
		wave = 1;
		hitCount = 0;
		time = 1f;
		transform.GetChild(0).GetComponent<SkeletonAnimation>().state.TimeScale = 1f;
		isPausedByWave = isPausedByHit = false;
		StartCoroutine( WackMole() );
	}
	
	IEnumerator WackMole(){
		while( true ) {
			// Spawning waits, checking every half second, while a hit or a wave change is playing.
			while( isPausedByWave || isPausedByHit ) {
				yield return new WaitForSeconds( 0.5f );
			}
			yield return new WaitForSeconds( 1f );
			// Any of the current wave's holes can be picked, since the integer upper bound is
			// exclusive.
			int rnd = Random.Range( 0, wavesTransform.FindChild( wave.ToString() ).FindChild( "Holes" ).childCount );
			transform.localPosition = wavesTransform.FindChild( wave.ToString() ).FindChild( "Holes" ).GetChild(rnd).localPosition;
			
			GetComponent<BoxCollider>().enabled = true;
			transform.GetChild(0).GetComponent<SkeletonAnimation>().state.SetAnimation(1, "out_and_in", false);
			// The wait is the clip length divided by TimeScale, so a 2-second clip at 1.4 lasts
			// about 1.43 seconds.
			yield return new WaitForSeconds( transform.GetChild(0).GetComponent<SkeletonAnimation>().skeleton.Data.FindAnimation( "out_and_in" ).Duration / transform.GetChild(0).GetComponent<SkeletonAnimation>().state.TimeScale );
			GetComponent<BoxCollider>().enabled = false;
		}
	}
	
	void WormShow( float from, float to ) {
		iTween.ValueTo(gameObject, iTween.Hash("onupdate", "WormShowUpdate", "oncomplete", "WormShowComplete", "time", time/3f, "easetype", iTween.EaseType.linear,"from", from, "to", to));
	}
	
	void WormShowUpdate( float value ) {
		transform.renderer.material.mainTextureOffset = new Vector2(0, value);
	}
	IEnumerator RunNextWave() {
		isPausedByWave = true;
		
		float holePositionZ = transform.localPosition.z;
		// The worm moves to z -7 for the crawl and gets back the saved hole depth afterward.
		transform.localPosition = new Vector3( transform.localPosition.x, transform.localPosition.y, -7 );
		transform.GetChild(0).GetComponent<SkeletonAnimation>().state.SetAnimation(1, "crawl", true);
		iTween.MoveAdd( gameObject, iTween.Hash( "x", -8, "time", 2, "easetype", iTween.EaseType.linear ) );
		wavesTransform.FindChild( wave.ToString() ).gameObject.SetActive( true );
		// The previous wave slides to local x -65 while the new one slides to 0, both over 3.5
		// seconds, and the old wave is destroyed when its tween ends.
		iTween.MoveTo( wavesTransform.FindChild( (wave-1).ToString() ).gameObject, iTween.Hash( "x", -65, "time", 3.5f,"islocal", true, "easetype", iTween.EaseType.linear, "oncomplete", "DestroyLastWave", "oncompletetarget", gameObject ) );
		iTween.MoveTo( wavesTransform.FindChild( wave.ToString() ).gameObject, iTween.Hash( "x", 0, "time", 3.5f, "islocal", true, "easetype", iTween.EaseType.linear ) );
		yield return new WaitForSeconds( 3.5f );
		
		transform.localPosition = new Vector3( transform.localPosition.x, transform.localPosition.y , holePositionZ );
		transform.GetChild(0).GetComponent<SkeletonAnimation>().state.SetAnimation(1, "jump", false);
		
		yield return new WaitForSeconds( 0.5f );
		
		// A hard hit lowered z by 2 before this coroutine saved it, so this step restores the
		// original depth.
		transform.localPosition += new Vector3(0, 0, 2);
		
		yield return new WaitForSeconds( transform.GetChild(0).GetComponent<SkeletonAnimation>().skeleton.Data.FindAnimation( "jump" ).Duration - 0.5f );
		// With the default 1.4, time goes 1, 0.71, 0.51 and TimeScale goes 1, 1.4, 1.96 across
		// waves 1 to 3.
		time /= speedMultiplier;
		transform.GetChild(0).GetComponent<SkeletonAnimation>().state.TimeScale *= speedMultiplier;
		isPausedByWave = false;
	}
	
	void DestroyLastWave() {
		Destroy( wavesTransform.FindChild( (wave-1).ToString() ).gameObject );
	}
	
	IEnumerator RunHitAnim() {
		isPausedByHit = true;
		// Update starts this coroutine before it resets hitCount, so the third hit still reads 3
		// here.
		if(hitCount > 2) {
			transform.GetChild(0).GetComponent<SkeletonAnimation>().state.SetAnimation(1, "damage_hard", false);
			yield return new WaitForSeconds( 0.5f );
			transform.localPosition -= new Vector3(0, 0, 2);
			yield return new WaitForSeconds( transform.GetChild(0).GetComponent<SkeletonAnimation>().skeleton.Data.FindAnimation("damage_hard").Duration / transform.GetChild(0).GetComponent<SkeletonAnimation>().state.TimeScale);
			// By now Update has advanced wave: a third hit in wave 1 leaves wave at 2, so the next
			// wave comes in, while after wave 3 it is 4 and SendDone ends the game instead.
			if(wave <= 3) {
				StartCoroutine( RunNextWave() );
			}
		} else {
			transform.GetChild(0).GetComponent<SkeletonAnimation>().state.SetAnimation(1, "damage", false);
			yield return new WaitForSeconds( transform.GetChild(0).GetComponent<SkeletonAnimation>().skeleton.Data.FindAnimation("damage").Duration / transform.GetChild(0).GetComponent<SkeletonAnimation>().state.TimeScale + 0.5f);
		}
		
		isPausedByHit = false;
	}
	
	void OnMouseDown() {
		isHit = true;
		// Turning the collider off at once lets each appearance score at most one hit.
		GetComponent<BoxCollider>().enabled = false;
	}
	// Update is called once per frame
	void Update () {
		if( isHit ) {
			isHit = false;
			hitCount++;
			StartCoroutine( RunHitAnim() );
			if( hitCount > 2 ) {
				hitCount = 0;
				wave++;
				if( wave > 3 ) {
					StartCoroutine( SendDone() );
				}
			}
		}
	}
	
	IEnumerator SendDone() {
		yield return new WaitForSeconds( 1 );
		transform.parent.SendMessage( "PopUpDone" );
	}
}
