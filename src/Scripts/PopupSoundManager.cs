using UnityEngine;
using System.Collections.Generic;

// On a popup's root: plays the popup's sounds (SFX/Popups/<PopupName>/<Name>) through the sound system.
public class PopupSoundManager : MonoBehaviour {
	Dictionary<string, float> lastPlayTimes = new Dictionary<string, float>();

	public void PlaySound(string Name){
		// Recorded on every play, so direct PlaySound calls also throttle PlaySoundRapidly.
		lastPlayTimes[Name] = Time.time;
		SoundSystem.Instance.PlaySFX(transform, "Popups/" + GetComponent<PopUp>().PopupName + "/" + Name);
	}

	// Skipped while the same sound played less than MinimumInterval ago
	public void PlaySoundRapidly(string Name, float MinimumInterval){
		float last;
		// The first play of a name is never skipped.
		if (lastPlayTimes.TryGetValue(Name, out last) && Time.time - last < MinimumInterval)
			return;
		PlaySound(Name);
	}
}
