// Stand-in for Unity's engine (UnityEngine), written for this project: Component, Behaviour and
// MonoBehaviour (coroutines, Invoke).
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Each component is tied to the GameObject held in the thread-static s_constructingFor when it
    /// is constructed, and forwards its name and component lookups to that object. Setting
    /// Behaviour.enabled reruns EngineHost.RefreshActivation on the object. MonoBehaviour passes
    /// its coroutines to CoroutineRunner and queues Invoke calls with EngineHost.
    /// </summary>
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
        public Transform transform => m_gameObject?.transform;

        public override string name
        {
            get { return m_gameObject.name; }
            set { m_gameObject.name = value; }
        }

        public T GetComponent<T>() => m_gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_gameObject.GetComponentsInChildren<T>(includeInactive);

        internal override void DestroyNow()
        {
            if (this is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (!m_destroyed && !m_destroying)
            {
                EngineHost.DestroyComponent(this);
            }
        }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        // Off: no Start, Update or LateUpdate; OnDisable and OnEnable are sent as it changes.
        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                m_enabled = value;
                EngineHost.RefreshActivation(m_gameObject);
            }
        }

        public bool isActiveAndEnabled => m_enabled && !m_destroyed && m_gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken;
        internal bool m_enableSent;
        internal bool m_started;

        // Runs at once up to the first yield; refused on an inactive object.
        public Coroutine StartCoroutine(IEnumerator routine) => CanRunCoroutines() ? CoroutineRunner.Start(this, routine, null) : null;

        // Finds the method by name, private too; StopCoroutine(name) stops only these.
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = EngineHost.FindMethod(GetType(), methodName);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            if (!CanRunCoroutines())
            {
                return null;
            }
            IEnumerator routine = (IEnumerator)m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
            return CoroutineRunner.Start(this, routine, methodName);
        }

        private bool CanRunCoroutines()
        {
            if (m_destroyed || !m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return false;
            }
            return true;
        }

        public void StopCoroutine(string methodName) => CoroutineRunner.StopWhere(c => c.m_owner == this && c.m_methodName == methodName);
        public void StopAllCoroutines() => CoroutineRunner.StopWhere(c => c.m_owner == this);

        // The named method (private too) after that much game time.
        public void Invoke(string methodName, float time) => EngineHost.AddInvoke(this, methodName, time);
    }
}
