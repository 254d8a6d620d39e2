/*
 * Keeps a static map from names to Identity components, so scripts can find scene objects by name.
 * Each Identity adds itself in Awake unless it was already added. GetObject checks the map first
 * and, if asked, scans the scene and adds what it finds. The map is static, so its entries stay
 * across scene loads until ClearObjects empties it.
 */
using System.Collections.Generic;
using UnityEngine;


class Identity : MonoBehaviourBase {
	public string Name;
	private bool internalRegister;
	
	private static Dictionary<string, Identity> objects = new Dictionary<string, Identity>();
	
	public void SetName(string Value) {
		// A name that is empty or already in the map is rejected with a warning, and Name and the
		// map are left unchanged.
		if (string.IsNullOrEmpty(Value)) {
			Log.Warning("Identity name cannot be empty in [" + Value + "]");
			return;
		}

		if (objects.ContainsKey(Value)) {
			Log.Warning("Identity with name [" + Value + "] already exists in the scene, please rename one of them");
			return;
		}

		Name = Value;
		
		Register();
	}
	
	private void Awake() {
		// An object already added by FindAndRegister skips this, so it is not rejected as a
		// duplicate of itself.
		if (!internalRegister) {
			SetName(Name);
		}
	}
	
	private void Register() {
		internalRegister = true;
		
		objects[Name] = this;
	}
	
	private static Identity FindIdentity(string Name) {
		// FindObjectsOfType returns only active objects, but the GetComponentsInChildren call
		// below includes inactive children, so an inactive object is found only under an active
		// one.
		Transform[] allTransforms = FindObjectsOfType<Transform>();
		for (int i = 0; i < allTransforms.Length; i++) {
			Identity id = allTransforms[i].GetComponent<Identity>();
			if (id != null && id.Name == Name) {
				return id;
			}
			
			Identity[] childIDs = allTransforms[i].GetComponentsInChildren<Identity>(true);
			for (int j = 0; j < childIDs.Length; j++) {
				if (childIDs[j].Name == Name) {
					return childIDs[j];
				}
			}
		}
		
		return null;
	}
	
	private static GameObject FindAndRegister(string Name) {
		Identity id = FindIdentity(Name);
		
		if (id != null) {
			id.Register();
		}

		return id == null ? null : id.gameObject;
	}
	
	private static T FindAndRegister<T>(string Name) where T : Component {
		GameObject go = FindAndRegister(Name);
		if (go != null) {
			return go.GetComponent<T>();
		}
		return null;  
	}
	
	public static void ClearObjects() {
		objects.Clear();
	}
	
	public static GameObject GetObject(string Name, bool SearchInInactives = false) {
		if (objects.ContainsKey(Name)) {
			return objects[Name].gameObject;
		}

		if (SearchInInactives) {
			return FindAndRegister(Name);
		}
		
		return null;
	}
	
	public static T GetObject<T>(string Name, bool SearchInInactives = false) where T : Component {
		if (objects.ContainsKey(Name)) {
			return objects[Name].GetComponent<T>();
		}

		if (SearchInInactives) {
			return FindAndRegister<T>(Name);
		}
		
		return null;
	}
}
