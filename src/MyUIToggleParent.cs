using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the toggles among its object's children, so that one switched on turns the others off.
/// </summary>
public class MyUIToggleParent : MonoBehaviour
{
	private Dictionary<GameObject, MyUIToggleItem> m_list = new Dictionary<GameObject, MyUIToggleItem>();

	public void InitChildList()
	{
		m_list.Clear();
		for (int i = 0; i < transform.childCount; i++)
		{
			GameObject child = transform.GetChild(i).gameObject;
			MyUIToggle toggle = child.GetComponent<MyUIToggle>();
			if (null != toggle)
			{
				m_list.Add(child, new MyUIToggleItem { Item = child, Toggle = toggle });
			}
		}
	}

	public Dictionary<GameObject, MyUIToggleItem> GetMyList()
	{
		return m_list;
	}
}
