/*
 * Turns a pipe by about 90 degrees over 0.3 s on each click and plays a sound.
 */
using UnityEngine;

public class PipeRotation : MonoBehaviour 
{
	void OnMouseUpAsButton()
	{
		iTween.RotateAdd (gameObject , iTween.Hash ("z" , 90.088f , "time" , .3f));
		
		SoundSystem.Instance.PlaySFX (Identity.GetObject ("CaputMachine", false).transform, "Parking/avazshodanejahatebazi", 0.0f);
	}
}
