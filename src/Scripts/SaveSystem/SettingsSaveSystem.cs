/*
 * Lazily created singleton that keeps its key-value data under its own PlayerPrefs key, apart from
 * the game-progress save.
 */
using UnityEngine;

class SettingsSaveSystem:SaveSystem
{
	// Constants...
	private const string Data_Key = "SaveSystemSettingsDataPart1";
	
	private static SettingsSaveSystem instance;
	
	public static SettingsSaveSystem Instance
	{
		get
		{
			if(instance == null)instance = new SettingsSaveSystem();			
			return instance;
		}
	}
	
	protected override string GetDataKeyName()
	{
		return Data_Key;
	}
}
