// Stand-in for Unity's engine (UnityEngine), written for this project: renderers, meshes,
// materials, shaders, cameras, particle systems, legacy animation and colliders as plain holders of
// what is set on them; nothing is drawn or simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material m_material;
        private bool m_ownsMaterial;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get { return m_material; }
            set { m_material = value; m_ownsMaterial = false; }
        }

        // As Unity: the first use gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (!m_ownsMaterial && m_material != null)
                {
                    m_material = new Material(m_material) { name = m_material.name + " (Instance)" };
                    m_ownsMaterial = true;
                }
                return m_material;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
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
        }
    }

    // The arrays are copied in and out, as Unity's.
    public sealed class Mesh : Object
    {
        private Vector3[] m_vertices = new Vector3[0];
        private Color[] m_colors = new Color[0];

        public Vector3[] vertices { get { return (Vector3[])m_vertices.Clone(); } set { m_vertices = (Vector3[])value.Clone(); } }
        public Color[] colors { get { return (Color[])m_colors.Clone(); } set { m_colors = (Color[])value.Clone(); } }

        public void UploadMeshData(bool markNoLongerReadable)
        {
        }
    }

    // Properties are kept by name.
    public class Material : Object
    {
        private readonly Dictionary<string, object> m_props = new Dictionary<string, object>();

        // Nothing is drawn, so the shader is not kept.
        public Material(Shader shader)
        {
        }

        public Material(Material source)
        {
            name = source.name;
            m_props = new Dictionary<string, object>(source.m_props);
        }

        public Color color { get { return m_props.TryGetValue("_Color", out object c) ? (Color)c : Color.white; } set { m_props["_Color"] = value; } }
        public Texture2D mainTexture { get { return m_props.TryGetValue("_MainTex", out object t) ? (Texture2D)t : null; } set { m_props["_MainTex"] = value; } }

        public void SetFloat(string name, float value) => m_props[name] = value;
        public void SetInt(string name, int value) => m_props[name] = (float)value;

        internal override Object CloneAsset() => new Material(this);
    }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
        internal static readonly Dictionary<string, Matrix4x4> s_globals = new Dictionary<string, Matrix4x4>();

        private Shader()
        {
        }

        // Every name is found (there are no shader assets to miss); the same name, the same shader.
        public static Shader Find(string name)
        {
            if (!s_shaders.TryGetValue(name, out Shader s))
            {
                s_shaders[name] = s = new Shader { name = name };
            }
            return s;
        }

        public bool isSupported => true;

        public static void SetGlobalMatrix(string name, Matrix4x4 value) => s_globals[name] = value;
        public static Matrix4x4 GetGlobalMatrix(string name) => s_globals.TryGetValue(name, out Matrix4x4 m) ? m : Matrix4x4.identity;
    }

    // Camera space looks down -Z, as Unity's.
    public sealed class Camera : Behaviour
    {
        public Matrix4x4 cameraToWorldMatrix => Matrix4x4.TRS(transform.position, transform.rotation, new Vector3(1f, 1f, -1f));
    }

    // Playing from Play until Stop; Emit(n) adds to particleCount, Clear zeroes it.
    public sealed class ParticleSystem : Component
    {
        public bool enableEmission { get; set; } = true;
        public float startLifetime { get; set; } = 5f;
        public bool isPlaying { get; private set; }
        public int particleCount { get; private set; }

        private ParticleSystem[] Targets(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        public void Play(bool withChildren = true) => Array.ForEach(Targets(withChildren), ps => ps.isPlaying = true);
        public void Stop(bool withChildren = true) => Array.ForEach(Targets(withChildren), ps => ps.isPlaying = false);
        public void Clear(bool withChildren = true) => Array.ForEach(Targets(withChildren), ps => ps.particleCount = 0);
        public void Emit(int count) => particleCount += count;
    }

    // Nothing here gives an Animation a clip, so Play() has nothing to play: false, as Unity answers then.
    public sealed class Animation : Behaviour
    {
        public bool Play() => false;
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }
}
