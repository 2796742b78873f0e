// Stand-in for the Unity engine's API: rendering objects (Shader, Material, Texture, Sprite, Mesh, Renderers, Camera,
// Light, LODGroup, ...). They are plain objects that keep the values set on them; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> _Shaders = new Dictionary<string, Shader>();
        private static readonly Dictionary<string, int> _PropertyIds = new Dictionary<string, int>();
        private static readonly Dictionary<int, object> _Globals = new Dictionary<int, object>();

        // Shaders are engine assets: each name gives one shader object.
        public static Shader Find(string name)
        {
            // An unknown name still gives a new shader in this stub, unlike Unity, where
            // Shader.Find returns null for a shader it cannot find.
            if (!_Shaders.TryGetValue(name, out Shader shader))
            {
                shader = new Shader { name = name };
                _Shaders[name] = shader;
            }
            return shader;
        }

        public static int PropertyToID(string name)
        {
            if (!_PropertyIds.TryGetValue(name, out int id))
            {
                id = _PropertyIds.Count + 1;
                _PropertyIds[name] = id;
            }
            return id;
        }

        public static void SetGlobalTexture(string name, Texture value) => _Globals[PropertyToID(name)] = value;
        public static void SetGlobalVector(string name, Vector4 value) => _Globals[PropertyToID(name)] = value;
    }

    public class Material : Object
    {
        [NonSerialized] private readonly Dictionary<int, object> _Properties = new Dictionary<int, object>();

        // A material asset read from Resources.
        private Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            renderQueue = source.renderQueue;
            foreach (KeyValuePair<int, object> p in source._Properties)
                _Properties[p.Key] = p.Value;
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = -1;

        T Get<T>(int id, T fallback) => _Properties.TryGetValue(id, out object v) && v is T t ? t : fallback;

        public void SetColor(string name, Color value) => _Properties[Shader.PropertyToID(name)] = value;
        public Color GetColor(string name) => Get(Shader.PropertyToID(name), Color.white);
        public void SetFloat(string name, float value) => _Properties[Shader.PropertyToID(name)] = value;
        public float GetFloat(string name) => Get(Shader.PropertyToID(name), 0f);
        public void SetVector(string name, Vector4 value) => _Properties[Shader.PropertyToID(name)] = value;
        public void SetVector(int nameID, Vector4 value) => _Properties[nameID] = value;
        public void SetVectorArray(string name, Vector4[] values) => _Properties[Shader.PropertyToID(name)] = (Vector4[])values.Clone();
        public void SetTexture(string name, Texture value) => _Properties[Shader.PropertyToID(name)] = value;
        public Texture GetTexture(string name) => Get<Texture>(Shader.PropertyToID(name), null);
    }

    public enum FilterMode
    {
        Bilinear
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Default = 7
    }

    public class Texture : Object
    {
        [SerializeField] private int m_Width;
        [SerializeField] private int m_Height;

        public virtual int width { get => m_Width; set => m_Width = value; }
        public virtual int height { get => m_Height; set => m_Height = value; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }

    public sealed class Texture2D : Texture
    {
        [NonSerialized] private Color[] _Pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            _Pixels = new Color[width * height];
        }

        public static Texture2D blackTexture
        {
            get
            {
                // Each read makes a new 4×4 texture in this stub, while Unity returns one shared
                // built-in texture.
                Texture2D t = new Texture2D(4, 4);
                for (int i = 0; i < t._Pixels.Length; i++)
                    t._Pixels[i] = Color.black;
                return t;
            }
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (_Pixels == null || _Pixels.Length != width * height)
                _Pixels = new Color[width * height];
            _Pixels[y * width + x] = color;
        }

        /// <summary>
        /// In this stub the pixels stay only in the array, while Unity uploads them to the GPU at
        /// this call.
        /// </summary>
        public void Apply()
        {
        }
    }

    /// <summary>Nothing is drawn here, so a blit leaves the destination as it is.</summary>
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass)
        {
        }
    }

    public class RenderTexture : Texture
    {
        RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
        }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }

        /// <summary>
        /// Each call makes a new texture in this stub, while Unity may hand back a released texture
        /// from its pool.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format) => new RenderTexture(width, height, depthBuffer, format);

        /// <summary>
        /// The texture is not taken back by anything in this stub, while Unity returns it to its
        /// pool for reuse.
        /// </summary>
        public static void ReleaseTemporary(RenderTexture temp)
        {
        }
    }

    public sealed class Sprite : Object
    {
    }

    public enum MeshTopology
    {
        Triangles = 0
    }

    public sealed class Mesh : Object
    {
        [SerializeField] private Vector3[] m_Vertices = new Vector3[0];
        [SerializeField] private int[] m_Triangles = new int[0];
        [SerializeField] private Vector3[] m_Normals = new Vector3[0];
        [SerializeField] private Vector2[] m_Uv = new Vector2[0];
        [SerializeField] private Color[] m_Colors = new Color[0];
        [SerializeField] private Bounds m_Bounds;

        public Vector3[] vertices
        {
            get => (Vector3[])m_Vertices.Clone();
            set
            {
                m_Vertices = (Vector3[])value.Clone();
                RecalculateBounds();
            }
        }

        /// <summary>
        /// The indices are not checked against the vertex count in this stub, while Unity logs an
        /// error and keeps the old triangles when an index is out of range.
        /// </summary>
        public int[] triangles { get => (int[])m_Triangles.Clone(); set => m_Triangles = (int[])value.Clone(); }
        public Vector3[] normals { get => (Vector3[])m_Normals.Clone(); set => m_Normals = (Vector3[])value.Clone(); }
        public Vector2[] uv { get => (Vector2[])m_Uv.Clone(); set => m_Uv = (Vector2[])value.Clone(); }
        public Bounds bounds { get => m_Bounds; set => m_Bounds = value; }

        public void SetVertices(List<Vector3> inVertices) => vertices = inVertices.ToArray();
        public void SetIndices(int[] indices, MeshTopology topology, int submesh) => m_Triangles = (int[])indices.Clone();
        public void SetUVs(int channel, List<Vector2> uvs) => m_Uv = uvs.ToArray();
        public void SetColors(List<Color> inColors) => m_Colors = inColors.ToArray();

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0)
            {
                m_Bounds = new Bounds();
                return;
            }
            Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (Vector3 v in m_Vertices)
                b.Encapsulate(v);
            m_Bounds = b;
        }

        public void MarkDynamic()
        {
        }
    }

    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material[] m_Materials = new Material[0];
        [NonSerialized] private bool _Instanced;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }

        // Nothing is drawn: a renderer counts as seen while it is enabled on an active object.
        public bool isVisible => m_Enabled && gameObject.activeInHierarchy;

        /// <summary>
        /// This stub gives a zero-size box at the transform's position, while Unity gives the
        /// world-space box around the rendered geometry.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set
            {
                if (m_Materials.Length == 0)
                    m_Materials = new Material[1];
                m_Materials[0] = value;
            }
        }

        // Reading material gives this renderer its own copies, as in the engine.
        public Material material
        {
            get => materials.Length > 0 ? m_Materials[0] : null;
            set => sharedMaterial = value;
        }

        public Material[] materials
        {
            get
            {
                if (!_Instanced)
                {
                    for (int i = 0; i < m_Materials.Length; i++)
                        if (m_Materials[i] != null)
                            m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
                    _Instanced = true;
                }
                return (Material[])m_Materials.Clone();
            }
            set
            {
                m_Materials = (Material[])value.Clone();
                _Instanced = true;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class MeshFilter : Component
    {
        [SerializeField] private Mesh m_Mesh;
        [NonSerialized] private bool _Instanced;

        public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }

        // Reading mesh gives this filter its own copy, as in the engine.
        public Mesh mesh
        {
            get
            {
                if (!_Instanced && m_Mesh != null)
                {
                    Mesh copy = Instantiate(m_Mesh);
                    copy.name = m_Mesh.name + " Instance";
                    m_Mesh = copy;
                    _Instanced = true;
                }
                return m_Mesh;
            }
            set
            {
                m_Mesh = value;
                _Instanced = true;
            }
        }
    }

    public sealed class LineRenderer : Renderer
    {
        [SerializeField] private Vector3[] m_Positions = new Vector3[0];
        [SerializeField] private Color m_StartColor = Color.white;
        [SerializeField] private Color m_EndColor = Color.white;
        [SerializeField] private bool m_Loop;

        public int positionCount
        {
            get => m_Positions.Length;
            set => Array.Resize(ref m_Positions, Math.Max(0, value));
        }

        public Color startColor { get => m_StartColor; set => m_StartColor = value; }
        public Color endColor { get => m_EndColor; set => m_EndColor = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }

        /// <summary>
        /// An index outside positionCount throws IndexOutOfRangeException in this stub, while Unity
        /// logs an error and leaves the positions unchanged.
        /// </summary>
        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
    }

    public sealed class TrailRenderer : Renderer
    {
        public void Clear()
        {
        }
    }

    public sealed class Camera : Behaviour
    {
        [SerializeField] private float m_FieldOfView = 60f;
        [SerializeField] private float m_NearClipPlane = 0.3f;
        [SerializeField] private float m_FarClipPlane = 1000f;
        [SerializeField] private RenderTexture m_TargetTexture;
        [SerializeField] private int m_CullingMask = -1;

        /// <summary>The enabled camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.isActiveAndEnabled && c.tag == "MainCamera")
                        return c;
                return null;
            }
        }

        // Set only while a camera renders, which never happens here.
        public static Camera current => null;

        public float fieldOfView { get => m_FieldOfView; set => m_FieldOfView = value; }
        public RenderTexture targetTexture { get => m_TargetTexture; set => m_TargetTexture = value; }
        public int cullingMask { get => m_CullingMask; set => m_CullingMask = value; }

        float Aspect => (float)PixelWidth / PixelHeight;
        int PixelWidth => m_TargetTexture != null ? m_TargetTexture.width : Screen.width;
        int PixelHeight => m_TargetTexture != null ? m_TargetTexture.height : Screen.height;

        private Matrix4x4? _WorldToCameraMatrix;

        /// <summary>Follows the transform until a matrix is set.</summary>
        public Matrix4x4 worldToCameraMatrix
        {
            get => _WorldToCameraMatrix ?? Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * transform.worldToLocalMatrix;
            set => _WorldToCameraMatrix = value;
        }

        Matrix4x4 ProjectionMatrix => Matrix4x4.Perspective(m_FieldOfView, Aspect, m_NearClipPlane, m_FarClipPlane);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 viewport = WorldToViewportPoint(position);
            return new Vector3(viewport.x * PixelWidth, viewport.y * PixelHeight, viewport.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 view = worldToCameraMatrix.MultiplyPoint(position);
            Vector4 clip = ProjectionMatrix * new Vector4(view.x, view.y, view.z, 1f);
            float w = clip.w != 0f ? clip.w : 1f;
            return new Vector3((clip.x / w + 1f) * 0.5f, (clip.y / w + 1f) * 0.5f, -view.z);
        }

        public void SetReplacementShader(Shader shader, string replacementTag)
        {
        }
    }

    public sealed class Light : Behaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private float m_Intensity = 1f;

        public Color color { get => m_Color; set => m_Color = value; }
        public float intensity { get => m_Intensity; set => m_Intensity = value; }
    }

    public sealed class FlareLayer : Behaviour
    {
    }

    public sealed class Projector : Behaviour
    {
        [SerializeField] private Material m_Material;

        public Material material { get => m_Material; set => m_Material = value; }
    }

    [Serializable]
    public struct LOD
    {
        public float screenRelativeTransitionHeight;
        public Renderer[] renderers;
    }

    public class LODGroup : Component
    {
        [SerializeField] private LOD[] m_LODs = new LOD[0];

        public void SetLODs(LOD[] lods) => m_LODs = (LOD[])lods.Clone();
    }

    public static class StaticBatchingUtility
    {
        /// <summary>
        /// Nothing is combined in this stub, while Unity merges the static meshes under the root
        /// into batches.
        /// </summary>
        public static void Combine(GameObject staticBatchRoot)
        {
        }
    }

    public static class GL
    {
        public static bool invertCulling { get; set; }
    }

    public static class QualitySettings
    {
        public static int pixelLightCount { get; set; } = 4;
        public static int maximumLODLevel { get; set; }
        public static float lodBias { get; set; } = 1f;
    }

    public static class RenderSettings
    {
        public static Color ambientSkyColor { get; set; } = new Color(0.212f, 0.227f, 0.259f, 1f);
        public static Color ambientEquatorColor { get; set; } = new Color(0.114f, 0.125f, 0.133f, 1f);
        public static Color ambientGroundColor { get; set; } = new Color(0.047f, 0.043f, 0.035f, 1f);
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawRay(Vector3 from, Vector3 direction)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }
    }

    public class GUIStyle
    {
        public int fontSize { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }

    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style)
        {
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On,
        TwoSided,
        ShadowsOnly
    }
}
