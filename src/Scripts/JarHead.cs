/*
 * Turns a held, rotatable jar head into pressure feedback. While the mouse is down, the ratio of
 * CycleIt.RemainAngles to currentMax sets the angle of the PresureMeter/Aghrabe needle, the water
 * particle emission rate and the particle length. When the needle passes through one of three
 * angle windows, a fixed number of extra degrees is added to RemainAngles once per hold. On
 * release, unless CheckDone has already run, everything is tweened back over two seconds and the
 * angles are reset to their defaults.
 */
using UnityEngine;
using System.Collections;

public class JarHead : MonoBehaviour {
	bool isMouseDown = false,isDone=false;

	bool isWave1Done = false,isWave2Done = false, isWave3Done = false;


	float defaultMaxAngles,currentMax;

	Transform pressureMeter;
	ParticleSystem waterParticle;
	
	
	void Start() {
		// Total degrees of one full hold. For example, rounds 3 with remainFromRight 40 gives
		// 3*360-40 = 1040.
		defaultMaxAngles = currentMax = transform.GetComponent<CycleIt>().rounds*360-transform.GetComponent<CycleIt>().remainFromRight;
		pressureMeter=transform.parent.parent.FindChild ("PresureMeter/Aghrabe");
		waterParticle=transform.parent.parent.FindChild ("WaterParticle").GetComponent<ParticleSystem>();
	}	
	void Update() {
		if (isMouseDown) {
			// Ratio 1 puts the needle at 359 degrees and ratio 0 puts it at 39, a 320-degree
			// sweep.
			pressureMeter.eulerAngles=new Vector3(0,0,transform.GetComponent<CycleIt>().RemainAngles/currentMax*320+39);


			// The emission rate rises from 0.4 at ratio 1 to 300.4 at ratio 0. The particle's z
			// scale rises from 0 to 30 over the same range.
			waterParticle.emissionRate=((1-(transform.GetComponent<CycleIt>().RemainAngles/currentMax))*(300))+0.400f;

			waterParticle.transform.localScale=new Vector3(1,1,((1-(transform.GetComponent<CycleIt>().RemainAngles/currentMax))*(30f)));


			// The first window lies between 305 and 315 degrees, which corresponds to a ratio of
			// about 0.83 to 0.86.
			if(!isWave1Done){
				if(pressureMeter.eulerAngles.z<315){
					if(pressureMeter.eulerAngles.z>305){
						
						isWave1Done=true;
						float remainBefore=transform.GetComponent<CycleIt>().RemainAngles;
						
						transform.GetComponent<CycleIt>().RemainAngles=transform.GetComponent<CycleIt>().RemainAngles+720;
						
						// Scaling currentMax by new/old keeps the ratio, so the needle does not
						// jump; only the turning still needed grows. Example: 880 of 1040 (0.846)
						// plus 720 gives 1600, currentMax becomes 1040*1600/880 ≈ 1890.9, and
						// 1600/1890.9 is still 0.846.
						currentMax*=transform.GetComponent<CycleIt>().RemainAngles/remainBefore;
					}
				}
			}
			
			// The second window lies between 215 and 225 degrees and adds 1440 degrees, handled
			// the same way as the first.
			if(!isWave2Done){
				if(pressureMeter.eulerAngles.z<225){
					if(pressureMeter.eulerAngles.z>215){
						isWave2Done=true;
						float remainBefore=transform.GetComponent<CycleIt>().RemainAngles;
						
						transform.GetComponent<CycleIt>().RemainAngles=transform.GetComponent<CycleIt>().RemainAngles+1440;
						currentMax*=transform.GetComponent<CycleIt>().RemainAngles/remainBefore;
					}
				}
			}
			
			// The third window lies between 125 and 135 degrees and adds 1800 degrees.
			if(!isWave3Done){
				if(pressureMeter.eulerAngles.z<135){
					if(pressureMeter.eulerAngles.z>125){
						isWave3Done=true;
						float remainBefore=transform.GetComponent<CycleIt>().RemainAngles;
						
						transform.GetComponent<CycleIt>().RemainAngles=transform.GetComponent<CycleIt>().RemainAngles+1800;
						currentMax*=transform.GetComponent<CycleIt>().RemainAngles/remainBefore;
					}
				}
			}
		}
	}

	/// <summary>
	/// isDone is set before the message because Component.SendMessage reaches every MonoBehaviour
	/// on the GameObject, including this one. That makes the OnMouseUp below skip its reset.
	/// </summary>
	IEnumerator CheckDone() {
		isDone = true;
		transform.GetComponent<CycleIt> ().SendMessage ("OnMouseUp");
		yield return new WaitForSeconds (1);
		transform.parent.parent.SendMessage ("PopUpDone");
	}

	/// <summary>
	/// Clears the window flags so a new hold can trigger the extra degrees again.
	/// </summary>
	void OnMouseUp() {
		if (!isDone) {
			isMouseDown = false;
			isWave1Done = false;
			isWave2Done = false;
			isWave3Done = false;

			// Rotates the head back by the starting total minus the RemainAngles still left.
			iTween.RotateAdd (gameObject, new Vector3(0,0,-(transform.GetComponent<CycleIt>().rounds*360-transform.GetComponent<CycleIt>().remainFromRight-transform.GetComponent<CycleIt>().RemainAngles)),/*time*/2);

			// The needle is only tweened when it is away from 0/360. The added vector cancels the
			// current angles and leaves z at 360.
			if (pressureMeter.rotation.eulerAngles.z < 359.9f && pressureMeter.rotation.eulerAngles.z > 0.1f) {
				iTween.RotateAdd (pressureMeter.gameObject, -pressureMeter.rotation.eulerAngles + 360 * Vector3.forward, /*time*/2);
			}

			// EmitterUpdate receives each tweened value and fades the emission rate back to 0.4.
			iTween.ValueTo (gameObject, iTween.Hash ("time", 2, "onupdate", "EmitterUpdate", "from", waterParticle.emissionRate, "to", 0.400f));
			iTween.ScaleTo (waterParticle.gameObject, new Vector3 (1, 1, 1), /*time*/2);

			// Drops any degrees the windows added in this hold.
			transform.GetComponent<CycleIt> ().RemainAngles = currentMax = defaultMaxAngles;

		}
	}
	
	void EmitterUpdate(float value){
		waterParticle.emissionRate = value;
	}

	/// <summary>
	/// Stops return tweens that are still running so they do not fight the new hold, then resets
	/// CycleIt before tracking resumes.
	/// </summary>
	void OnMouseDown() {
		iTween.Stop (gameObject);
		iTween.Stop (pressureMeter.gameObject);
		iTween.Stop (waterParticle.gameObject);

		transform.GetComponent<CycleIt>().Restart2Default();
		isMouseDown = true;

	}
}
