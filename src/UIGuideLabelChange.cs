/*
 * Pulses a UILabel's alpha between minAlpla and maxAlpla by onceNum each frame. The alpha goes to
 * the text colour, or to the outline effect colour when isOutLine is set.
 */
using UnityEngine;

public class UIGuideLabelChange : MonoBehaviour
{
	public float minAlpla = 0.5f;
	public float maxAlpla = 1f;
	public float onceNum = 0.01f;
	
	public bool isOutLine = false;
	
	private UILabel label;
	private float m_CurrentAlpla = 0;
	private bool m_isAdd;
	
	void Start()
	{
		label = gameObject.GetComponent<UILabel>();
		if(null != label)
		{
			m_CurrentAlpla = label.color.a;
		}
	}
	
	void Update()
	{
		if(null == label)
		{
			return;
		}
		if(m_isAdd)
		{
			m_CurrentAlpla += onceNum;
		}
		else
		{
			m_CurrentAlpla -= onceNum;
		}
		// Direction flips only after a bound is passed, so alpha can overshoot by one step;
		// m_isAdd starts false, so alpha falls first.
		if(m_CurrentAlpla > maxAlpla)
		{
			m_isAdd = false;
		}
		else if(m_CurrentAlpla < minAlpla)
		{
			m_isAdd = true;
		}
		
		if(!isOutLine)
		{
			label.color = new Color(label.color.r, label.color.g, label.color.b, m_CurrentAlpla);
		}
		else
		{
			label.effectColor =  new Color(label.effectColor.r, label.effectColor.g, label.effectColor.b, m_CurrentAlpla);
		}
	}
}
