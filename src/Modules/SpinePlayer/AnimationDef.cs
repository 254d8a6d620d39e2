/*
 * Holds the cycle names that CycledAnimations looks up in each slot.
 */
using UnityEngine;

public class AnimationDef : MonoBehaviourBase {
	public string[] animationNames = new string[0];	
}
