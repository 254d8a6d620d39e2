/*
 * Blinks forever: after a random 2 to 4 s it flips the renderer's enabled state, flips it back
 * after 0.2 to 0.4 s, and repeats.
 */
using UnityEngine;
using System.Collections;

public class BackCombineEyeBlink : MonoBehaviour {
	void Start () {
		StartCoroutine(Blink());
	}
	
	void ResetState (){
		StartCoroutine(Blink());
	}
	
	IEnumerator Blink (){
		while (true){
			yield return new WaitForSeconds(Random.Range(2f,4f));
			transform.renderer.enabled = !transform.renderer.enabled;
			yield return new WaitForSeconds(Random.Range(0.2f,0.4f));			
			transform.renderer.enabled = !transform.renderer.enabled;
		}
	}
}
