/*
 * Manages shadows for a camera that redraws shadow casters with a replacement shader, plus a quad
 * mesh for blob shadows. Awake sets up the camera and loads the shader, material and textures.
 * Only when all of them are found does it set inited, which DrawShadow checks. Entities join
 * through AddShadowInstance and leave through RemoveShadowInstance, which also set their
 * intensity. DrawShadow must run every frame, since Graphics.DrawMesh only queues for the current
 * frame. It draws a blob quad per entity or, for the main player in planar mode, passes the light
 * direction to the entity.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Camera))]
public class ShadowRenderer : MonoBehaviour {


    Vector3 m_directionalLight;
    Camera m_camera;
    Shader m_shadowShader;
    Material m_shadowMat;
    Texture2D m_shadowBorder;
    MaterialPropertyBlock m_mpb;
    bool inited = false;
    Mesh m_shadowQuad;
    List<IShadowEntity> m_shadowInstances = new List<IShadowEntity>();
    ShadowQuality m_quality = ShadowQuality.MainPlayerPlanar;
    static readonly int _ShadowIntensity_ID = Shader.PropertyToID("_ShadowIntensity");

    static int BLOB_LAYER = LayerMask.NameToLayer("BlobShadow");
    static int EFFECT_LAYER = LayerMask.NameToLayer("Effect");

	void Awake () 
    {
        CreateMesh();
        m_camera = GetComponent<Camera>();
        // Lower depth renders this camera before cameras with higher depth; the white clear and
        // square aspect give a square shadow target.
        m_camera.depth = -2f;
        m_camera.backgroundColor = new Color(1f, 1f, 1f, 1f);
        m_camera.clearFlags = CameraClearFlags.SolidColor;
        m_camera.aspect = 1f;
        m_shadowShader = Shader.Find("Hidden/Shadow");
        if (m_shadowShader == null) 
        {
            Debug.LogError("ShadowShader 未找到!");
            return;
        }
        var dummyShader = Shader.Find("Hidden/Blob-Shadow-Dummy");
        if(dummyShader==null)
        {
            Debug.LogError("Blob Shadow Dummy Shader 未找到!");
            return;
        }
        // Objects whose shaders carry a Shadow tag are redrawn with the shadow shader; objects
        // without that tag are not drawn by this camera.
        m_camera.SetReplacementShader(m_shadowShader, "Shadow");
        m_shadowMat = new Material(dummyShader);
        var blobshadow = Resources.Load("Texture/blobshadow", typeof(Texture2D)) as Texture2D;
        if (blobshadow == null ) 
        {
            Debug.LogError("丢失 Resources/Texture/blobshadow");
            return;
        }
        m_shadowBorder = Resources.Load<Texture2D>("Texture/border");
        if (m_shadowBorder == null)
        {
            Debug.LogError("Resources/Texture/border 未找到!");
            return;
        }
        Shader.SetGlobalTexture("_ShadowBorder", m_shadowBorder);
        m_shadowMat.SetTexture("_MainTex", blobshadow);
        m_mpb = new MaterialPropertyBlock();
        // Needs m_camera set above, since SetShadowQuality uses it; any early return above skips
        // this and leaves inited false.
        SetShadowQuality(ShadowQuality.MainPlayerPlanar);
		inited = true;
    }

    void OnDestroy()
    {
        Object.DestroyImmediate(m_shadowMat);
    }
	
	void CreateMesh () 
    {
        //一个Quad 用于shadow
        m_shadowQuad = new Mesh();

        //设置顶点
        Vector3[] vertices = new Vector3[4];
        Vector2[] uv = new Vector2[4];
        int[] tris = new int[6];

        // A 1 by 1 quad in the XZ plane centred on the origin, so scaling X and Z by the shadow
        // size gives its footprint.
        vertices[0] = Vector3.forward*0.5f - Vector3.right*0.5f;
        vertices[1] = Vector3.forward*0.5f + Vector3.right*0.5f;
        vertices[2] = -Vector3.forward*0.5f - Vector3.right*0.5f;
        vertices[3] = -Vector3.forward*0.5f + Vector3.right*0.5f;

        uv[0] = new Vector2(0, 1);
        uv[1] = new Vector2(1, 1);
        uv[2] = new Vector2(0, 0);
        uv[3] = new Vector2(1, 0);

        tris[0] = 0;
        tris[1] = 1;
        tris[2] = 3;
        tris[3] = 0;
        tris[4] = 3;
        tris[5] = 2;

        m_shadowQuad.vertices = vertices;
        m_shadowQuad.uv = uv;
        m_shadowQuad.SetTriangles(tris, 0);
	}

    public void SetRT (RenderTexture rt)
    {
        m_camera.targetTexture = rt;
    }

    public void AddShadowInstance (IShadowEntity inst) {
        // A duplicate add does nothing; a new entity starts at full intensity, and removal sets it
        // back to 0.
        if (!m_shadowInstances.Contains(inst)) {
            inst.SetShadowIntensity(1f);
            m_shadowInstances.Add(inst);
        }
    }

    public void RemoveShadowInstance (IShadowEntity inst) {
        var index = m_shadowInstances.IndexOf(inst);
        if (index != -1) {
            m_shadowInstances[index].SetShadowIntensity(0f);
            m_shadowInstances.RemoveAt(index);
        }       
    }

    public void DrawShadow()
    {
        if (!inited)
        {
            return;
        }
        // In planar mode blobs are queued for the main camera on the Effect layer; otherwise they
        // go to this camera on the BlobShadow layer, which its culling mask includes.
        var cam = m_quality == ShadowQuality.MainPlayerPlanar ? Camera.main : m_camera;
        var layer = m_quality == ShadowQuality.MainPlayerPlanar ? EFFECT_LAYER : BLOB_LAYER;
        int cnt = m_shadowInstances.Count;
        for (int i = 0; i < cnt ;i++) {
            var obj = m_shadowInstances [i];
            if (obj.IsMainPlayer()) 
            {
                if (m_quality == ShadowQuality.MainPlayerPlanar) 
                {
                    // The main player in planar mode gets no blob; it receives the direction
                    // opposite the stored light, which stays zero until SetDirectionalLight is
                    // called.
                    obj.UpdatePlannarShadow(- m_directionalLight);
                } 
                else 
                {
                    DrawBlobShadow(obj, obj.GetLocalToWorldMatrix(), obj.GetShadowSize(),cam,layer);
                }
            } 
            else 
            {
                DrawBlobShadow(obj, obj.GetLocalToWorldMatrix(), obj.GetShadowSize(),cam,layer);
            }
        }
    }

    void DrawBlobShadow (IShadowEntity entity, Matrix4x4 matrix, float size,Camera cam, int layer) {
        // One property block serves every entity, so it is cleared before this entity's intensity
        // is added.
        m_mpb.Clear();
        m_mpb.AddFloat(_ShadowIntensity_ID, entity.GetShadowIntensity());

        // Scale is applied before the entity matrix: size 2 makes a 2 by 2 footprint in the
        // entity's local XZ plane, which the entity matrix then places in the world.
        Vector3 v = new Vector3(size, 1f, size);
        Matrix4x4 m = Matrix4x4.Scale(v);

        Graphics.DrawMesh(m_shadowQuad, matrix * m, m_shadowMat, layer, cam, 0, m_mpb);
    }

    public void SetDirectionalLight(Vector3 lightDir) 
    {
        m_directionalLight = lightDir;
    }

    /// <summary>
    /// Projects points onto the plane n·p + D = 0 along a directional light L, as dot(n, L) times
    /// identity minus L times the plane row (n, D). With n (0,1,0), D 0 and L (0,1,0), dot is 1,
    /// row 1 becomes zero, and point (3,5,2) maps to (3,0,2).
    /// </summary>
    public static Matrix4x4 UpdateShadowMatrix(Vector3 planeNormal, float D, Vector3 light) {
        Matrix4x4 matrix = Matrix4x4.identity;
        float dot = Vector3.Dot(planeNormal, light);
        matrix[0, 0] = dot - planeNormal.x * light.x;
        matrix[0, 1] = -planeNormal.y * light.x;
        matrix[0, 2] = -planeNormal.z * light.x;
        matrix[0, 3] = -D * light.x;
        matrix[1, 0] = -planeNormal.x * light.y;
        matrix[1, 1] = dot - planeNormal.y * light.y;
        matrix[1, 2] = -planeNormal.z * light.y;
        matrix[1, 3] = -D * light.y;
        matrix[2, 0] = -planeNormal.x * light.z;
        matrix[2, 1] = -planeNormal.y * light.z;
        matrix[2, 2] = dot - planeNormal.z * light.z;
        matrix[2, 3] = -D * light.z;
        matrix[3, 0] = 0f;
        matrix[3, 1] = 0f;
        matrix[3, 2] = 0f;
        matrix[3, 3] = dot;
        return matrix;
    }
    
    public void SetShadowQuality (ShadowQuality quality) {
        m_quality = quality;
        // Off disables the camera and switches shader keywords to the off variant; Blob and
        // MainPlayerPlanar enable it and differ only in whether the MainPlayer layer is culled in.
        // Any other value is only stored.
        if (quality == ShadowQuality.Off) {
            m_camera.enabled = false;
            Shader.DisableKeyword("PLANAR_SHADOW_ON");
            Shader.EnableKeyword("PLANAR_SHADOW_OFF");
        }
        else if (quality == ShadowQuality.Blob) {
            m_camera.cullingMask = 1 << LayerMask.NameToLayer("BlobShadow");
            m_camera.enabled = true;
            Shader.EnableKeyword("PLANAR_SHADOW_ON");
            Shader.DisableKeyword("PLANAR_SHADOW_OFF");
        }
        else if (quality == ShadowQuality.MainPlayerPlanar) {
            m_camera.cullingMask = 1 << (LayerMask.NameToLayer("BlobShadow"))//小怪blob影
                                 | 1 << (LayerMask.NameToLayer("MainPlayer"));//角色影
            m_camera.enabled = true;
            Shader.EnableKeyword("PLANAR_SHADOW_ON");
            Shader.DisableKeyword("PLANAR_SHADOW_OFF");
        }
    }
}
