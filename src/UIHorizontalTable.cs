/*
 * Lays out the active children in a row, each moved by SpringPosition. The next x grows by
 * m_AllWidth after an expanded item (its m_childObjName child active) or by m_imageWidth
 * otherwise. Clicking an item's m_imageObjName child collapses every item, expands the clicked one
 * and lays out again. ReInitList removes the click handlers and rebuilds the list from the current
 * active children.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class UIHorizontalTable : MonoBehaviour
{
	public  string m_imageObjName = string.Empty;
	public  string m_childObjName = string.Empty;
	private List<Transform> m_list;
	public   float m_imageWidth;
	public   float m_AllWidth;
	

	void Start()
	{

	}
	
	public void Reposition()
	{
		if(string.IsNullOrEmpty(m_imageObjName)
			|| string.IsNullOrEmpty(m_childObjName)
			|| m_imageWidth == 0
			|| m_AllWidth == 0)
		{
			return;
		}
		if(null == m_list || m_list.Count <= 0)
		{
			InitList();
		}
		
		float Move = 0;
		for(int i=0;i<m_list.Count;i++)
		{
			// Example: with widths 50 and 200 and only the second of three items expanded, the
			// items go to x = 0, 50 and 250.
			SpringPosition.Begin(m_list[i].gameObject, 
			                     new Vector3(Move,m_list[i].localPosition.y,m_list[i].localPosition.z), 
			                     15);
			
			if(NGUITools.GetActive(m_list[i].FindChild(m_childObjName).gameObject))
			{
				Move+= m_AllWidth;
			}
			else
			{
				Move+= m_imageWidth;
			}
		}
	}
	
	public void ReInitList()
	{
		if(null == m_list)
		{
			m_list = new List<Transform>();
		}
		else
		{
			for(int i = 0;i<m_list.Count;i++)
			{
				UIEventListener.Get(m_list[i].FindChild(m_imageObjName).gameObject).onClick -= OnItemClick;
			}
		}
		// The empty list makes Reposition call InitList, which adds the click handlers again.
		m_list.Clear();
		Reposition();
	}
	
	private void InitList()
	{
		m_list = new List<Transform>();
		
		for(int i = 0;i<transform.childCount;i++)
		{
			GameObject go = transform.GetChild(i).gameObject;
			if(NGUITools.GetActive(go))
			{
				m_list.Add(go.transform);
				
				UIEventListener.Get(go.transform.FindChild(m_imageObjName).gameObject).onClick += OnItemClick;
				
			}
		}
	}
		
	private void OnItemClick(GameObject go)
	{
		for(int i = 0;i<m_list.Count;i++)
		{
			m_list[i].FindChild(m_childObjName).gameObject.SetActive(false);
		}
		
		go.transform.parent.FindChild(m_childObjName).gameObject.SetActive(true);
		
		Reposition();
	}
}
