// Stand-in for Unity's engine (UnityEngine), written for this project: renderers, meshes,
// materials, shaders and cameras as plain holders of what is set on them; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        internal Material[] m_materials = new Material[0];
        internal bool m_ownsMaterial;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public bool isVisible => enabled && gameObject.activeInHierarchy;

        public Material sharedMaterial
        {
            get { return m_materials.Length > 0 ? m_materials[0] : null; }
            set
            {
                m_materials = m_materials.Length > 0 ? m_materials : new Material[1];
                m_materials[0] = value;
                m_ownsMaterial = false;
            }
        }

        // As Unity: the first use gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (!m_ownsMaterial && sharedMaterial != null)
                {
                    m_materials[0] = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
                    m_ownsMaterial = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                m_ownsMaterial = true;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_materials.Clone(); }
            set { m_materials = (Material[])(value ?? new Material[0]).Clone(); m_ownsMaterial = false; }
        }

        public Material[] materials
        {
            get { return sharedMaterials; }
            set { m_materials = (Material[])(value ?? new Material[0]).Clone(); m_ownsMaterial = true; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public bool autodestruct { get; set; }
        public bool emitting { get; set; } = true;
        public void Clear() { }
    }

    public sealed class MeshFilter : Component
    {
        private Mesh m_mesh;
        private bool m_ownsMesh;

        public Mesh sharedMesh
        {
            get { return m_mesh; }
            set { m_mesh = value; m_ownsMesh = false; }
        }

        // As Unity: the first use gives this filter its own copy of the shared mesh.
        public Mesh mesh
        {
            get
            {
                if (!m_ownsMesh)
                {
                    m_mesh = m_mesh != null ? (Mesh)m_mesh.CloneAsset() : new Mesh();
                    m_ownsMesh = true;
                }
                return m_mesh;
            }
            set { m_mesh = value; m_ownsMesh = true; }
        }
    }

    public sealed class Mesh : Object
    {
        private Vector3[] m_vertices = new Vector3[0];
        private Vector3[] m_normals = new Vector3[0];
        private Vector2[] m_uv = new Vector2[0];
        private Color[] m_colors = new Color[0];
        private int[] m_triangles = new int[0];

        private static T[] Copy<T>(T[] a) => a != null ? (T[])a.Clone() : new T[0];

        public bool isReadable { get; private set; } = true;
        public Bounds bounds { get; set; }
        public int vertexCount => m_vertices.Length;
        public Vector3[] vertices { get { return Copy(m_vertices); } set { m_vertices = Copy(value); } }
        public Vector3[] normals { get { return Copy(m_normals); } set { m_normals = Copy(value); } }
        public Vector2[] uv { get { return Copy(m_uv); } set { m_uv = Copy(value); } }
        public Color[] colors { get { return Copy(m_colors); } set { m_colors = Copy(value); } }
        public int[] triangles { get { return Copy(m_triangles); } set { m_triangles = Copy(value); } }

        public void Clear()
        {
            m_vertices = new Vector3[0];
            m_normals = new Vector3[0];
            m_uv = new Vector2[0];
            m_colors = new Color[0];
            m_triangles = new int[0];
        }

        public void RecalculateBounds()
        {
            Bounds b = new Bounds(m_vertices.Length > 0 ? m_vertices[0] : Vector3.zero, Vector3.zero);
            Array.ForEach(m_vertices, b.Encapsulate);
            bounds = b;
        }

        public void RecalculateNormals() { }

        public void UploadMeshData(bool markNoLongerReadable)
        {
            isReadable = isReadable && !markNoLongerReadable;
        }

        internal override Object CloneAsset()
        {
            Mesh m = (Mesh)base.CloneAsset();
            m.m_vertices = Copy(m_vertices);
            m.m_normals = Copy(m_normals);
            m.m_uv = Copy(m_uv);
            m.m_colors = Copy(m_colors);
            m.m_triangles = Copy(m_triangles);
            return m;
        }
    }

    // Properties are kept by name; without the shader's source every property is taken to exist.
    public class Material : Object
    {
        private Dictionary<string, object> m_props = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_props = new Dictionary<string, object>(source.m_props);
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = -1;
        public Color color { get { return Get("_Color", Color.white); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        private T Get<T>(string name, T fallback)
        {
            object v;
            return m_props.TryGetValue(name, out v) && v is T ? (T)v : fallback;
        }

        public bool HasProperty(string name) => true;
        public void SetFloat(string name, float value) => m_props[name] = value;
        public void SetInt(string name, int value) => m_props[name] = (float)value;
        public void SetColor(string name, Color value) => m_props[name] = value;
        public void SetVector(string name, Vector4 value) => m_props[name] = value;
        public void SetMatrix(string name, Matrix4x4 value) => m_props[name] = value;
        public void SetTexture(string name, Texture value) => m_props[name] = value;
        public float GetFloat(string name) => Get(name, 0f);
        public int GetInt(string name) => (int)Get(name, 0f);
        public Color GetColor(string name) => Get(name, new Color(0f, 0f, 0f, 0f));
        public Vector4 GetVector(string name) => Get(name, Vector4.zero);
        public Matrix4x4 GetMatrix(string name) => Get(name, Matrix4x4.identity);
        public Texture GetTexture(string name) => Get<Texture>(name, null);

        internal override Object CloneAsset() => new Material(this);
    }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
        private static readonly Dictionary<string, object> s_globals = new Dictionary<string, object>();

        private Shader()
        {
        }

        // Every name is found (there are no shader assets to miss); the same name, the same shader.
        public static Shader Find(string name)
        {
            Shader s;
            if (!s_shaders.TryGetValue(name, out s))
            {
                s_shaders[name] = s = new Shader { name = name };
            }
            return s;
        }

        // True unless the host named this shader in EngineHost.UnsupportedShaders.
        public bool isSupported => !EngineHost.UnsupportedShaders.Contains(name);

        private static T GetGlobal<T>(string name, T fallback)
        {
            object v;
            return s_globals.TryGetValue(name, out v) && v is T ? (T)v : fallback;
        }

        public static void SetGlobalFloat(string name, float value) => s_globals[name] = value;
        public static void SetGlobalColor(string name, Color value) => s_globals[name] = value;
        public static void SetGlobalVector(string name, Vector4 value) => s_globals[name] = value;
        public static void SetGlobalMatrix(string name, Matrix4x4 value) => s_globals[name] = value;
        public static float GetGlobalFloat(string name) => GetGlobal(name, 0f);
        public static Color GetGlobalColor(string name) => GetGlobal(name, new Color(0f, 0f, 0f, 0f));
        public static Vector4 GetGlobalVector(string name) => GetGlobal(name, Vector4.zero);
        public static Matrix4x4 GetGlobalMatrix(string name) => GetGlobal(name, Matrix4x4.identity);

        internal static void Reset()
        {
            s_shaders.Clear();
            s_globals.Clear();
        }
    }

    // Camera space looks down -Z, as Unity's: worldToCameraMatrix flips Z of the camera's own space.
    public sealed class Camera : Behaviour
    {
        private float? m_aspect;

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        // The enabled one tagged "MainCamera" on an active object.
        public static Camera main => Array.Find(allCameras, c => c.CompareTag("MainCamera"));

        // Enabled cameras on active objects, by depth.
        public static Camera[] allCameras
        {
            get
            {
                List<Camera> cams = new List<Camera>();
                foreach (Object o in EngineHost.FindObjects(typeof(Camera)))
                {
                    if (((Camera)o).enabled)
                    {
                        cams.Add((Camera)o);
                    }
                }
                cams.Sort((a, b) => a.depth.CompareTo(b.depth));
                return cams.ToArray();
            }
        }

        public float aspect
        {
            get { return m_aspect ?? (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f); }
            set { m_aspect = value; }
        }

        public Matrix4x4 worldToCameraMatrix => Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
        public Matrix4x4 cameraToWorldMatrix => worldToCameraMatrix.inverse;

        public Matrix4x4 projectionMatrix => orthographic
            ? Matrix4x4.Ortho(-orthographicSize * aspect, orthographicSize * aspect, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane)
            : Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);

        // Half the view's height at this distance in front of the camera.
        private float HalfHeight(float distance) => orthographic ? orthographicSize : distance * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        // x and y from 0 to 1 across the view, z the distance in front of the camera.
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float h = HalfHeight(v.z);
            return cameraToWorldMatrix.MultiplyPoint3x4(new Vector3((v.x * 2f - 1f) * h * aspect, (v.y * 2f - 1f) * h, -v.z));
        }

        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            Vector3 c = worldToCameraMatrix.MultiplyPoint3x4(w);
            float h = HalfHeight(-c.z);
            return h == 0f ? new Vector3(0.5f, 0.5f, -c.z) : new Vector3(c.x / (h * aspect) * 0.5f + 0.5f, c.y / h * 0.5f + 0.5f, -c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z));

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        public void Render() { }
    }
}
