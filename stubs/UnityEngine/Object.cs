// Stand-in for Unity's engine (UnityEngine), written for this project: the base of every engine
// object, with Unity's null semantics for destroyed objects, Destroy, Instantiate and the finder,
// ScriptableObject, and the attributes scripts put on classes and fields.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    public class Object
    {
        internal bool m_destroyed;
        internal bool m_destroying;
        private string m_name = "";

        public virtual string name
        {
            get { return m_name; }
            set { m_name = value ?? ""; }
        }

        public override string ToString() => name + " (" + GetType().FullName + ")";

        // A destroyed object equals null, as in Unity.
        public override bool Equals(object other) => other == null ? IsNull(this) : other is Object && this == (Object)other;

        public override int GetHashCode() => base.GetHashCode();

        private static bool IsNull(Object o) => (object)o == null || o.m_destroyed;

        public static bool operator ==(Object x, Object y) => IsNull(x) || IsNull(y) ? IsNull(x) && IsNull(y) : ReferenceEquals(x, y);

        public static bool operator !=(Object x, Object y) => !(x == y);

        // A copy of an asset (not a GameObject); the holders with data of their own override it.
        internal virtual Object CloneAsset()
        {
            Object copy = (Object)MemberwiseClone();
            copy.m_destroyed = false;
            return copy;
        }

        // What Destroy does to this object once it takes effect.
        internal virtual void DestroyNow()
        {
            m_destroyed = true;
        }

        // At the end of the frame; DestroyImmediate at once.
        public static void Destroy(Object obj)
        {
            if (!IsNull(obj))
            {
                EngineHost.QueueDestroy(obj);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj))
            {
                obj.DestroyNow();
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null && go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
            }
            else if (go != null)
            {
                go.m_dontDestroyOnLoad = true;
            }
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original);

        // Components (and GameObjects) on active objects in creation order, then live ScriptableObjects.
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in EngineHost.s_gameObjects.ToArray())
            {
                Object found = go is T ? go : (Object)go.GetComponent(typeof(T));
                if (found != null && go.activeInHierarchy)
                {
                    return (T)found;
                }
            }
            return (T)(Object)EngineHost.s_scriptables.Find(so => so is T);
        }

        // Components on active objects, in creation order.
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in EngineHost.s_gameObjects.ToArray())
            {
                if (go.activeInHierarchy)
                {
                    found.AddRange(go.GetComponents<T>());
                }
            }
            return found.ToArray();
        }
    }

    public class ScriptableObject : Object
    {
        // Awake and OnEnable run on the new instance, as in Unity.
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            T so = (T)Activator.CreateInstance(typeof(T), true);
            EngineHost.s_scriptables.Add(so);
            EngineHost.SendMessageTo(so, "Awake");
            EngineHost.SendMessageTo(so, "OnEnable");
            return so;
        }

        internal override void DestroyNow()
        {
            if (!m_destroyed)
            {
                EngineHost.SendMessageTo(this, "OnDisable");
                EngineHost.SendMessageTo(this, "OnDestroy");
                base.DestroyNow();
                EngineHost.s_scriptables.Remove(this);
            }
        }
    }
}
