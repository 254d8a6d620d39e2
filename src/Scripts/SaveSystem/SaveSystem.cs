/*
 * Base class holding a string-to-string map that each subclass persists as one string under its
 * own PlayerPrefs key. Typed setters store values as text, and getters convert them back or return
 * a default for missing keys. Nothing reaches PlayerPrefs until Save runs, and Load replaces the
 * map with what is stored there.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class SaveSystem
{
	// Constants...
	private const char Data_Splitter = '%';
	private const string SceneName_Key = "SceneName";
	
	// Abstracts...
	protected abstract string GetDataKeyName();
	
	// Fields...
	protected Dictionary<string,string> items = new Dictionary<string, string>();
	
	public void Load()
	{
		items.Clear();
		string Data = PlayerPrefs.GetString(GetDataKeyName());
		
		if(string.IsNullOrEmpty(Data))
			return;
		
		// The pieces alternate key and value: "A%1%B%x" gives A=1 and B=x.
		string[] p = Data.Split(Data_Splitter);
		for (int c = 0; c<p.Length; c += 2) 
		{
			items[p[c]] = p[c + 1];
		}
	}
	
	public string LevelName { get{ return GetString(SceneName_Key); } }
	
	/// <summary>
	/// An empty argument stores the name of the currently loaded level.
	/// </summary>
	public void SaveState(string SceneName = "")
	{
		SetString(SceneName_Key,string.IsNullOrEmpty(SceneName)?Application.loadedLevelName:SceneName);
		Save();
	}
	
	public bool HasKey(string Key)
	{
		return items.ContainsKey(Key);
	}
	
	public void SetBool(string Key,bool Value)
	{
		items[Key] = Value.ToString();
	}
	
	public bool GetBool(string Key,bool DefaultValue = false)
	{
		return items.ContainsKey(Key) ? System.Convert.ToBoolean(items[Key]) : DefaultValue;
	}	
	
	public void SetInt(string Key,int Value)
	{
		items[Key] = Value.ToString();
	}
	
	/// <summary>
	/// Missing ints and floats default to -1, missing bools to false and missing strings to empty.
	/// </summary>
	public int GetInt(string Key,int DefaultValue = -1)
	{
		return items.ContainsKey(Key) ? System.Convert.ToInt32(items[Key]) : DefaultValue;
	}
	
	public void SetFloat(string Key,float Value)
	{
		items[Key] = Value.ToString();
	}
	
	public float GetFloat(string Key,float DefaultValue = -1)
	{
		return items.ContainsKey(Key) ? System.Convert.ToSingle(items[Key]) : DefaultValue;
	}
	
	public void SetString(string Key,string Value)
	{
		items[Key] = Value;
	}
	
	public string GetString(string Key,string DefaultValue = "")
	{
		return items.ContainsKey(Key) ? items[Key] : DefaultValue;
	}
	
	protected void DeleteKey(string Key)
	{
		items.Remove(Key);
	}
	
	public void Save()
	{
		string Data = string.Empty;
		
		// Builds "A%1%B%x%" and drops the trailing splitter so Load sees whole pairs; with no
		// items the stored string is empty.
		foreach(string k in items.Keys)
		{
			Data = Data + k + Data_Splitter + items[k] + Data_Splitter;
		}
		
		if(items.Count > 0)
			Data = Data.Remove(Data.Length - 1);
		
		PlayerPrefs.SetString(GetDataKeyName(),Data);
		PlayerPrefs.Save();
	}	
}
