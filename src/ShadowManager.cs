/*
 * A singleton component that loads a shadow camera prefab, creates one render texture, hands it to
 * the camera's ShadowRenderer and publishes it to all shaders as _ShadowTex. Each Update moves the
 * camera 10 units above the CameraControl target and publishes _ShadowCenter. Each LateUpdate then
 * publishes the texture's world-space XZ footprint as _ShadowTexOffset and asks the renderer to
 * draw. Static methods reach the renderer through Instance to register entities, set the light
 * direction and set quality.
 */
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// 阴影管理器
/// </summary>
public class ShadowManager :  SingletonAsComponent<ShadowManager>
{
    #region private variables
    // 阴影相机prefab， 用于初始化ShadowCamera
    public GameObject m_shadowCameraPrefab;
    
    // 阴影相机
    private Camera m_shadowCamera;
    
    // 阴影相机Transform， 使用频繁建议保存
    private Transform m_shadowCameraTransform;

    // 阴影渲染器
    private ShadowRenderer m_shadowRenderer;

    //阴影RenderTexture
    private RenderTexture m_shadowRT;

    bool m_inited = false;

    // 资源加载
    private bool LoadResources()
    {
        m_shadowCameraPrefab = Resources.Load<GameObject>("Prefab/shadow/ShadowCamera");
        if( m_shadowCameraPrefab == null )
        {
            Debug.LogError("ShadowCamera 未找到!");
            return false;
        }

        return true;
    }
    #endregion

    #region Monobehaviour Callback
    void Awake ()
    {
        // On a failed load nothing is created, so m_inited stays false and the entity and quality
        // forwarders skip their work.
        if(LoadResources() == false )
            return;
        // 512 by 512 with no depth buffer; Clamp makes samples outside the covered area take edge
        // texels instead of tiling the shadow.
        m_shadowRT = new RenderTexture(512, 512, 0, RenderTextureFormat.Default);
        m_shadowRT.wrapMode = TextureWrapMode.Clamp;

        GameObject shadowCameraObject = Instantiate(m_shadowCameraPrefab) as GameObject;
        // As a child, the camera object is destroyed together with this manager.
        shadowCameraObject.transform.parent = transform;

        m_shadowCameraTransform = shadowCameraObject.transform;

        // renderer组件
        m_shadowRenderer = shadowCameraObject.GetComponent<ShadowRenderer>();
        if(m_shadowRenderer == null)
        {
            Debug.LogError("阴影相机上没有ShadowRenderer组件");
            return ;
        }
        m_shadowCamera = shadowCameraObject.GetComponent<Camera>();

        // The same texture is the renderer's target and the global shader input.
        m_shadowRenderer.SetRT(m_shadowRT);
        Shader.SetGlobalTexture("_ShadowTex", m_shadowRT);

        m_inited = true;
    }

    void OnDestroy()
    {
        if( m_shadowRT != null )
        {
            DestroyImmediate(m_shadowRT);
        }
    }

    void Update()
    {
        if (m_inited && m_shadowCameraTransform != null && CameraControl.Instance != null && CameraControl.Instance.TargetTransform != null)
        {
            Vector3 pos = CameraControl.Instance.TargetTransform.position + Vector3.up * 10.0f;

            m_shadowCameraTransform.position = pos;

            Vector4 ShadowCenter = CameraControl.Instance.TargetTransform.position;
            // w carries the orthographic half size, so a target at (3,0,5) with size 8 gives
            // (3,0,5,8).
            ShadowCenter.w = m_shadowCamera.orthographicSize;

            Shader.SetGlobalVector("_ShadowCenter", ShadowCenter);
        }

    }

    void LateUpdate()
    {
        // LateUpdate runs after every Update, so the camera position set this frame is the one
        // used here.
        DrawShadow();
    }

    void OnApplicationPause(bool pause)
    {
        if(m_shadowRT != null)
        {
            if(pause)
            {
                // Release memory
                m_shadowCamera.targetTexture = null;

                // The camera is detached before its target's GPU memory is released; on resume the
                // texture is recreated and reattached.
                m_shadowRT.Release();
            }
            else
            {
                m_shadowRT.Create();

                m_shadowCamera.targetTexture = m_shadowRT;
            }
        }
    }

    #endregion

    #region MISC
    /// <summary>
    /// 设置阴影功能的开启和关闭
    /// </summary>
    public static void SetEnable(bool enabled)
    {
        // A disabled component gets no Update or LateUpdate, so shadows stop being redrawn while
        // _ShadowTex keeps its last content.
        ShadowManager.Instance.enabled = enabled;
    }
    #endregion

    #region Light
    /// <summary>
    /// 设置主方向光
    /// </summary>
    public static void SetMainDirectionalLight(Vector3 lightDir)
    {
        ShadowManager.Instance.SetMainDirectionalLightInternal(lightDir);
    }

    // 设置主方向光
    private void SetMainDirectionalLightInternal(Vector3 lightDir)
    {
        m_shadowRenderer.SetDirectionalLight(lightDir);
        // Negated, so the vector points from the surface toward the light.
        Shader.SetGlobalVector("_ShadowCastLightInfo", -lightDir);
    }
    #endregion

    #region Instance Management
    public static void AddEntity(IShadowEntity inst)
    {
        ShadowManager.Instance.AddEntityInternal(inst);
    }

    private void AddEntityInternal(IShadowEntity inst)
    {
        if(m_shadowRenderer != null)
        {
            m_shadowRenderer.AddShadowInstance(inst);
        }
    }

    public static void RemoveEntity(IShadowEntity inst)
    {
        ShadowManager.Instance.RemoveEntityInternal(inst);
    }

    private void RemoveEntityInternal(IShadowEntity inst)
    {
        if (m_shadowRenderer != null)
        {
            m_shadowRenderer.RemoveShadowInstance(inst);
        }
    }

    #endregion

    #region Quality management
    public static void SetShadowQuality(ShadowQuality quality)
    {
        ShadowManager.Instance.SetShadowQualityInternal(quality);
    }

    private void SetShadowQualityInternal(ShadowQuality quality)
    {
        if(m_shadowRenderer != null)
        {
            m_shadowRenderer.SetShadowQuality(quality);
        }
    }
    #endregion

    #region Misc
    public static void SetShadowIntensityOffset(float offset)
    {
        Shader.SetGlobalFloat("_ShadowIntensityOffset", offset);
    }
    #endregion

    #region Core
    // 画阴影
    public void DrawShadow()
    {
        if (m_shadowCamera != null && m_shadowRenderer != null)
        {
            Vector3 center = m_shadowCameraTransform.position;
            float orthoHalfSize = m_shadowCamera.orthographicSize;

            Vector4 texOffset = Vector4.one;
            // Min corner and full size of the covered XZ square: center x 3, z 5 and half size 8
            // give (-5, -3, 16, 16).
            texOffset.x = center.x - orthoHalfSize;
            texOffset.y = center.z - orthoHalfSize;
            texOffset.z = orthoHalfSize * 2;
            texOffset.w = orthoHalfSize * 2;

            Shader.SetGlobalVector("_ShadowTexOffset", texOffset);
            
            m_shadowRenderer.DrawShadow();
        }
    }
    #endregion
}
