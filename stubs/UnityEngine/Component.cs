// Stand-in for Unity's engine (UnityEngine), written for this project: Component, Behaviour and
// MonoBehaviour (coroutines, Invoke, the enabled state).
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        [ThreadStatic]
        internal static GameObject s_constructingFor;

        internal GameObject m_gameObject;

        public Component()
        {
            m_gameObject = s_constructingFor;
        }

        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject != null ? m_gameObject.transform : null;

        public override string name
        {
            get { return m_gameObject != null ? m_gameObject.name : base.name; }
            set
            {
                if (m_gameObject != null)
                {
                    m_gameObject.name = value;
                }
                else
                {
                    base.name = value;
                }
            }
        }

        public string tag
        {
            get { return m_gameObject.tag; }
            set { m_gameObject.tag = value; }
        }

        public bool CompareTag(string tag) => m_gameObject.CompareTag(tag);
        public Component GetComponent(Type type) => m_gameObject.GetComponent(type);
        public T GetComponent<T>() => m_gameObject.GetComponent<T>();
        public Component[] GetComponents(Type type) => m_gameObject.GetComponents(type);
        public T[] GetComponents<T>() => m_gameObject.GetComponents<T>();
        public Component GetComponentInChildren(Type t, bool includeInactive = false) => m_gameObject.GetComponentInChildren(t, includeInactive);
        public T GetComponentInChildren<T>() => m_gameObject.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => m_gameObject.GetComponentInChildren<T>(includeInactive);
        public Component[] GetComponentsInChildren(Type t, bool includeInactive = false) => m_gameObject.GetComponentsInChildren(t, includeInactive);
        public T[] GetComponentsInChildren<T>() => m_gameObject.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_gameObject.GetComponentsInChildren<T>(includeInactive);
        public Component GetComponentInParent(Type t) => m_gameObject.GetComponentInParent(t);
        public T GetComponentInParent<T>() => m_gameObject.GetComponentInParent<T>();

        internal override void DestroyNow()
        {
            if (m_destroyed || m_destroying)
            {
                return;
            }
            if (this is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            EngineHost.DestroyComponent(this);
        }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled != value)
                {
                    m_enabled = value;
                    EngineHost.RefreshActivation(m_gameObject);
                }
            }
        }

        public bool isActiveAndEnabled => m_enabled && !m_destroyed && m_gameObject != null && m_gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken;
        internal bool m_enableSent;
        internal bool m_started;

        public bool useGUILayout { get; set; } = true;

        public static void print(object message) => Debug.Log(message);

        // ---- Coroutines: run at once up to the first yield; refused on an inactive object ----

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: the routine is null.");
                return null;
            }
            return CanRunCoroutines() ? CoroutineRunner.Start(this, routine, null) : null;
        }

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        // Finds the method by name, private too; StopCoroutine(name) stops only these.
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = EngineHost.FindMethod(GetType(), methodName, value != null ? 1 : 0);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            if (!CanRunCoroutines())
            {
                return null;
            }
            IEnumerator routine = (IEnumerator)m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, value != null ? new[] { value } : null, null);
            return CoroutineRunner.Start(this, routine, methodName);
        }

        private bool CanRunCoroutines()
        {
            if (m_destroyed || m_gameObject == null || !m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return false;
            }
            return true;
        }

        public void StopCoroutine(string methodName) => CoroutineRunner.StopWhere(c => c.m_owner == this && c.m_methodName == methodName);
        public void StopCoroutine(IEnumerator routine) => CoroutineRunner.StopWhere(c => c.m_owner == this && c.m_routine == routine);
        public void StopCoroutine(Coroutine routine) => CoroutineRunner.StopWhere(c => c == routine);
        public void StopAllCoroutines() => CoroutineRunner.StopWhere(c => c.m_owner == this);

        // ---- Invoke: the named method (private too) after that much game time ----

        public void Invoke(string methodName, float time) => EngineHost.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineHost.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => EngineHost.CancelInvokes(this, null);
        public void CancelInvoke(string methodName) => EngineHost.CancelInvokes(this, methodName);
        public bool IsInvoking() => EngineHost.IsInvoking(this, null);
        public bool IsInvoking(string methodName) => EngineHost.IsInvoking(this, methodName);
    }
}
