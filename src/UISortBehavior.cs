using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps effect materials on the panel's starting render queue so they sort together with its
/// widgets.
/// </summary>
public class UISortBehavior : MonoBehaviour 
{

    public UIPanel panel;
	[System.NonSerialized]
	private Renderer m_renderer;
    public List<UIWidget> widgetInFrontOfMe = new List<UIWidget>();
    public bool AddQueue = true;
	void Awake()
	{
		m_renderer = this.renderer;
	}
    public void initPanel(UIPanel p)
    {
        panel = p;
    }
	// Use this for initialization
	void Start ()
    {
        // Registers with the panel in Start, so panel must be assigned before the first frame;
        // OnDestroy removes it.
        panel.addUISort(this);
	}
    public void UpdateSortUI()
    {
        if (widgetInFrontOfMe != null)
        {
            int renderQ_TYPE = panel.startingRenderQueue;
            if (!AddQueue)
               renderQ_TYPE-=2;
            for (int t = 0; t < widgetInFrontOfMe.Count; t++)
            {
                if (widgetInFrontOfMe[t] == null)
                    continue;


                
                ParticleSystem[] psymas = widgetInFrontOfMe[t].GetComponentsInChildren<ParticleSystem>(true);
                foreach (ParticleSystem pma in psymas)
                {
                    // sharedMaterials are the material assets, so the new queue affects every
                    // renderer that uses the same material.
                    Material[] mss = pma.renderer.sharedMaterials;

                    for (int i = 0; i < mss.Length; i++)
                    {
                        if (mss[i] != null && mss[i].renderQueue != renderQ_TYPE)
                        {
                            mss[i].renderQueue = renderQ_TYPE;
                        }

                    }
                }



                MeshRenderer[] psymas1 = widgetInFrontOfMe[t].GetComponentsInChildren<MeshRenderer>(true);
                foreach (MeshRenderer pma in psymas1)
                {
                    Material[] mss = pma.renderer.sharedMaterials;

                    for (int i = 0; i < mss.Length; i++)
                    {
                        if (mss[i] != null && mss[i].renderQueue != renderQ_TYPE)
                        {
                            mss[i].renderQueue = renderQ_TYPE;
                        }

                    }
                }



                SkinnedMeshRenderer[] psymas2 = widgetInFrontOfMe[t].GetComponentsInChildren<SkinnedMeshRenderer>(true);
                foreach (SkinnedMeshRenderer pma in psymas2)
                {
                    Material[] mss = pma.renderer.sharedMaterials;

                    for (int i = 0; i < mss.Length; i++)
                    {
                        if (mss[i] != null && mss[i].renderQueue != renderQ_TYPE)
                        {
                            mss[i].renderQueue = renderQ_TYPE;
                        }

                    }
                }



               


            }

        }
	
	}

    void OnDestroy()
    {
        if (panel != null)
        {
            panel.removeUISort(this);
        }
    }
   
}
