// Stand-in for SimpleJSON (the old Unity-wiki JSON library): JSON.Parse into JSONNode/JSONClass/JSONArray/JSONData trees.
// Missing key/position: reads give a "missing" JSONData ("" / 0 / false; == null and == "" are true) and never change the
// tree; setting its Value adds it to the parent it was read from (like the old lazy creator), since DialogManager writes
// dialogData["Key"].Value for entries that may lack "Key" and DialogInfo reads keys a CharInfos entry may omit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
	public class JSONNode : IEnumerable<JSONNode>
	{
		/// <summary>
		/// Setting a key, an index or Value on a node that cannot hold it, or calling Add on one,
		/// throws here, where the library's base members do nothing.
		/// </summary>
		public virtual JSONNode this[string Key]
		{
			get { return JSONData.MissingNode(null, null); }
			set { throw new InvalidOperationException("JSON value has no children"); }
		}

		public virtual JSONNode this[int Index]
		{
			get { return JSONData.MissingNode(null, null); }
			set { throw new InvalidOperationException("JSON value has no children"); }
		}

		public virtual string Value
		{
			get { return string.Empty; }
			set { throw new InvalidOperationException("JSON container has no value"); }
		}

		public virtual int Count
		{
			get { return 0; }
		}

		public virtual IEnumerable<JSONNode> Childs
		{
			get { yield break; }
		}

		public virtual void Add(string Key, JSONNode Item)
		{
			throw new InvalidOperationException("JSON value has no children");
		}

		public void Add(JSONNode Item)
		{
			Add(null, Item);
		}

		public virtual JSONNode Remove(int Index)
		{
			return null;
		}

		public virtual JSONNode Remove(JSONNode Node)
		{
			return null;
		}

		public int AsInt
		{
			get
			{
				int result;
				if (int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
					return result;
				// Falls back to the float reading, so "2.7" gives 2 here where the library gives
				// 0.
				return (int)AsFloat;
			}
		}

		public float AsFloat
		{
			get
			{
				float result;
				if (float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) || float.TryParse(Value, out result))
					return result;
				return 0f;
			}
		}

		public bool AsBool
		{
			get
			{
				bool result;
				if (bool.TryParse(Value, out result))
					return result;
				// Text that is not a boolean is read as a number here, so "0" is false, where the
				// library treats any non-empty text as true.
				return AsFloat != 0f;
			}
		}

		public JSONArray AsArray
		{
			get { return this as JSONArray; }
		}

		public JSONClass AsObject
		{
			get { return this as JSONClass; }
		}

		public IEnumerator<JSONNode> GetEnumerator()
		{
			return Childs.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public static implicit operator string(JSONNode D)
		{
			return ReferenceEquals(D, null) ? null : D.Value;
		}

		public static bool operator ==(JSONNode A, object B)
		{
			if (B == null)
				return ReferenceEquals(A, null) || (A is JSONData && ((JSONData)A).Missing);
			if (ReferenceEquals(A, null))
				return false;
			// A string is compared by value here, while the library's operator compares references
			// apart from the missing-node null case.
			if (B is string)
				return A is JSONData && A.Value == (string)B;
			return ReferenceEquals(A, B);
		}

		public static bool operator !=(JSONNode A, object B)
		{
			return !(A == B);
		}

		public override bool Equals(object Obj)
		{
			return this == Obj;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	public class JSONArray : JSONNode
	{
		private List<JSONNode> list = new List<JSONNode>();

		public override JSONNode this[int Index]
		{
			get { return Index >= 0 && Index < list.Count ? list[Index] : JSONData.MissingNode(this, null); }
			set
			{
				if (Index >= 0 && Index < list.Count)
					list[Index] = value;
				else
					list.Add(value);
			}
		}

		public override int Count
		{
			get { return list.Count; }
		}

		public override IEnumerable<JSONNode> Childs
		{
			get { return list.ToArray(); }
		}

		public override void Add(string Key, JSONNode Item)
		{
			list.Add(Item);
		}

		public override JSONNode Remove(int Index)
		{
			if (Index < 0 || Index >= list.Count)
				return null;
			JSONNode node = list[Index];
			list.RemoveAt(Index);
			return node;
		}

		public override JSONNode Remove(JSONNode Node)
		{
			return list.Remove(Node) ? Node : null;
		}
	}

	public class JSONClass : JSONNode
	{
		private List<KeyValuePair<string, JSONNode>> items = new List<KeyValuePair<string, JSONNode>>();

		private int IndexOf(string Key)
		{
			for (int i = 0; i < items.Count; i++)
				if (items[i].Key == Key)
					return i;
			return -1;
		}

		public override JSONNode this[string Key]
		{
			get
			{
				int i = IndexOf(Key);
				return i >= 0 ? items[i].Value : JSONData.MissingNode(this, Key);
			}
			set { Add(Key, value); }
		}

		public override JSONNode this[int Index]
		{
			get { return Index >= 0 && Index < items.Count ? items[Index].Value : JSONData.MissingNode(null, null); }
			// An index out of range throws here, while the library ignores the write.
			set { items[Index] = new KeyValuePair<string, JSONNode>(items[Index].Key, value); }
		}

		public override int Count
		{
			get { return items.Count; }
		}

		public override IEnumerable<JSONNode> Childs
		{
			get
			{
				JSONNode[] nodes = new JSONNode[items.Count];
				for (int i = 0; i < nodes.Length; i++)
					nodes[i] = items[i].Value;
				return nodes;
			}
		}

		public override void Add(string Key, JSONNode Item)
		{
			// A null or empty key is stored as "" and replaces any earlier keyless item, where the
			// library adds each keyless item under a fresh unique key.
			Key = Key ?? string.Empty;
			int i = IndexOf(Key);
			if (i >= 0)
				items[i] = new KeyValuePair<string, JSONNode>(Key, Item);
			else
				items.Add(new KeyValuePair<string, JSONNode>(Key, Item));
		}

		public override JSONNode Remove(int Index)
		{
			if (Index < 0 || Index >= items.Count)
				return null;
			JSONNode node = items[Index].Value;
			items.RemoveAt(Index);
			return node;
		}

		public override JSONNode Remove(JSONNode Node)
		{
			for (int i = 0; i < items.Count; i++)
				if (ReferenceEquals(items[i].Value, Node))
					return Remove(i);
			return null;
		}
	}

	public class JSONData : JSONNode
	{
		private string data;

		internal bool Missing;

		private JSONNode parent;

		private string key;

		public JSONData(string Value)
		{
			data = Value;
		}

		public JSONData(float Value)
		{
			data = Value.ToString(CultureInfo.InvariantCulture);
		}

		public JSONData(int Value)
		{
			data = Value.ToString(CultureInfo.InvariantCulture);
		}

		public JSONData(bool Value)
		{
			data = Value ? "true" : "false";
		}

		internal static JSONData MissingNode(JSONNode Parent, string Key)
		{
			JSONData node = new JSONData(string.Empty);
			node.Missing = true;
			node.parent = Parent;
			node.key = Key;
			return node;
		}

		public override string Value
		{
			get { return data; }
			set
			{
				data = value;
				if (Missing)
				{
					Missing = false;
					if (!ReferenceEquals(parent, null))
						parent.Add(key, this);
					parent = null;
				}
			}
		}
	}

	public static class JSON
	{
		public static JSONNode Parse(string Text)
		{
			if (string.IsNullOrWhiteSpace(Text))
				return null;
			JsonDocumentOptions options = new JsonDocumentOptions();
			options.AllowTrailingCommas = true;
			options.CommentHandling = JsonCommentHandling.Skip;
			using (JsonDocument document = JsonDocument.Parse(Text.Trim('\uFEFF', ' ', '\t', '\r', '\n'), options))
			{
				return Convert(document.RootElement);
			}
		}

		private static JSONNode Convert(JsonElement Element)
		{
			switch (Element.ValueKind)
			{
			case JsonValueKind.Object:
				JSONClass obj = new JSONClass();
				foreach (JsonProperty property in Element.EnumerateObject())
					obj.Add(property.Name, Convert(property.Value));
				return obj;
			case JsonValueKind.Array:
				JSONArray array = new JSONArray();
				foreach (JsonElement item in Element.EnumerateArray())
					array.Add(Convert(item));
				return array;
			case JsonValueKind.String:
				return new JSONData(Element.GetString());
			case JsonValueKind.Null:
				return JSONData.MissingNode(null, null);
			default:
				return new JSONData(Element.GetRawText());
			}
		}
	}
}
