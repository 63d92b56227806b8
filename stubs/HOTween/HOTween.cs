// Stand-in for HOTween (namespace Holoville.HOTween): HOTween.To really tweens the named float,
// Vector3 or Color property or field of its target, eased; a hidden MonoBehaviour on a
// GameObject named "HOTween" (made when needed, again after EngineHost.Reset destroyed it) advances
// the tweens by Time.deltaTime each frame. Written for this project, not HOTween's code.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Holoville.HOTween
{
    // HOTween's first values, in its order.
    public enum EaseType
    {
        Linear,
        EaseInSine,
        EaseOutSine,
        EaseInOutSine,
        EaseInQuad,
        EaseOutQuad,
        EaseInOutQuad,
        EaseInCubic,
        EaseOutCubic,
        EaseInOutCubic,
        EaseInQuart,
        EaseOutQuart,
        EaseInOutQuart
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

    public class TweenParms
    {
        internal readonly List<KeyValuePair<string, object>> Props = new List<KeyValuePair<string, object>>();
        internal EaseType EaseType = EaseType.EaseOutQuad;

        // endValue: what the target's property or field named propName reaches at the end.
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
                PropertyInfo property = target.GetType().GetProperty(prop.Key, Flags);
                if (property != null && !property.CanWrite)
                {
                    property = null;
                }
                FieldInfo field = target.GetType().GetField(prop.Key, Flags);
                Type type = property != null ? property.PropertyType : field?.FieldType;
                object end = type == typeof(float) && prop.Value is IConvertible ? Convert.ToSingle(prop.Value) : prop.Value;
                if (end != null && end.GetType() == type
                    && (type == typeof(float) || type == typeof(Vector3) || type == typeof(Color)))
                {
                    m_props.Add(new TweenProp { Property = property, Field = field, To = end });
                }
                else
                {
                    Debug.LogWarning("HOTween: " + target.GetType().Name + " has no writable float, Vector3 or Color named " + prop.Key + " for " + prop.Value);
                }
            }
        }

        public object target { get; private set; }
        public float duration { get; private set; }
        public bool isComplete { get; private set; }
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
                    prop.From = prop.Property != null ? prop.Property.GetValue(target) : prop.Field.GetValue(target);
                }
            }
            m_elapsed += deltaTime;
            bool done = m_elapsed >= duration;
            float t = done ? 1f : Ease(m_easeType, m_elapsed / duration);
            foreach (TweenProp prop in m_props)
            {
                object value = Lerp(prop.From, prop.To, t);
                if (prop.Property != null)
                {
                    prop.Property.SetValue(target, value);
                }
                else
                {
                    prop.Field.SetValue(target, value);
                }
            }
            if (done)
            {
                isComplete = true;
                Kill();
            }
        }

        // Progress 0..1 eased: the In curve f, Out = 1 - f(1 - t), InOut = each half of them.
        internal static float Ease(EaseType ease, float t)
        {
            if (ease == EaseType.Linear)
            {
                return t;
            }
            int kind = ((int)ease - 1) % 3;
            int power = ((int)ease - 1) / 3 + 1;
            Func<double, double> f = x => power == 1 ? 1.0 - Math.Cos(x * Math.PI / 2.0) : Math.Pow(x, power);
            if (kind == 0)
            {
                return (float)f(t);
            }
            if (kind == 1)
            {
                return (float)(1.0 - f(1.0 - t));
            }
            return (float)(t < 0.5f ? f(2.0 * t) / 2.0 : 1.0 - f(2.0 - 2.0 * t) / 2.0);
        }

        private static object Lerp(object from, object to, float t)
        {
            if (from is float)
            {
                return Mix((float)from, (float)to, t);
            }
            if (from is Vector3)
            {
                return (Vector3)from + ((Vector3)to - (Vector3)from) * t;
            }
            Color a = (Color)from;
            Color b = (Color)to;
            return new Color(Mix(a.r, b.r, t), Mix(a.g, b.g, t), Mix(a.b, b.b, t), Mix(a.a, b.a, t));
        }

        private static float Mix(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        private class TweenProp
        {
            public PropertyInfo Property;
            public FieldInfo Field;
            public object From;
            public object To;
        }
    }
}
