/*
 * Holds one dialog entry read from a JSON node as a JSONClass. The constructor copies the known
 * fields into typed JSONData fields and stores those same objects under their keys in the base
 * class, so the properties and the base's string indexer read the same data. Per-language text is
 * copied for each id in the static LanguageIdList at construction time, so that list must be
 * filled before any entry is built; ids added later are not picked up.
 */
using System.Collections.Generic;
using SimpleJSON;

internal class DialogData : JSONClass
{
	public static List<string> LanguageNameList = new List<string>();

	public static List<string> LanguageIdList = new List<string>();

	private JSONData _id;

	private JSONData _infoid;

	private JSONData _answer;

	private JSONData _timeline;

	private JSONData _audiotime;

	private JSONData _fontsize;

	private JSONData _fontbold;

	private JSONArray _childs;

	public DialogData(JSONNode Node)
	{
		_id = new JSONData(Node["ID"].AsInt);
		// InfoID, Answer and AudioTime become -1 when the key is absent, which lets readers tell a
		// missing value from a real one.
		_infoid = new JSONData(Node["InfoID"] == null ? -1 : Node["InfoID"].AsInt);
		_answer = new JSONData(Node["Answer"] == null ? -1 : Node["Answer"].AsInt);
		_timeline = new JSONData(Node["TimeLine"].AsFloat);
		_audiotime = new JSONData(Node["AudioTime"] == null ? -1f : Node["AudioTime"].AsFloat);
		_fontsize = new JSONData(Node["FontSize"].AsInt);
		_fontbold = new JSONData(Node["FontBold"].AsBool);
		// A missing Childs array becomes an empty one, so ChildCount is 0 and the indexer has no
		// valid index.
		_childs = Node["Childs"].AsArray ?? new JSONArray();
		base["ID"] = _id;
		base["InfoID"] = _infoid;
		base["Answer"] = _answer;
		base["TimeLine"] = _timeline;
		base["AudioTime"] = _audiotime;
		base["FontSize"] = _fontsize;
		base["FontBold"] = _fontbold;
		base["Childs"] = _childs;
		base["Key"] = new JSONData(Node["Key"].Value);
		for (int i = 0; i < LanguageIdList.Count; i++)
		{
			base[LanguageIdList[i]] = new JSONData(Node[LanguageIdList[i]].Value);
		}
	}

	/// <summary>
	/// Hides the base int indexer and returns the child at Index read as an int; Index must lie
	/// between 0 and ChildCount - 1.
	/// </summary>
	public new int this[int Index]
	{
		get
		{
			return _childs[Index].AsInt;
		}
	}

	public int ChildCount
	{
		get
		{
			return _childs.Count;
		}
	}

	public int ID
	{
		get
		{
			return _id.AsInt;
		}
	}

	public int InfoID
	{
		get
		{
			return _infoid.AsInt;
		}
	}

	public int Answer
	{
		get
		{
			return _answer.AsInt;
		}
	}

	public float TimeLine
	{
		get
		{
			return _timeline.AsFloat;
		}
	}

	public float AudioTime
	{
		get
		{
			return _audiotime.AsFloat;
		}
	}

	public int FontSize
	{
		get
		{
			return _fontsize.AsInt;
		}
	}

	public bool FontBold
	{
		get
		{
			return _fontbold.AsBool;
		}
	}

	public JSONNode GetNodeChild(int Index)
	{
		return _childs[Index];
	}

	/// <summary>
	/// _childs is the same array stored under "Childs", so removing a node here also changes what
	/// the base class holds.
	/// </summary>
	public void RemoveChild(JSONNode Node)
	{
		_childs.Remove(Node);
	}
}
