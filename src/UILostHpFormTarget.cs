/*
 * Floats a lost-HP marker from a world target's screen point toward a random UI point. The goal is
 * -100 to 99 units sideways and 20 to 99 units up, reached over allNum frames. InitData maps the
 * target through the game camera's viewport into the GUI camera's world, then Update adds a fixed
 * step until y passes the goal.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UILostHpFormTarget : MonoBehaviour
{
	public static Vector3 LostHPVector3 = new Vector3(10000,10000,10000);
	private Vector3 ToVector3 = Vector3.zero;
	private Vector3 AddVector3 = Vector3.zero;
	public  Camera m_GUICamera;
	public  Camera m_GameCamera;
	private Transform m_Transform;
	
	public List<PlayerLostHP> m_list;
	public PlayerLostHP ParentLostHP;
	
	private bool IsMove;
	
	void Awake()
	{
		m_Transform = transform;
	}
	
	void Update()
	{
		if(!IsMove)
			return;
		
		m_Transform.localPosition += AddVector3;
		if(m_Transform.localPosition.y > ToVector3.y)
		{
			IsMove = false;
			// Parks the marker at LostHPVector3. If m_list exists and lacks ParentLostHP,
			// ParentLostHP is added to it; otherwise the object is destroyed.
			transform.localPosition = LostHPVector3;
			if(null != m_list && !m_list.Contains(ParentLostHP))
			{
				m_list.Add(ParentLostHP);
			}
			else 
			{
				Destroy(gameObject);
			}
		}
	}
	
	public void InitData(Transform target, Camera guiCamera, Camera gameCamera, int allNum = 20, IGUIView guiBase = null)
	{
		m_GUICamera = guiCamera;
		m_GameCamera = gameCamera;
		
		if(null == m_GUICamera)
		{
			m_GUICamera = GameObject.Find("UI Root (2D)/Camera").GetComponent<Camera>();
		}
		if(null == m_GameCamera)
		{
			m_GameCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
		}
		
		if(null == m_GUICamera || null == m_GameCamera)
		{
			IsMove = false;
			return;
		}
		
		Vector3 screen_pos =  m_GameCamera.WorldToViewportPoint(target.position);
		transform.position = m_GUICamera.ViewportToWorldPoint(screen_pos);
		
		// Local x and y are floored to whole units and z is set to 0, so the marker sits on the UI
		// plane.
		screen_pos = m_Transform.localPosition;
		screen_pos.x = Mathf.FloorToInt(screen_pos.x);
		screen_pos.y = Mathf.FloorToInt(screen_pos.y);
		screen_pos.z = 0;
		
		m_Transform.localPosition = screen_pos;
		
		int sx = UnityEngine.Random.Range(-100, 100);
		int sy = UnityEngine.Random.Range(20, 100);

		ToVector3.x = m_Transform.localPosition.x + sx;
		ToVector3.y = m_Transform.localPosition.y + sy;
		ToVector3.z = m_Transform.localPosition.z;

		// Example: sx 40 and sy 60 with allNum 20 give a step of 2 in x and 3 in y, so the goal is
		// passed after about 20 frames.
		AddVector3 = (ToVector3 - m_Transform.localPosition)/allNum;
		
		IsMove = true;
	}
}
