/*
 * Keeps three string tables of version settings, one each for streaming, local and server sources,
 * filled by SetVersionData from key=value text. Typed getters read the server table unless another
 * is named, and return an empty string, the given default or false when the key is empty, absent
 * or unparsable.
 */
using UnityEngine;
using System.Collections.Generic;

public enum VersionDataEnum
{
	Streaming,
	Local,
	Server
}

public class ClientVersionData : Singleton<ClientVersionData>
{
	Dictionary<string, string> m_streaming_data = new Dictionary<string, string>();
	Dictionary<string, string> m_local_data = new Dictionary<string, string>();
	Dictionary<string, string> m_version_data = new Dictionary<string, string>();

	public override void Initialize()
	{
		base.Initialize();
	}

	public override void UnInitialize()
	{
		base.UnInitialize();
		m_streaming_data.Clear();
		m_local_data.Clear();
		m_version_data.Clear();
	}

	public string GetString(string key)
	{
		return GetString(key, VersionDataEnum.Server);
	}

	/// <summary>
	/// An empty key or unknown table gives an empty string, so a key stored with an empty value
	/// looks the same as a missing key.
	/// </summary>
	public string GetString(string key, VersionDataEnum type)
	{
		if (string.IsNullOrEmpty(key))
			return string.Empty;

		Dictionary<string, string> data = GetData(type);
		if (data == null)
			return string.Empty;

		return data.ContainsKey(key) ? data[key] : string.Empty;
	}

	public int GetInt(string key, int defult_value = 0)
	{
		return GetInt(key, VersionDataEnum.Server, defult_value);
	}

	/// <summary>
	/// Example: "12" returns 12, while "12a" or a missing key returns defult_value.
	/// </summary>
	public int GetInt(string key, VersionDataEnum type, int defult_value = 0)
	{
		if (string.IsNullOrEmpty(key))
			return defult_value;

        string txt = GetString(key, type);
		if (string.IsNullOrEmpty(txt))
			return defult_value;

		int value = defult_value;
        if (int.TryParse(txt, out value))
			return value;

		return defult_value;
	}

	public bool GetBool(string key)
	{
		return GetBool(key, VersionDataEnum.Server);
	}

	/// <summary>
	/// bool.TryParse accepts "true" or "false" in any case, so "1" or "yes" read as false.
	/// </summary>
	public bool GetBool(string key, VersionDataEnum type)
	{
		if (string.IsNullOrEmpty(key))
			return false;

        string txt = GetString(key, type);
		if (string.IsNullOrEmpty(txt))
			return false;

		bool value = false;
        if (bool.TryParse(txt, out value))
			return value;

		return false;
	}

	/// <summary>
	/// Checks only the server table.
	/// </summary>
	public bool IsExist(string key)
	{
		return m_version_data.ContainsKey(key);
	}

	public bool IsExit(string key, VersionDataEnum type)
	{
        Dictionary<string, string> data = GetData(type);
		if (data == null)
			return false;

		return data.ContainsKey(key);
	}

	/// <summary>
	/// The parsed table replaces the old one wholesale rather than merging; text that yields no
	/// entries leaves the previous table in place.
	/// </summary>
	public void SetVersionData(VersionDataEnum type, string text)
	{
        Dictionary<string, string> data = ParseIniData(text);
		if (data == null || data.Count <= 0)
			return;

		switch (type)
		{
			case VersionDataEnum.Streaming: m_streaming_data = data; break;
			case VersionDataEnum.Local: m_local_data = data; break;
			case VersionDataEnum.Server: m_version_data = data; break;
		}
	}

	/// <summary>
	/// Splits on newlines, and the per-line Trim also strips a trailing carriage return. Blank
	/// lines, lines starting with "//" and lines without a key before "=" are skipped. Example:
	/// "name=a=b" gives key "name" and value "a=b", while "a = 1" keeps the spaces, giving key "a "
	/// and value " 1". A later duplicate key overwrites an earlier one.
	/// </summary>
	public static Dictionary<string, string> ParseIniData(string text)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		string[] lines = text.Split('\n');
		for (int i = 0; i < lines.Length; ++i)
		{
			string line = lines[i].Trim();
			if (string.IsNullOrEmpty(line) || line.StartsWith("//"))
				continue;

			int pos = line.IndexOf('=');
			if (pos <= 0)
				continue;

			string key = line.Substring(0, pos);
			string value = line.Substring(pos + 1, line.Length - 1 - pos);
			if (data.ContainsKey(key))
				data.Remove(key);
			data.Add(key, value);
		}
		return data;
	}

    /// <summary>
    /// Returns the live dictionary rather than a copy, or null for an enum value outside the three
    /// cases.
    /// </summary>
    public Dictionary<string, string> GetData(VersionDataEnum type)
	{
        Dictionary<string, string> data = null;
		switch (type)
		{
			case VersionDataEnum.Streaming: data = m_streaming_data; break;
			case VersionDataEnum.Local: data = m_local_data; break;
			case VersionDataEnum.Server: data = m_version_data; break;
		}
		return data;
	}
}
