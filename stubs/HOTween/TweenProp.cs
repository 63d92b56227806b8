// Stand-in for HOTween's property plug-ins: reads and writes one named property or field of a
// tween's target by reflection and interpolates float, int, Vector2, Vector3, Color and Quaternion
// values; written for this project, not HOTween's code.
using System;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
    internal class TweenProp
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public readonly string Name;
        private readonly object m_endValue;
        private readonly bool m_isRelative;
        private PropertyInfo m_property;
        private FieldInfo m_field;
        private Type m_type;
        private object m_from;
        private object m_to;

        public TweenProp(string name, object endValue, bool isRelative)
        {
            Name = name;
            m_endValue = endValue;
            m_isRelative = isRelative;
        }

        // Finds the member on the target; false (with a warning) when there is none to tween.
        public bool Bind(object target)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                PropertyInfo property = t.GetProperty(Name, Flags | BindingFlags.DeclaredOnly);
                if (property != null && property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
                {
                    m_property = property;
                    m_type = property.PropertyType;
                    break;
                }
                FieldInfo field = t.GetField(Name, Flags | BindingFlags.DeclaredOnly);
                if (field != null && !field.IsInitOnly)
                {
                    m_field = field;
                    m_type = field.FieldType;
                    break;
                }
            }
            if (m_type == null)
            {
                Debug.LogWarning("HOTween: " + target.GetType().Name + " has no writable property or field named " + Name);
                return false;
            }
            if (!IsSupported(m_type))
            {
                Debug.LogWarning("HOTween: cannot tween " + Name + " of type " + m_type.Name);
                return false;
            }
            return true;
        }

        // Called when the tween starts: the current value is the start.
        public void Start(object target)
        {
            m_from = Get(target);
            object end = ConvertEnd(m_endValue, m_type);
            m_to = m_isRelative ? Add(m_from, end) : end;
        }

        public void Apply(object target, float t)
        {
            Set(target, Interpolate(m_from, m_to, t));
        }

        private object Get(object target)
        {
            return m_property != null ? m_property.GetValue(target, null) : m_field.GetValue(target);
        }

        private void Set(object target, object value)
        {
            if (m_property != null)
            {
                m_property.SetValue(target, value, null);
            }
            else
            {
                m_field.SetValue(target, value);
            }
        }

        private static bool IsSupported(Type type)
        {
            return type == typeof(float) || type == typeof(double) || type == typeof(int)
                || type == typeof(Vector2) || type == typeof(Vector3)
                || type == typeof(Color) || type == typeof(Quaternion);
        }

        private static object ConvertEnd(object value, Type type)
        {
            if (value != null && value.GetType() == type)
            {
                return value;
            }
            if (type == typeof(float))
            {
                return Convert.ToSingle(value);
            }
            if (type == typeof(double))
            {
                return Convert.ToDouble(value);
            }
            if (type == typeof(int))
            {
                return Convert.ToInt32(value);
            }
            if (type == typeof(Vector3) && value is Vector2)
            {
                Vector2 v = (Vector2)value;
                return new Vector3(v.x, v.y, 0f);
            }
            if (type == typeof(Vector2) && value is Vector3)
            {
                Vector3 v = (Vector3)value;
                return new Vector2(v.x, v.y);
            }
            throw new ArgumentException("HOTween: end value " + value + " does not fit a " + type.Name);
        }

        private static object Add(object a, object b)
        {
            float[] x = ToArray(a);
            float[] y = ToArray(b);
            float[] sum = new float[x.Length];
            for (int i = 0; i < x.Length; i++)
            {
                sum[i] = x[i] + y[i];
            }
            return FromArray(a.GetType(), sum);
        }

        private static object Interpolate(object from, object to, float t)
        {
            if (from is double)
            {
                double a = (double)from;
                return a + ((double)to - a) * t;
            }
            if (from is int)
            {
                int a = (int)from;
                return (int)Math.Round(a + ((int)to - a) * (double)t);
            }
            float[] x = ToArray(from);
            float[] y = ToArray(to);
            if (from is Quaternion)
            {
                float dot = x[0] * y[0] + x[1] * y[1] + x[2] * y[2] + x[3] * y[3];
                if (dot < 0f)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        y[i] = -y[i];
                    }
                }
            }
            float[] r = new float[x.Length];
            for (int i = 0; i < x.Length; i++)
            {
                r[i] = x[i] + (y[i] - x[i]) * t;
            }
            if (from is Quaternion)
            {
                float length = (float)Math.Sqrt(r[0] * r[0] + r[1] * r[1] + r[2] * r[2] + r[3] * r[3]);
                if (length > 0f)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        r[i] /= length;
                    }
                }
            }
            return FromArray(from.GetType(), r);
        }

        private static float[] ToArray(object value)
        {
            if (value is float)
            {
                return new float[] { (float)value };
            }
            if (value is Vector2)
            {
                Vector2 v = (Vector2)value;
                return new float[] { v.x, v.y };
            }
            if (value is Vector3)
            {
                Vector3 v = (Vector3)value;
                return new float[] { v.x, v.y, v.z };
            }
            if (value is Color)
            {
                Color c = (Color)value;
                return new float[] { c.r, c.g, c.b, c.a };
            }
            if (value is Quaternion)
            {
                Quaternion q = (Quaternion)value;
                return new float[] { q.x, q.y, q.z, q.w };
            }
            if (value is double)
            {
                return new float[] { (float)(double)value };
            }
            if (value is int)
            {
                return new float[] { (int)value };
            }
            throw new ArgumentException("HOTween: cannot tween a " + value);
        }

        private static object FromArray(Type type, float[] v)
        {
            if (type == typeof(float))
            {
                return v[0];
            }
            if (type == typeof(double))
            {
                return (double)v[0];
            }
            if (type == typeof(int))
            {
                return (int)Math.Round(v[0]);
            }
            if (type == typeof(Vector2))
            {
                return new Vector2(v[0], v[1]);
            }
            if (type == typeof(Vector3))
            {
                return new Vector3(v[0], v[1], v[2]);
            }
            if (type == typeof(Color))
            {
                return new Color(v[0], v[1], v[2], v[3]);
            }
            return new Quaternion(v[0], v[1], v[2], v[3]);
        }
    }
}
