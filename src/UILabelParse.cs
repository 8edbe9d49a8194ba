/*
 * Fills a UILabel from the template in labelTex, replacing brace-wrapped placeholders with Entity
 * property values, optionally combined by arithmetic. InitUILabel collects the placeholders,
 * UpdataUILabel resolves them and formats the result by OutputType, and when m_isUpdata is set the
 * property names met along the way get change callbacks that rerun InitUILabel. OnRemove
 * unregisters them and drops the entity.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
public class UILabelParse : MonoBehaviour {

	/// <summary>
	/// Matches an innermost placeholder, one whose content holds no further opening brace.
	/// </summary>
	private const string Regex_Has_Parse = "\\{{1,1}[^\\{]+[^\\}]\\}";
	private const string Regex_Has_Arithmetic = "[\\+|\\-|\\*|\\/]{1,1}";
	private const string Not_Regex_Has_Arithmetic = "[^\\+\\-\\*\\/]+";
	private const string Regex_Formula = "@\\d{1,1}[^\\+\\-\\*\\/\\^()]+";

	public enum ValueType
	{
		Int = 1,
		Float = 2,
		String = 3,
	}

	private UILabel label;
	public bool m_isUpdata;
	private List<SubLabelInfo> m_list;
	private List<string> listProperty;
	public string labelTex = string.Empty;
	public ValueType OutputType = ValueType.Int;

	public IEntity Entity { get; set; }

	// Use this for initialization
	void Start () {
		CheckLabel ();
	}

	private void CheckLabel()
	{
		if (label != null)
			return;
		try
		{
			if (gameObject == null)
				return;
			label = gameObject.GetComponent<UILabel>();
			// listProperty is only created here, so CheckLabel must run before the listener
			// methods use it.
			listProperty = new List<string>();
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);
		}
	}

	private void AddEventListener()
	{
		if (Entity == null)
			return;
		// Removes first so repeated calls do not stack duplicate callbacks.
		RemoveEventListener();
		for (int i = 0; i < listProperty.Count; i++)
		{
			Entity.AddPropertyCallBack(listProperty[i], new PropertyCallback(OnPropertyChange));
		}
	}

	private void RemoveEventListener()
	{
		if (Entity == null)
			return;
		for (int i = 0; i < listProperty.Count; i++)
		{
			Entity.RemovePropertyCallBack(listProperty[i], new PropertyCallback(OnPropertyChange));
		}
	}

	public void OnRemove()
	{
		if (listProperty == null || listProperty.Count <= 0)
			return;
		RemoveEventListener();
		listProperty.Clear();
		Entity = null;
	}

	public void InitUILabel(IEntity entity = null)
	{
		CheckLabel();
		if (string.IsNullOrEmpty(labelTex) || null == label)
			return;
		if (entity == null && Entity == null)
			return;
		RemoveEventListener();
		if (entity != null)
			Entity = entity;
		m_list = new List<SubLabelInfo>();
		// Each brace-wrapped segment without '}', '|' or '#' inside becomes one entry, duplicates
		// included, so each entry later replaces the next remaining copy in the text.
		MatchCollection matches = Regex.Matches(labelTex, "\\{[^\\}|#]+\\}+", RegexOptions.Multiline);
		foreach (Match match in matches)
		{
			SubLabelInfo info = new SubLabelInfo(match.Value);
			m_list.Add(info);
		}
		UpdataUILabel();
		AddEventListener();
	}

	private void UpdataUILabel()
	{
		try
		{
			string text = labelTex;
			for (int i = 0; i < m_list.Count; i++)
			{
				string sub = m_list[i].ConvertString;
				// Repeats because resolving inner placeholders can leave an enclosing one that now
				// matches.
				while (Regex.IsMatch(sub, Regex_Has_Parse))
				{
					MatchCollection matches = Regex.Matches(sub, Regex_Has_Parse, RegexOptions.Multiline);
					foreach (Match match in matches)
					{
						sub = FormatStringNoIndex(sub, match.Value, OnParseLabel(match.Value));
					}
				}
				text = FormatStringNoIndex(text, m_list[i].ConvertString, sub);
			}
			label.text = ParseByType(text);
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);
		}
	}

	private string ParseByType(string strTemp)
	{
		float value;
		// A failed parse leaves value at 0, so non-numeric text passes through unchanged; with Int
		// output, '299.6' becomes '300'.
		float.TryParse(strTemp, out value);
		if (value != 0f && OutputType == ValueType.Int)
		{
			strTemp = Mathf.RoundToInt(value).ToString();
		}
		if (OutputType == ValueType.String && strTemp.Equals("0"))
		{
			strTemp = string.Empty;
		}
		return strTemp;
	}

	private string OnParseLabel(string str)
	{
		string result = string.Empty;
		if (Regex.IsMatch(str, Regex_Has_Arithmetic))
		{
			str = str.Replace("{", string.Empty);
			str = str.Replace("}", string.Empty);
			MatchCollection matches = Regex.Matches(str, Regex_Formula, RegexOptions.Multiline);
			foreach (Match match in matches)
			{
				// For '@2:HP' in '{@2:HP*2}', type is '2' and name is 'HP'; if HP reads '150', the
				// formula evaluates '150*2' to 300.
				string type = match.Value.Substring(1, 1);
				string name = match.Value.Substring(3, match.Value.Length - 3);
				string value = Entity.GetProperty(type, name, "0");
				AddListenerDate(type, name);
				Regex regex = new Regex(match.Value);
				str = regex.Replace(str, value, 1);
			}
			result = ((float)StringToFormula.Eval(str)).ToString();
		}
		else
		{
			// Simple form '{@2:HP}': type comes from index 2, name from index 4 up to the closing
			// brace, with '0' as default.
			result = Entity.GetProperty(str.Substring(2, 1), str.Substring(4, str.Length - 5), "0");
			AddListenerDate(str.Substring(2, 1), str.Substring(4, str.Length - 5));
		}
		return result;
	}

	private void AddListenerDate(string type, string name)
	{
		// Only type digits 0, 2 and 3 are recorded for change listening.
		if (type.Trim().Equals("0") || type.Trim().Equals("2") || type.Trim().Equals("3"))
		{
			if (m_isUpdata && !listProperty.Contains(name.Trim()))
			{
				listProperty.Add(name.Trim());
			}
		}
	}

	private void OnPropertyChange(long object_id, string prop_name, object old_value, object new_value, bool init)
	{
		// A watched property change rebuilds the whole label and re-registers the listeners.
		InitUILabel(null);
	}

	private static string FormatStringNoIndex(string format, string regex, params string[] param)
	{
		if (format == null || param == null || param.Length <= 0)
			return format;
		// Splits on the literal text, not a regex, and puts param[i] into the i-th gap; once
		// params run out the original text is restored, so 'a{x}b{x}c' with one param '5' gives
		// 'a5b{x}c'.
		string[] parts = format.Split(new string[] { regex }, StringSplitOptions.None);
		string result = string.Empty;
		int partCount = parts.Length;
		int paramCount = param.Length;
		for (int i = 0; i < partCount; i++)
		{
			result += parts[i];
			if (i < paramCount && i < partCount - 1)
			{
				result += param[i];
			}
			else if (i < partCount - 1)
			{
				result += regex;
			}
		}
		return result;
	}
}

internal class SubLabelInfo
{
	public SubLabelInfo(string convert)
	{
		ConvertString = convert;
	}

	public string ConvertString { get; set; }
}
