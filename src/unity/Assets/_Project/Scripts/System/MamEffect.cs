/*
 * Gives the material's _RandomValue shader property a new random value between -1 and 1 every
 * frame.
 */
using UnityEngine;

class MamEffect : MonoBehaviour
{	
	public Material Mat;

	void Update ()
	{
		Mat.SetFloat ("_RandomValue", UnityEngine.Random.Range (-1f, 1f));
	}
}
