/*
 * Spins the object around its z axis by RoundNum degrees each frame, and sets the angle back to 0
 * once it reaches 360.
 */
using UnityEngine;

public class UIFlashRound : MonoBehaviour
{
	private float m_CurrentNum;
	private Transform m_Transform;
	public float RoundNum = 1;

	void Start()
	{
		m_Transform = transform;
	}

	private void RoundTimerEvent(object[] arg)
	{
		
	}
	void Update()
	{
		m_CurrentNum += RoundNum;
		if(m_CurrentNum >= 360)
		{
			m_CurrentNum = 0;
		}
		m_Transform.localRotation = Quaternion.Euler(new Vector3(0,0,m_CurrentNum));
	}
}
