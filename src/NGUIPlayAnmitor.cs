/*
 * Renders a 3D target into an NGUI UITexture through the target's child camera and a new
 * RenderTexture sized to the UITexture. The target's hierarchy goes onto the WorldMap layer, and
 * the target moves to its own x slot. The static AnmitorX counter hands out slots 100 units apart
 * across instances. OnDestroy frees the texture and returns the slot only if it was the last one
 * handed out.
 */
using UnityEngine;

public class NGUIPlayAnmitor : MonoBehaviour
{
	public GameObject m_AnmitorTarget;//要播放动画的目标
	private UITexture m_MainTexture;//ui标签使用的图片
	public  static float AnmitorX = 100000f;
	private Camera m_Camera;//渲染ui的相机
	private RenderTexture m_RenderTexture;
	private float m_AnmitorX;//x of the slot this preview holds
	void Start()
	{
		m_MainTexture = gameObject.GetComponent<UITexture>();
		
		// If either is missing nothing is set up, and OnDestroy returns early because
		// m_RenderTexture stays null.
		if (null == m_MainTexture || null == m_AnmitorTarget)
			return;
		
		m_Camera = m_AnmitorTarget.GetComponentInChildren<Camera>();
		
		if (null == m_Camera)
			return;
		
		// Each preview parks its model 100 units further along x so previews do not overlap;
		// OnDestroy steps the shared counter back when this preview holds the last slot.
		m_AnmitorTarget.transform.position = new Vector3(AnmitorX, 0, 0);
		m_AnmitorX = AnmitorX;
		AnmitorX+=100;
		//创建贴图
		m_RenderTexture = new RenderTexture(m_MainTexture.width, m_MainTexture.height, 24);
		m_RenderTexture.useMipMap = false;
		m_RenderTexture.anisoLevel = 0;


		int sLayer = LayerMask.NameToLayer("WorldMap");
		SetLayers(m_AnmitorTarget, sLayer);//所有相机要渲染的，都放到一个层级上去
		
		
		m_Camera.cullingMask = OnlyLayers(sLayer);//相机设置渲染层级

		// Clearing to transparent black lets only the model show through the UI texture.
		m_Camera.clearFlags=CameraClearFlags.SolidColor;
		m_Camera.backgroundColor = new Color(0,0,0,0);
		m_Camera.targetTexture = m_RenderTexture;//相机的目标贴图为这个RenderTexture
		//控制下相机渲染的大小，发生压缩
		m_Camera.aspect = m_MainTexture.width/(float)m_MainTexture.height;
		m_Camera.depth = -2;
		
		//ui标签使用这个相机
		m_MainTexture.mainTexture = m_RenderTexture;
	}
	
	//设置层
	public void SetLayers(GameObject parentObj, int layer)
	{
		if (parentObj != null)
		{
			parentObj.layer = layer;
			Transform trans = parentObj.transform;
			for (int i = 0; i < trans.childCount; ++i)
			{
				GameObject childObj = trans.GetChild(i).gameObject;
				if (childObj != null)
				{
					SetLayers(childObj,layer);
				}
			}
		}
	}
	
	
	
	public void PlayAnimator()
	{
		Animator[] animator = m_AnmitorTarget.GetComponentsInChildren<Animator>();
		for (int i = 0; i  < animator.Length; i++)
		{
		}
	}
	
	void OnDestroy()
	{
		if (null == m_RenderTexture)
			return;
		// Example: after slots 100000 and 100100 are given out, AnmitorX is 100200; only the
		// 100100 owner steps it back, so a lower slot freed out of order stays used.
		if (m_AnmitorX + 100 == AnmitorX)
			AnmitorX-=100;
		m_MainTexture.mainTexture = null;
		m_MainTexture = null;
		m_AnmitorTarget = null;
		m_Camera = null;
		Destroy(m_RenderTexture);
		m_RenderTexture = null;
	}
	
	/// <summary>
	/// Sets one bit per layer, with &amp; 31 keeping the shift inside a 32-bit int; layer 9 gives
	/// 512.
	/// </summary>
	private int OnlyLayers(params int[] layers)
	{
		int mask = 0;
		foreach (int layer in layers)
			mask |= (1 << (layer & 31));
		return mask;
	}
}
