/*
 * On Awake, merges this object into ApplyTo: its transforms move under ApplyTo at the local
 * origin, its animation names are appended to ApplyTo's list, and then this object is destroyed.
 */
using UnityEngine;

class AdditionalSkins : MonoBehaviourBase {
	public AnimationDef ApplyTo;
	
	void Awake() {
		// GetComponentsInChildren also returns this object's own Transform, and every child is
		// reparented directly to ApplyTo, so the children survive when this object is destroyed.
		foreach (Transform skin in GetComponentsInChildren<Transform>()) {
			skin.parent = ApplyTo.transform;
			skin.localPosition = Vector3.zero;
		}
		AnimationDef skinsDef = GetComponent<AnimationDef>();
		// The result holds ApplyTo's names first, followed by this object's names.
		string[] newClips = new string[ApplyTo.animationNames.Length + skinsDef.animationNames.Length];
		
		int i = 0;
		for (; i < ApplyTo.animationNames.Length; i++) {
			newClips[i] = ApplyTo.animationNames[i];
		}		
		for (; i < newClips.Length; i++) {
			newClips[i] = skinsDef.animationNames[i - ApplyTo.animationNames.Length];
		}
		ApplyTo.animationNames = newClips;		
		Destroy(gameObject);
	}
}
