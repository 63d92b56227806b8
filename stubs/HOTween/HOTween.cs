// Stand-in for HOTween (namespace Holoville.HOTween): HOTween.To really tweens the named float or
// Vector3 property of its target, eased; a hidden MonoBehaviour on a
// GameObject named "HOTween" (made when needed, again after EngineHost.Reset destroyed it) advances
// the tweens by Time.deltaTime each frame. Written for this project, not HOTween's code.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Holoville.HOTween
{
    /// <summary>
    /// Only two curves exist here; HOTween's own EaseType also has many others, such as EaseInSine,
    /// EaseOutQuad and EaseInOutElastic.
    /// </summary>
    public enum EaseType
    {
        Linear,
        EaseInOutQuad
    }

    public static class HOTween
    {
        private static readonly List<Tweener> s_tweeners = new List<Tweener>();
        private static HOTweenDriver s_driver;

        public static Tweener To(object target, float duration, TweenParms parms)
        {
            DropIfDriverDestroyed();
            if (ReferenceEquals(s_driver, null))
            {
                GameObject driverObject = new GameObject("HOTween");
                Object.DontDestroyOnLoad(driverObject);
                s_driver = driverObject.AddComponent<HOTweenDriver>();
            }
            Tweener tweener = new Tweener(target, duration, parms);
            s_tweeners.Add(tweener);
            return tweener;
        }

        // The live tweeners of target (there are no nested tweens here).
        public static List<Tweener> GetTweenersByTarget(object target, bool includeNestedTweens)
        {
            DropIfDriverDestroyed();
            return s_tweeners.FindAll(t => ReferenceEquals(t.target, target));
        }

        // Host/tests: kills every tweener and destroys the driver.
        public static void Reset()
        {
            s_tweeners.Clear();
            if (s_driver != null)
            {
                Object.DestroyImmediate(s_driver.gameObject);
            }
            s_driver = null;
        }

        internal static void Remove(Tweener tweener)
        {
            s_tweeners.Remove(tweener);
        }

        internal static void Update(float deltaTime)
        {
            foreach (Tweener tweener in s_tweeners.ToArray())
            {
                tweener.Advance(deltaTime);
            }
        }

        // EngineHost.Reset destroys every object, the driver too: what it drove is gone.
        private static void DropIfDriverDestroyed()
        {
            if (!ReferenceEquals(s_driver, null) && s_driver == null)
            {
                s_driver = null;
                s_tweeners.Clear();
            }
        }
    }

    internal class HOTweenDriver : MonoBehaviour
    {
        private void Update()
        {
            HOTween.Update(Time.deltaTime);
        }
    }

    /// <summary>
    /// Only Prop and Ease are here; HOTween's own TweenParms also sets delays, loops and callbacks
    /// such as OnComplete.
    /// </summary>
    public class TweenParms
    {
        internal readonly List<KeyValuePair<string, object>> Props = new List<KeyValuePair<string, object>>();
        internal EaseType EaseType;

        // endValue: what the target's property named propName reaches at the end.
        public TweenParms Prop(string propName, object endValue)
        {
            Props.Add(new KeyValuePair<string, object>(propName, endValue));
            return this;
        }

        public TweenParms Ease(EaseType easeType)
        {
            EaseType = easeType;
            return this;
        }
    }

    public class Tweener
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private readonly List<TweenProp> m_props = new List<TweenProp>();
        private readonly EaseType m_easeType;
        private float m_elapsed;
        private bool m_started;

        internal Tweener(object target, float duration, TweenParms parms)
        {
            this.target = target;
            this.duration = duration;
            m_easeType = parms.EaseType;
            foreach (KeyValuePair<string, object> prop in parms.Props)
            {
                // Only properties are looked up, and only float or Vector3 ones are kept; HOTween
                // also tweens fields and other types such as int, Vector2, Color and Quaternion,
                // which this stub skips with a warning.
                PropertyInfo property = target.GetType().GetProperty(prop.Key, Flags);
                Type type = property != null && property.CanWrite ? property.PropertyType : null;
                object end = type == typeof(float) && prop.Value is IConvertible ? Convert.ToSingle(prop.Value) : prop.Value;
                if (end != null && end.GetType() == type && (type == typeof(float) || type == typeof(Vector3)))
                {
                    m_props.Add(new TweenProp { Property = property, To = end });
                }
                else
                {
                    Debug.LogWarning("HOTween: " + target.GetType().Name + " has no writable float or Vector3 property named " + prop.Key + " for " + prop.Value);
                }
            }
        }

        public object target { get; private set; }
        public float duration { get; private set; }
        // Killed or complete.
        public bool destroyed { get; private set; }

        public void Kill()
        {
            destroyed = true;
            HOTween.Remove(this);
        }

        internal void Advance(float deltaTime)
        {
            Object unityObject = target as Object;
            if (!ReferenceEquals(unityObject, null) && unityObject == null)
            {
                Kill();
                return;
            }
            if (!m_started)
            {
                m_started = true;
                foreach (TweenProp prop in m_props)
                {
                    prop.From = prop.Property.GetValue(target);
                }
            }
            m_elapsed += deltaTime;
            bool done = m_elapsed >= duration;
            float t = done ? 1f : Ease(m_easeType, m_elapsed / duration);
            foreach (TweenProp prop in m_props)
            {
                prop.Property.SetValue(target, Lerp(prop.From, prop.To, t));
            }
            if (done)
            {
                Kill();
            }
        }

        // Progress 0..1 eased: InOutQuad is t² over the first half and its mirror over the second.
        internal static float Ease(EaseType ease, float t)
        {
            if (ease == EaseType.Linear)
            {
                return t;
            }
            return (float)(t < 0.5f ? 2.0 * t * t : 1.0 - 2.0 * (1.0 - t) * (1.0 - t));
        }

        private static object Lerp(object from, object to, float t)
        {
            if (from is float)
            {
                return (float)from + ((float)to - (float)from) * t;
            }
            return (Vector3)from + ((Vector3)to - (Vector3)from) * t;
        }

        private class TweenProp
        {
            public PropertyInfo Property;
            public object From;
            public object To;
        }
    }
}
