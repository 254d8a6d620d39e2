/*
 * Wraps one character's dialog settings (ID, name, RGB colour and player flag) as a SimpleJSON
 * object. Either constructor fills the fields with defaults or with values read from a parsed
 * node. Each property reads and writes the same JSONData node that is stored under its key in the
 * base object.
 */
using SimpleJSON;
using UnityEngine;

internal class DialogInfo : JSONClass
{
	private JSONData _id;

	private JSONData _name;

	private JSONData _r;

	private JSONData _g;

	private JSONData _b;

	private JSONData _isplayer;

	public DialogInfo()
	{
		_id = new JSONData(-1);
		_name = new JSONData("Character");
		_r = new JSONData(1f);
		_g = new JSONData(0f);
		_b = new JSONData(0f);
		_isplayer = new JSONData(false);
		// The field nodes themselves are stored as the object's entries, so a property setter
		// changes the value that the JSON object holds.
		base["ID"] = _id;
		base["Name"] = _name;
		base["R"] = _r;
		base["G"] = _g;
		base["B"] = _b;
		base["IsPlayer"] = _isplayer;
	}

	public DialogInfo(JSONNode Node)
	{
		_id = new JSONData(Node["ID"].AsInt);
		_name = new JSONData(Node["Name"]);
		_r = new JSONData(Node["R"].AsFloat);
		_g = new JSONData(Node["G"].AsFloat);
		_b = new JSONData(Node["B"].AsFloat);
		_isplayer = new JSONData(Node["IsPlayer"].AsBool);
		base["ID"] = _id;
		base["Name"] = _name;
		base["R"] = _r;
		base["G"] = _g;
		base["B"] = _b;
		base["IsPlayer"] = _isplayer;
	}

	public int ID
	{
		get
		{
			return _id.AsInt;
		}
		set
		{
			_id.Value = value.ToString();
		}
	}

	public string Name
	{
		get
		{
			return _name;
		}
		set
		{
			_name.Value = value;
		}
	}

	public Color Color
	{
		get
		{
			// Alpha is always 0.5 here, and the setter ignores alpha; callers that need an opaque
			// colour override it.
			return new Color(_r.AsFloat, _g.AsFloat, _b.AsFloat, 0.5f);
		}
		set
		{
			_r.Value = value.r.ToString();
			_g.Value = value.g.ToString();
			_b.Value = value.b.ToString();
		}
	}

	public bool IsPlayer
	{
		get
		{
			return _isplayer.AsBool;
		}
		set
		{
			_isplayer.Value = value.ToString();
		}
	}
}
