// Stand-in for Unity's engine (UnityEngine), written for this project: GameObject, its components
// and its active state, and the finder by name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_dontDestroyOnLoad;
        private readonly Transform m_transform;

        public GameObject(string name)
        {
            this.name = name;
            m_transform = (Transform)AddComponentRaw(typeof(Transform));
            EngineHost.s_gameObjects.Add(this);
        }

        public Transform transform => m_transform;
        public int layer { get; set; }
        public bool activeSelf => m_activeSelf;

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = m_transform.parent;
                return !m_destroyed && m_activeSelf && ((object)parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf != value && !m_destroyed)
            {
                m_activeSelf = value;
                EngineHost.RefreshActivation(this);
            }
        }

        // Creates the component (its field initialisers run) without sending any message.
        internal Component AddComponentRaw(Type type)
        {
            Component.s_constructingFor = this;
            try
            {
                Component c = (Component)Activator.CreateInstance(type, true);
                c.m_gameObject = this;
                m_components.Add(c);
                if (c is MonoBehaviour)
                {
                    EngineHost.s_behaviours.Add((MonoBehaviour)c);
                }
                return c;
            }
            finally
            {
                Component.s_constructingFor = null;
            }
        }

        // Awake and OnEnable run at once when the object is active.
        public T AddComponent<T>() where T : Component
        {
            T added = (T)AddComponentRaw(typeof(T));
            EngineHost.RefreshActivation(this);
            return added;
        }

        public Component GetComponent(Type type) => m_components.Find(c => !c.m_destroyed && type.IsInstanceOfType(c));

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public T[] GetComponents<T>() => Array.ConvertAll(m_components.FindAll(c => !c.m_destroyed && c is T).ToArray(), c => (T)(object)c);

        // Depth first, this object first; inactive objects only if asked for.
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            if (includeInactive || activeInHierarchy)
            {
                found.AddRange(GetComponents<T>());
                foreach (Transform child in m_transform.m_children)
                {
                    found.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
                }
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] found = GetComponentsInChildren<T>(includeInactive);
            return found.Length > 0 ? found[0] : default(T);
        }

        internal override void DestroyNow()
        {
            if (!m_destroyed && !m_destroying)
            {
                EngineHost.DestroyGameObject(this);
            }
        }

        // An active object by name; a path with '/' walks down from an object of the first name
        // (from a root object if the path starts with '/').
        public static GameObject Find(string name)
        {
            bool fromRoot = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            string rest = string.Join("/", parts, 1, parts.Length - 1);
            foreach (GameObject go in EngineHost.s_gameObjects.ToArray())
            {
                if (go.name != parts[0] || !go.activeInHierarchy || (fromRoot && go.transform.parent != null))
                {
                    continue;
                }
                Transform t = rest.Length > 0 ? go.transform.Find(rest) : go.transform;
                if (t != null && t.gameObject.activeInHierarchy)
                {
                    return t.gameObject;
                }
            }
            return null;
        }
    }
}
