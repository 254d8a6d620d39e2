/*
 * Game-progress save, a lazily created SaveSystem singleton stored under its own PlayerPrefs key.
 * Inventory items are flattened into numbered key groups such as Key0 and CombineItemID0, and
 * LoadSceneState rebuilds them in index order. It also stores a hint code for each level and a
 * tutorial flag. ResetSceneState wipes all data but keeps the two sound flags.
 */
using UnityEngine;

class GameSaveSystem:SaveSystem
{
	// Constants...
	private const string Data_Key = "SaveSystemGameDataPart1";
	private const string TutorialDone_Key = "TutorialDone";
	private const string Key_Prefix = "Key";
	private const string CombineItemID_Prefix = "CombineItemID";
	private const string CombinePopup_Prefix = "CombinePopup";
	private const string MonologeCode_Prefix = "MonologeCode";
	private const string HintCode_Key = "HintCode";
	
	private static GameSaveSystem instance;
	
	public static GameSaveSystem Instance
	{
		get
		{
			if(instance == null)instance = new GameSaveSystem();
			return instance;
		}
	}
	
	public bool TutorialDone
	{
		get{ return GetBool(TutorialDone_Key); }
		set{ SetBool(TutorialDone_Key, value); }
	}
	
	protected override string GetDataKeyName()
	{
		return Data_Key;
	}
	
	public void LoadSceneState()
	{
		Inventory.Instance.AutoOpen = false;
		
		// Reads groups from index 0 up to the first missing Key index, and auto-open stays off
		// while the items are added.
		int c = 0;
		while(HasKey(Key_Prefix + c))
		{
			Inventory.Instance.AddItem(GetString(Key_Prefix + c), GetString(CombineItemID_Prefix + c),GetString(CombinePopup_Prefix + c),GetString(MonologeCode_Prefix + c));
			c++;
		}
		
		Inventory.Instance.AutoOpen = true;
	}
	
	public void SaveSceneState()
	{
		if(Inventory.Instance != null)
		{
			// Old slots are deleted first so a shorter inventory leaves nothing stale: saving 3
			// items over 5 would otherwise keep slots 3 and 4, and the load loop would read them.
			ResetInventoryState();
			InventoryItem[] list = Inventory.Instance.Items;
			for (int i = 0; i < list.Length; i++)
			{
				InventoryItem item = list[i];
				SetString(Key_Prefix + i, item.key);
				SetString(CombineItemID_Prefix + i, item.combinableItemKey);
				SetString(CombinePopup_Prefix + i, item.combinePopupName);
				SetString(MonologeCode_Prefix + i, item.monologeCode);
			}
			
			SetString(HintCode_Key + Application.loadedLevelName, HintSystem.Instance.CurrentCode);
		}
		
		Save();
	}
	
	private void ResetInventoryState()
	{
		int c = 0;
		while(HasKey(Key_Prefix + c))
		{
			DeleteKey(Key_Prefix + c);
			DeleteKey(CombineItemID_Prefix + c);
			DeleteKey(CombinePopup_Prefix + c);
			DeleteKey(MonologeCode_Prefix + c);
			c++;
		}
	}
	
	public void ResetSceneState()
	{
		// The sound flags are read before the clear and written back after it, and then the
		// emptied data is saved.
		bool dialogAllow = SoundSystem.Instance.PlayDialogAllow;
		bool soundAllow = SoundSystem.Instance.PlaySoundAllow;
		
		items.Clear();
		
		SoundSystem.Instance.PlayDialogAllow = dialogAllow;
		SoundSystem.Instance.PlaySoundAllow = soundAllow;
		Save();
	}
}
