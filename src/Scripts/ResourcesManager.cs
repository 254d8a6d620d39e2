/*
 * Static loader over Unity's Resources folder in which each asset type is read from its own
 * subfolder. Popups are instantiated once, cached inactive by name, and reactivated on demand by
 * LoadPopup.
 */
using UnityEngine;
using System.Collections.Generic;

public static class ResourcesManager
{
	static private Dictionary<string,GameObject> popups = new Dictionary<string, GameObject>();
	
	static public void Initialize()
	{
		// Forgets the cached popups, so later LoadPopupPrefab calls instantiate fresh ones.
		popups.Clear();
	}
	
	static public void LoadPopupPrefab(params string[] Names)
	{
		foreach (string p in Names)
		{
			if(popups.ContainsKey(p))continue; // That popup loaded... skip it...
			
			Debug.Log(p + " loaded in ResourcesManager");
			
			// A popup is instantiated only on its first request; the instance records its name and
			// stays inactive until LoadPopup shows it.
			GameObject po = CreateFromPrefab("Popups/" + p);
			po.GetComponent<PopUp>().PopupName = p;
			popups[p] = po;
			po.SetActive(false);
		}
	}
	
	static public Texture2D LoadTexture(string Name)
	{
		return Resources.Load<Texture2D>("Textures/" + Name);
	}

	static public string LoadText(string Name)
	{
		var ta = Resources.Load<TextAsset>("Texts/" + Name);
		// Returns an empty string when no text asset exists at the path.
		return ta == null ? string.Empty : ta.text;
	}
	
	static public MovieTexture LoadMovie(string Name)
	{
		// No need to prefix here, Movies are kept in the root of the the resources folder...
		return Resources.Load<MovieTexture>(Name);
	}
	
	static public Sprite LoadSprite(string Name)
	{
		return Resources.Load<Sprite>("Textures/" + Name);
	}
	
	static public Sprite[] LoadMultiSprite( string Name )
	{
		return Resources.LoadAll<Sprite>( "Textures/"+Name );
	}
	
	static public AudioClip LoadAudio(string Name)
	{
		return Resources.Load<AudioClip>("Audios/" + Name);
	}
	
	static public GameObject CreateFromPrefab(string Name)
	{
		return GameObject.Instantiate(LoadPrefab(Name),Vector3.zero,Quaternion.identity) as GameObject;
	}
	
	static public GameObject LoadPopup(string Name,Transform Sender = null)
	{
		// The name must already have been passed to LoadPopupPrefab; the dictionary indexer throws
		// for an unknown name.
		PopUp po = popups[Name].GetComponent<PopUp>();
		po.gameObject.SetActive(true);
		po.sender = Sender;
		po.Show();		
		return po.gameObject;
	}
	
	static public Font LoadFont(string Name)
	{
		return Resources.Load<Font>("Fonts/" + Name);
	}
	
	static private GameObject LoadPrefab(string Name)
	{
		return Resources.Load<GameObject>("Prefabs/" + Name);
	}
}
