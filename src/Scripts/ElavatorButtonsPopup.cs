/*
 * Runs a colour-memory puzzle with three waves. WaveController flashes the Red, Blue and Green
 * buttons in a fixed order for the current waveCount, plays a sound for each flash, and stores
 * that order as one lowercase string in code. It then unlocks input. OnMouseUpAsButton removes the
 * matching colour name from the front of code on each correct press and replays the same wave
 * after a wrong one. WaveController and the press handler hand control back and forth through
 * wait4Player and lockButtons. Start must find the child transforms before the first wave plays,
 * and PopUpDone is sent to the parent once waveCount reaches 4.
 */
using UnityEngine;
using System.Collections;

public class ElavatorButtonsPopup : MonoBehaviour { 
	/// <summary>
	/// Seconds for each half of a flash: the button is hidden for this long, then shown for this
	/// long, so one colour takes 0.6 s and wave 1 (three colours) takes 1.8 s.
	/// </summary>
	const float time = 0.3f;
	/*
	 * 1=redbluegreen 
	 * 
	 * 2=bluebluegreenred
	 * 
	 * 3=greenredblueredgreenblue
	 * */
	int waveCount = 1;

	Transform redButton;
	Transform blueButton;
	Transform greenButton;
	Transform wrongLight;
	Transform correctLight;

	/// <summary>
	/// True while a wave is playing or waiting for input. WaveController polls it every 0.2 s and
	/// moves on only after the press handler sets it back to false.
	/// </summary>
	bool wait4Player=false;

	/// <summary>
	/// Colour names the player still has to enter. Each correct press strips its leading name, and
	/// an empty string means the wave is complete.
	/// </summary>
	string code;
	/// <summary>
	/// Blocks presses during wave playback and during the feedback animation of the previous press.
	/// </summary>
	bool lockButtons=false;


	/// <summary>
	/// Each child is looked up by its exact name. The one-second delay comes before the first wave
	/// plays.
	/// </summary>
	IEnumerator Start(){
		redButton=this.transform.FindChild("Red"); 
		blueButton=this.transform.FindChild("Blue"); 
		greenButton=this.transform.FindChild("Green"); 
		wrongLight=this.transform.FindChild("WrongLight");
		correctLight=this.transform.FindChild("CorrectLight");


		yield return new WaitForSeconds(1);
		StartCoroutine(WaveController());
	}

	/// <summary>
	/// Clears the waiting flag and starts a new controller coroutine, which replays the wave for
	/// the current waveCount. If waveCount is already 4, the new coroutine sends PopUpDone straight
	/// away.
	/// </summary>
	void ResetState(){ wait4Player=false; StartCoroutine(WaveController()); }

	IEnumerator WaveController(){

		while (waveCount<4) {

			// Blocks here while the player works on a wave. After a success or a failure the
			// handler clears the flag, and the loop then either shows the next wave or replays the
			// same one.
			while(wait4Player){
				yield return new WaitForSeconds(0.2f);
			}

			wait4Player=true;
			// Presses are ignored from here until playback finishes.
			lockButtons=true;


			switch(waveCount){

				#region LightPart
			// Each step hides a renderer, waits, plays that colour's sound, shows the renderer
			// again and waits, so the sound plays as the button reappears. The value given to code
			// must list the same colours in the same order as the flashes.
			case 1:
				code="redbluegreen";
				redButton.renderer.enabled=false;
				yield return new WaitForSeconds(time);
				SoundSystem.Instance.PlaySFX (Identity.GetObject ("ElavatorPopup").transform, "Elevator/dokmeyeghermez", 0);
				redButton.renderer.enabled=true;
				yield return new WaitForSeconds(time);
				blueButton.renderer.enabled=false;
				yield return new WaitForSeconds(time);
				SoundSystem.Instance.PlaySFX (Identity.GetObject ("ElavatorPopup").transform, "Elevator/dokmeyeabi", 0);
				blueButton.renderer.enabled=true;
				yield return new WaitForSeconds(time);
				greenButton.renderer.enabled=false;
				yield return new WaitForSeconds(time);
				SoundSystem.Instance.PlaySFX (Identity.GetObject ("ElavatorPopup").transform, "Elevator/dokmeyesabz", 0);
				greenButton.renderer.enabled=true;
				yield return new WaitForSeconds(time);
				break;
			case 2:
				code="bluebluegreenred";				
				blueButton.renderer.enabled=false;
				yield return new WaitForSeconds(time);
				SoundSystem.Instance.PlaySFX (Identity.GetObject ("ElavatorPopup").transform, "Elevator/dokmeyeabi", 0);
				blueButton.renderer.enabled=true;
				yield return new WaitForSeconds(time);
				blueButton.renderer.enabled=false;
				yield return new WaitForSeconds(time);
				SoundSystem.Instance.PlaySFX (Identity.GetObject ("ElavatorPopup").transform, "Elevator/dokmeyeabi", 0);
				blueButton.renderer.enabled=true;
				yield return new WaitForSeconds(time);
				greenButton.renderer.enabled=false;
				yield return new WaitForSeconds(time);
				SoundSystem.Instance.PlaySFX (Identity.GetObject ("ElavatorPopup").transform, "Elevator/dokmeyesabz", 0);
				greenButton.renderer.enabled=true;
				yield return new WaitForSeconds(time);
				redButton.renderer.enabled=false;
				yield return new WaitForSeconds(time);
				SoundSystem.Instance.PlaySFX (Identity.GetObject ("ElavatorPopup").transform, "Elevator/dokmeyeghermez", 0);
				redButton.renderer.enabled=true;
				yield return new WaitForSeconds(time);
				break;
			case 3:
				code="greenredblueredgreenblue";			
				greenButton.renderer.enabled=false;
				yield return new WaitForSeconds(time);
				SoundSystem.Instance.PlaySFX (Identity.GetObject ("ElavatorPopup").transform, "Elevator/dokmeyesabz", 0);
				greenButton.renderer.enabled=true;
				yield return new WaitForSeconds(time);				
				redButton.renderer.enabled=false;
				yield return new WaitForSeconds(time);
				SoundSystem.Instance.PlaySFX (Identity.GetObject ("ElavatorPopup").transform, "Elevator/dokmeyeghermez", 0);
				redButton.renderer.enabled=true;
				yield return new WaitForSeconds(time);
				blueButton.renderer.enabled=false;
				yield return new WaitForSeconds(time);
				SoundSystem.Instance.PlaySFX (Identity.GetObject ("ElavatorPopup").transform, "Elevator/dokmeyeabi", 0);
				blueButton.renderer.enabled=true;
				yield return new WaitForSeconds(time);					
				redButton.renderer.enabled=false;
				yield return new WaitForSeconds(time);
				SoundSystem.Instance.PlaySFX (Identity.GetObject ("ElavatorPopup").transform, "Elevator/dokmeyeghermez", 0);
				redButton.renderer.enabled=true;
				yield return new WaitForSeconds(time);
				greenButton.renderer.enabled=false;
				yield return new WaitForSeconds(time);
				SoundSystem.Instance.PlaySFX (Identity.GetObject ("ElavatorPopup").transform, "Elevator/dokmeyesabz", 0);
				greenButton.renderer.enabled=true;
				yield return new WaitForSeconds(time);
				blueButton.renderer.enabled=false;
				yield return new WaitForSeconds(time);
				SoundSystem.Instance.PlaySFX (Identity.GetObject ("ElavatorPopup").transform, "Elevator/dokmeyeabi", 0);
				blueButton.renderer.enabled=true;
				yield return new WaitForSeconds(time);

				break;
				#endregion
			}

			// Input opens only after the whole sequence has been shown. The colliders are
			// re-enabled because a previous success or failure turned them off.
			lockButtons=false;
			wait4Player=true;

			redButton.collider.enabled=true;
			blueButton.collider.enabled=true;
			greenButton.collider.enabled=true;

		}

		// Reached only after the third wave is entered correctly, which raises waveCount to 4.
		this.transform.parent.SendMessage("PopUpDone");
	}

	IEnumerator OnMouseUpAsButton (Transform sender) {
		// Rejects presses while a wave is playing, while a previous press is still animating, or
		// after a wave has finished and before the next one starts.
		if (wait4Player && !lockButtons) {

			lockButtons = true;
			// Case-insensitive prefix test. The length check keeps Substring in range. Example:
			// code "bluebluegreenred" and sender "Blue" match on "blue", leaving "bluegreenred".
			if (code.Length >= sender.name.Length && code.Substring (0, sender.name.Length).ToLower()==sender.name.ToLower() ) {

				code = code.Remove (0, sender.name.Length);

				// This switch matches exact, case-sensitive names, so only a sender named "Red",
				// "Blue" or "Green" gets a flash and a sound.
				switch (sender.name) {
				case "Red":
					SoundSystem.Instance.PlaySFX (Identity.GetObject ("ElavatorPopup").transform, "Elevator/dokmeyeghermez", 0);
					redButton.renderer.enabled = false;
					yield return new WaitForSeconds (time);
					redButton.renderer.enabled = true;
					break;
				case "Blue":
					SoundSystem.Instance.PlaySFX (Identity.GetObject ("ElavatorPopup").transform, "Elevator/dokmeyeabi", 0);
					blueButton.renderer.enabled = false;
					yield return new WaitForSeconds (time);
					blueButton.renderer.enabled = true;
					break;
				case "Green":
					SoundSystem.Instance.PlaySFX (Identity.GetObject ("ElavatorPopup").transform, "Elevator/dokmeyesabz", 0);
					greenButton.renderer.enabled = false;
					yield return new WaitForSeconds (time);
					greenButton.renderer.enabled = true;
					break;
				}

				// The wave is complete. The colliders are switched off and the correct light
				// blinks three times with a sound, taking 1.8 s in total.
				if (code == string.Empty) {
					redButton.collider.enabled = false;
					blueButton.collider.enabled = false;
					greenButton.collider.enabled = false;

					correctLight.renderer.enabled = true;
					SoundSystem.Instance.PlaySFX (Identity.GetObject ("ElavatorPopup").transform, "Elevator/True", 0);
					yield return new WaitForSeconds (time);
					correctLight.renderer.enabled = false;
					yield return new WaitForSeconds (time);
					correctLight.renderer.enabled = true;
					SoundSystem.Instance.PlaySFX (Identity.GetObject ("ElavatorPopup").transform, "Elevator/True", 0);
					yield return new WaitForSeconds (time);
					correctLight.renderer.enabled = false;
					yield return new WaitForSeconds (time);
					correctLight.renderer.enabled = true;
					SoundSystem.Instance.PlaySFX (Identity.GetObject ("ElavatorPopup").transform, "Elevator/True", 0);
					yield return new WaitForSeconds (time);
					correctLight.renderer.enabled = false;
					yield return new WaitForSeconds (time);

					// Raising waveCount before clearing wait4Player makes the controller play the
					// next wave, or finish after the third.
					waveCount++;

					wait4Player = false;
				}

			} else {
				// Any wrong colour fails the whole wave. The colliders are turned off and the
				// wrong light blinks three times with the error sound.
				redButton.collider.enabled = false;
				blueButton.collider.enabled = false;
				greenButton.collider.enabled = false;
				wrongLight.renderer.enabled = true;
				SoundSystem.Instance.PlaySFX (Identity.GetObject ("ElavatorPopup").transform, "Elevator/error", 0);
				yield return new WaitForSeconds (time);
				wrongLight.renderer.enabled = false;
				yield return new WaitForSeconds (time);
				wrongLight.renderer.enabled = true;
				SoundSystem.Instance.PlaySFX (Identity.GetObject ("ElavatorPopup").transform, "Elevator/error", 0);
				yield return new WaitForSeconds (time);
				wrongLight.renderer.enabled = false;
				yield return new WaitForSeconds (time);
				wrongLight.renderer.enabled = true;
				SoundSystem.Instance.PlaySFX (Identity.GetObject ("ElavatorPopup").transform, "Elevator/error", 0);
				yield return new WaitForSeconds (time);
				wrongLight.renderer.enabled = false;
				yield return new WaitForSeconds (time);



				// waveCount is left unchanged, so the controller replays the same wave and resets
				// code to the full sequence.
				wait4Player = false;

			}

			// Runs after either feedback animation, so presses made while it plays are ignored.
			lockButtons = false;
		}
	}
}
