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

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        internal GameObject(string name, bool register)
        {
            this.name = name;
            m_transform = new Transform();
            AttachRaw(m_transform);
            EngineHost.RegisterGameObject(this);
        }

        public Transform transform => m_transform;
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool isStatic { get; set; }
        public bool activeSelf => m_activeSelf;

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = m_transform.parent;
                return !m_destroyed && m_activeSelf && ((object)parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            if (m_activeSelf != value && !m_destroyed)
            {
                m_activeSelf = value;
                EngineHost.RefreshActivation(this);
            }
        }

        // ---- Components ----

        internal void AttachRaw(Component c)
        {
            c.m_gameObject = this;
            m_components.Add(c);
            EngineHost.RegisterComponent(c);
        }

        // Creates the component (its field initialisers run) without sending any message.
        internal Component AddComponentRaw(Type type)
        {
            Component.s_constructingFor = this;
            try
            {
                Component c = (Component)Activator.CreateInstance(type, true);
                AttachRaw(c);
                return c;
            }
            finally
            {
                Component.s_constructingFor = null;
            }
        }

        // Awake and OnEnable run at once when the object is active (required components first).
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform))
            {
                return m_transform;
            }
            if (!typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent: '" + componentType + "' is not a component type that can be added.");
                return null;
            }
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                {
                    if (req != null && GetComponent(req) == null)
                    {
                        AddComponent(req);
                    }
                }
            }
            Component added = AddComponentRaw(componentType);
            EngineHost.RefreshActivation(this);
            return added;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
            {
                if (!c.m_destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component[] GetComponents(Type type)
        {
            return m_components.FindAll(c => !c.m_destroyed && type.IsInstanceOfType(c)).ToArray();
        }

        public T[] GetComponents<T>() => Array.ConvertAll(GetComponents(typeof(T)), c => (T)(object)c);

        // Depth first, this object first; inactive objects only if asked for.
        private void Collect(Type type, bool includeInactive, List<Component> into, bool firstOnly)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            into.AddRange(GetComponents(type));
            foreach (Transform child in m_transform.m_children.ToArray())
            {
                if (firstOnly && into.Count > 0)
                {
                    return;
                }
                child.gameObject.Collect(type, includeInactive, into, firstOnly);
            }
        }

        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            List<Component> found = new List<Component>();
            Collect(type, includeInactive, found, true);
            return found.Count > 0 ? found[0] : null;
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            List<Component> found = new List<Component>();
            Collect(type, includeInactive, found, false);
            return found.ToArray();
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => (T)(object)c);

        public Component GetComponentInParent(Type type)
        {
            for (Transform t = m_transform; t != null; t = t.parent)
            {
                Component c = t.gameObject.activeInHierarchy ? t.gameObject.GetComponent(type) : null;
                if (c != null)
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));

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
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            bool fromRoot = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            string rest = string.Join("/", parts, 1, parts.Length - 1);
            foreach (GameObject go in EngineHost.GameObjectsSnapshot())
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
