// Stand-in for Unity's camera (real projection) and rendering types. Nothing is drawn: Shader, Material,
// RenderTexture, Mesh, MaterialPropertyBlock, Graphics, GL and Gizmos keep what they are given.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Camera builds OpenGL-style projection and view matrices from its fields and maps points
    /// between world, viewport and screen space through them. The other classes keep what they are
    /// given in fields, dictionaries or lists so it can be read back.
    /// </summary>
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, Default = 7 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

    public sealed class Camera : Behaviour
    {
        [SerializeField] float m_FieldOfView = 60f, m_Near = 0.3f, m_Far = 1000f, m_OrthographicSize = 5f, m_Depth;
        [SerializeField] bool m_Orthographic, m_HDR, m_OcclusionCulling = true;
        [SerializeField] int m_CullingMask = -1;
        [SerializeField] CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
        [SerializeField] Color m_BackGroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        [SerializeField] RenderTexture m_TargetTexture;
        [SerializeField] RenderingPath m_RenderingPath = RenderingPath.UsePlayerSettings;
        [SerializeField] float m_Aspect;
        [SerializeField] bool m_CustomProjection;
        [SerializeField] Matrix4x4 m_Projection;
        Shader m_ReplacementShader;
        string m_ReplacementTag;

        public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
        public float nearClipPlane { get { return m_Near; } set { m_Near = value; } }
        public float farClipPlane { get { return m_Far; } set { m_Far = value; } }
        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public float depth { get { return m_Depth; } set { m_Depth = value; } }
        public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
        public CameraClearFlags clearFlags { get { return m_ClearFlags; } set { m_ClearFlags = value; } }
        public Color backgroundColor { get { return m_BackGroundColor; } set { m_BackGroundColor = value; } }
        public RenderTexture targetTexture { get { return m_TargetTexture; } set { m_TargetTexture = value; } }
        public RenderingPath renderingPath { get { return m_RenderingPath; } set { m_RenderingPath = value; } }
        public bool useOcclusionCulling { get { return m_OcclusionCulling; } set { m_OcclusionCulling = value; } }
        public bool hdr { get { return m_HDR; } set { m_HDR = value; } }

        public int pixelWidth { get { return m_TargetTexture != null ? m_TargetTexture.width : Screen.width; } }
        public int pixelHeight { get { return m_TargetTexture != null ? m_TargetTexture.height : Screen.height; } }

        /// <summary>The pixel rect's width over height until a value is set.</summary>
        public float aspect
        {
            get { return m_Aspect > 0 ? m_Aspect : pixelWidth / (float)pixelHeight; }
            set { m_Aspect = value; }
        }

        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (m_CustomProjection) return m_Projection;
                var p = new Matrix4x4();
                if (m_Orthographic)
                {
                    p[0, 0] = 1f / (m_OrthographicSize * aspect);
                    p[1, 1] = 1f / m_OrthographicSize;
                    p[2, 2] = -2f / (m_Far - m_Near);
                    p[2, 3] = -(m_Far + m_Near) / (m_Far - m_Near);
                    p[3, 3] = 1f;
                }
                else
                {
                    float f = 1f / (float)System.Math.Tan(m_FieldOfView * Mathf.Deg2Rad * 0.5f);
                    p[0, 0] = f / aspect;
                    p[1, 1] = f;
                    p[2, 2] = (m_Far + m_Near) / (m_Near - m_Far);
                    p[2, 3] = 2f * m_Far * m_Near / (m_Near - m_Far);
                    p[3, 2] = -1f;
                }
                return p;
            }
            set { m_Projection = value; m_CustomProjection = true; }
        }

        /// <summary>World to camera space; the camera looks down -z.</summary>
        public Matrix4x4 worldToCameraMatrix
        {
            get { return Matrix4x4.Scale(new Vector3(1, 1, -1)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse; }
        }

        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineHost.s_objects.ToArray())
                {
                    Camera cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled && go.tag == "MainCamera" && go.activeInHierarchy) return cam;
                }
                return null;
            }
        }

        /// <summary>x and y from 0 to 1 across the view; z the distance in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 cam = worldToCameraMatrix.MultiplyPoint3x4(position);
            Vector3 ndc = projectionMatrix.MultiplyPoint(cam);
            return new Vector3((ndc.x + 1f) * 0.5f, (ndc.y + 1f) * 0.5f, -cam.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Matrix4x4 inv = projectionMatrix.inverse;
            float x = position.x * 2f - 1f, y = position.y * 2f - 1f;
            Vector3 near = inv.MultiplyPoint(new Vector3(x, y, -1f)), far = inv.MultiplyPoint(new Vector3(x, y, 1f));
            float t = (-position.z - near.z) / (far.z - near.z);
            Vector3 cam = near + (far - near) * t;
            return worldToCameraMatrix.inverse.MultiplyPoint3x4(cam);
        }

        public void SetReplacementShader(Shader shader, string replacementTag)
        {
            m_ReplacementShader = shader;
            m_ReplacementTag = replacementTag;
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();
        static readonly Dictionary<string, object> s_globals = new Dictionary<string, object>();
        static readonly HashSet<string> s_keywords = new HashSet<string>();

        /// <summary>
        /// Any name yields a Shader here, which is made and cached on the first request for that
        /// name, whereas Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            if (!s_shaders.TryGetValue(name, out Shader s)) s_shaders[name] = s = new Shader { name = name };
            return s;
        }

        public static int PropertyToID(string name)
        {
            if (!s_ids.TryGetValue(name, out int id)) s_ids[name] = id = s_ids.Count + 1;
            return id;
        }

        public static void SetGlobalTexture(string name, Texture value) { s_globals[name] = value; }
        public static void SetGlobalVector(string name, Vector4 value) { s_globals[name] = value; }
        public static void SetGlobalFloat(string name, float value) { s_globals[name] = value; }
        public static Texture GetGlobalTexture(string name) { return s_globals.TryGetValue(name, out object v) ? v as Texture : null; }
        public static Vector4 GetGlobalVector(string name) { return s_globals.TryGetValue(name, out object v) && v is Vector4 x ? x : new Vector4(); }
        public static float GetGlobalFloat(string name) { return s_globals.TryGetValue(name, out object v) && v is float x ? x : 0f; }
        public static void EnableKeyword(string keyword) { s_keywords.Add(keyword); }
        public static void DisableKeyword(string keyword) { s_keywords.Remove(keyword); }
        public static bool IsKeywordEnabled(string keyword) { return s_keywords.Contains(keyword); }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();
        public Shader shader;
        public int renderQueue = 2000;

        /// <summary>
        /// The text only becomes the new shader's name, whereas Unity compiles it as shader source.
        /// </summary>
        public Material(string contents) { shader = new Shader { name = contents }; }
        public Material(Shader shader) { this.shader = shader; }
        /// <summary>
        /// This always reports success and sets nothing, whereas Unity activates the pass for
        /// drawing and can return false.
        /// </summary>
        public bool SetPass(int pass) { return true; }
        public void SetTexture(string propertyName, Texture texture) { m_textures[propertyName] = texture; }
    }

    public class Texture : Object
    {
        public int width, height;
        public TextureWrapMode wrapMode;
        public int anisoLevel = 1;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class RenderTexture : Texture
    {
        bool m_created;
        public bool useMipMap;
        public int depth;
        public RenderTextureFormat format;

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
        }
        public bool Create() { return m_created = true; }
        public void Release() { m_created = false; }
        public bool IsCreated() { return m_created; }
    }

    public class Sprite : Object { }

    public class Mesh : Object
    {
        public Vector3[] vertices;
        public Vector2[] uv;
        public int[] triangles;
        /// <summary>
        /// The submesh index is ignored and the array replaces all triangles, whereas Unity keeps a
        /// separate triangle list for each submesh.
        /// </summary>
        public void SetTriangles(int[] triangles, int submesh) { this.triangles = triangles; }
    }

    public sealed class MaterialPropertyBlock
    {
        readonly Dictionary<int, float> m_floats = new Dictionary<int, float>();
        public void Clear() { m_floats.Clear(); }
        public void AddFloat(int nameID, float value) { m_floats[nameID] = value; }
        public float GetFloat(int nameID) { return m_floats.TryGetValue(nameID, out float v) ? v : 0f; }
    }

    public static class Graphics
    {
        public struct DrawCall
        {
            public Mesh mesh;
            public Matrix4x4 matrix;
            public Material material;
            public int layer;
            public Camera camera;
            public float[] properties;
        }

        /// <summary>What DrawMesh was given (stand-in only; nothing is drawn).</summary>
        public static readonly List<DrawCall> Drawn = new List<DrawCall>();

        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera, int submeshIndex, MaterialPropertyBlock properties)
        {
            // Of the property block only the _ShadowIntensity value is kept, or 0 when it was
            // never added, and submeshIndex is ignored, whereas Unity draws the mesh with the
            // whole block.
            Drawn.Add(new DrawCall { mesh = mesh, matrix = matrix, material = material, layer = layer, camera = camera, properties = properties == null ? null : new[] { properties.GetFloat(Shader.PropertyToID("_ShadowIntensity")) } });
        }
    }

    public static class GL
    {
        public const int LINES = 1, QUADS = 7;
        /// <summary>The vertices given since the start (stand-in only; nothing is drawn).</summary>
        public static readonly List<Vector3> Vertices = new List<Vector3>();
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadPixelMatrix() { }
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Color(Color c) { }
        public static void Vertex(Vector3 v) { Vertices.Add(v); }
        public static void Vertex3(float x, float y, float z) { Vertices.Add(new Vector3(x, y, z)); }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawIcon(Vector3 center, string name) { }
    }

    public class Renderer : Component
    {
        public Material[] sharedMaterials = new Material[0];
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    [RequireComponent(typeof(Renderer))]
    public sealed class ParticleSystem : Component { }
    public sealed class Animator : Behaviour { }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1 }
}
