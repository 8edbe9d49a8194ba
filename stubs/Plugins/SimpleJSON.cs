// Stand-in for the SimpleJSON library: JSON.Parse, JSONNode (string indexer, AsInt, string conversions,
// ToString as JSON) and JSONClass. Parsing and writing are handed on to LitJson.
using System.Collections.Generic;
using LitJson;

namespace SimpleJSON
{
	public class JSONNode
	{
		public virtual JSONNode this[string aKey] { get { return null; } set { } }
		public virtual string Value { get { return string.Empty; } set { } }

		public virtual int AsInt
		{
			get { int v; double d; return int.TryParse(Value, out v) ? v : double.TryParse(Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d) ? (int)d : 0; }
			set { Value = value.ToString(); }
		}

		public static implicit operator string(JSONNode d) { return d == null ? null : d.Value; }
		public static implicit operator JSONNode(string s) { return new JSONData(s); }

		internal virtual void Write(JsonWriter writer) { writer.Write((string)null); }

		public override string ToString()
		{
			var writer = new JsonWriter { Validate = false };
			Write(writer);
			return writer.ToString();
		}

		internal static JSONNode From(JsonData data)
		{
			if (data == null) return new JSONData(null);
			if (data.IsObject)
			{
				var node = new JSONClass();
				foreach (string key in data.Keys) node[key] = From(data[key]);
				return node;
			}
			if (data.IsArray)
			{
				var array = new JSONArray();
				for (int i = 0; i < data.Count; i++) array.m_list.Add(From(data[i]));
				return array;
			}
			if (data.IsString) return new JSONData((string)data);
			return new JSONData(data.ToJson()) { m_raw = true };
		}
	}

	public class JSONData : JSONNode
	{
		string m_data;
		internal bool m_raw;

		public JSONData(string aData) { m_data = aData; }
		public JSONData(int aData) { m_data = aData.ToString(); m_raw = true; }

		public override string Value { get { return m_data; } set { m_data = value; m_raw = false; } }
		public override int AsInt { get { return base.AsInt; } set { m_data = value.ToString(); m_raw = true; } }

		internal override void Write(JsonWriter writer)
		{
			long l; double d; bool b;
			if (!m_raw || m_data == null || m_data == "null") writer.Write(m_raw ? null : m_data);
			else if (bool.TryParse(m_data, out b)) writer.Write(b);
			else if (long.TryParse(m_data, out l)) writer.Write(l);
			else if (double.TryParse(m_data, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d)) writer.Write(d);
			else writer.Write(m_data);
		}
	}

	public class JSONClass : JSONNode
	{
		internal readonly Dictionary<string, JSONNode> m_dict = new Dictionary<string, JSONNode>();

		public override JSONNode this[string aKey]
		{
			// A missing key returns a new lazy node that is not equal to null here, because no ==
			// operator is defined, whereas SimpleJSON overloads == so that such a node compares
			// equal to null.
			get { JSONNode n; return m_dict.TryGetValue(aKey, out n) ? n : new JSONLazyCreator(this, aKey); }
			set { m_dict[aKey] = value; }
		}

		internal override void Write(JsonWriter writer)
		{
			writer.WriteObjectStart();
			foreach (var pair in m_dict)
			{
				writer.WritePropertyName(pair.Key);
				(pair.Value ?? new JSONData(null)).Write(writer);
			}
			writer.WriteObjectEnd();
		}
	}

	/// <summary>
	/// Here an array can only be written out, unlike SimpleJSON's JSONArray, which has an integer
	/// indexer, Count and Add.
	/// </summary>
	public class JSONArray : JSONNode
	{
		internal readonly List<JSONNode> m_list = new List<JSONNode>();

		internal override void Write(JsonWriter writer)
		{
			writer.WriteArrayStart();
			foreach (JSONNode n in m_list) n.Write(writer);
			writer.WriteArrayEnd();
		}
	}

	/// <summary>A missing key: reads as null, and setting a value adds it to its parent.</summary>
	internal class JSONLazyCreator : JSONNode
	{
		readonly JSONClass m_parent;
		readonly string m_key;

		public JSONLazyCreator(JSONClass parent, string key) { m_parent = parent; m_key = key; }

		public override string Value { get { return null; } set { m_parent[m_key] = new JSONData(value); } }
		public override int AsInt { get { return 0; } set { m_parent[m_key] = new JSONData(value); } }
	}

	public static class JSON
	{
		/// <summary>Null for empty text, as SimpleJSON gives no node then.</summary>
		public static JSONNode Parse(string aJSON)
		{
			if (aJSON.Trim().Length == 0) return null;
			return JSONNode.From(JsonMapper.ToObject(aJSON));
		}
	}
}
