/*
 * Sets the render queue of each particle, mesh and skinned-mesh material under the widgets in
 * widgetInFrontOfMe to the panel's starting render queue. The component adds itself to its UIPanel
 * in Start and removes itself in OnDestroy, so panel must be set, in the inspector or by
 * initPanel, before Start runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class UISortBehavior : MonoBehaviour 
{

    public UIPanel panel;
	[System.NonSerialized]
	private Renderer m_renderer;
    public List<UIWidget> widgetInFrontOfMe = new List<UIWidget>();
    /// <summary>
    /// When false, the queue is set two below the panel's start, e.g. 3000 becomes 2998.
    /// </summary>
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
                // Null entries, such as destroyed widgets, are skipped.
                if (widgetInFrontOfMe[t] == null)
                    continue;


                
                // Passing true includes inactive children too.
                ParticleSystem[] particleSystems = widgetInFrontOfMe[t].GetComponentsInChildren<ParticleSystem>(true);
                foreach (ParticleSystem ps in particleSystems)
                {
                    // sharedMaterials are the material assets themselves, so the new queue applies
                    // to every renderer using them, not only these widgets.
                    Material[] materials = ps.renderer.sharedMaterials;

                    for (int i = 0; i < materials.Length; i++)
                    {
                        // Writes only when the queue differs.
                        if (materials[i] != null && materials[i].renderQueue != renderQ_TYPE)
                        {
                            materials[i].renderQueue = renderQ_TYPE;
                        }

                    }
                }



                // Mesh and skinned-mesh renderers get the same treatment as the particle systems
                // above.
                MeshRenderer[] meshRenderers = widgetInFrontOfMe[t].GetComponentsInChildren<MeshRenderer>(true);
                foreach (MeshRenderer meshRenderer in meshRenderers)
                {
                    Material[] materials = meshRenderer.renderer.sharedMaterials;

                    for (int i = 0; i < materials.Length; i++)
                    {
                        if (materials[i] != null && materials[i].renderQueue != renderQ_TYPE)
                        {
                            materials[i].renderQueue = renderQ_TYPE;
                        }

                    }
                }



                SkinnedMeshRenderer[] skinnedMeshRenderers = widgetInFrontOfMe[t].GetComponentsInChildren<SkinnedMeshRenderer>(true);
                foreach (SkinnedMeshRenderer skinnedMeshRenderer in skinnedMeshRenderers)
                {
                    Material[] materials = skinnedMeshRenderer.renderer.sharedMaterials;

                    for (int i = 0; i < materials.Length; i++)
                    {
                        if (materials[i] != null && materials[i].renderQueue != renderQ_TYPE)
                        {
                            materials[i].renderQueue = renderQ_TYPE;
                        }

                    }
                }



               


            }

        }
	
	}

    void OnDestroy()
    {
        // Skips unregistering when no panel was assigned.
        if (panel != null)
        {
            panel.removeUISort(this);
        }
    }
   
}
