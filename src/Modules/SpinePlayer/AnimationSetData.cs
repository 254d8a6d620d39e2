/*
 * Pairs one slot's GameObject with a map from cycle names to that slot's clip names. init must be
 * called before the map is used. Copies of the struct share the same dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

internal struct AnimationSetData {
	
	public GameObject gameObject;	
	public Dictionary<string, string> clipMap;

	public void init(GameObject GameObject) {
		gameObject = GameObject;
		clipMap = new Dictionary<string, string> ();
    }

    public void AddMapping(string cycleName, string clipName) {
        clipMap[cycleName] = clipName;
    }

    public string GetClip(string cycleName) {
        // A missing name is logged first, and then the dictionary indexer throws
        // KeyNotFoundException.
        if (!clipMap.ContainsKey(cycleName)) {
            Log.Info(cycleName + " animation not found!");
        }
        return clipMap[cycleName];
    }

    public bool HasClip(string cycleName) {
        return clipMap.ContainsKey(cycleName);
    }
}
