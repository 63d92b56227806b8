// Stand-in for Unity's engine (UnityEngine), written for this project: AnimationCurve and Keyframe,
// evaluated as Unity does: cubic Hermite between keys from their tangents, clamped outside.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Once = 1,
        Loop = 2,
        PingPong = 4,
        Default = 0,
        ClampForever = 8,
        Clamp = 1
    }

    public struct Keyframe
    {
        public Keyframe(float time, float value) : this(time, value, 0f, 0f)
        {
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }

        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }
    }

    [Serializable]
    public class AnimationCurve
    {
        private List<Keyframe> m_keys = new List<Keyframe>();

        public AnimationCurve()
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public WrapMode preWrapMode { get; set; } = WrapMode.ClampForever;
        public WrapMode postWrapMode { get; set; } = WrapMode.ClampForever;
        public int length => m_keys.Count;
        public Keyframe this[int index] => m_keys[index];

        public Keyframe[] keys
        {
            get { return m_keys.ToArray(); }
            set
            {
                m_keys = new List<Keyframe>(value ?? new Keyframe[0]);
                m_keys.Sort((a, b) => a.time.CompareTo(b.time));
            }
        }

        // The index of the new key, or -1 if a key already has that time.
        public int AddKey(Keyframe key)
        {
            int i = m_keys.FindIndex(k => k.time >= key.time);
            if (i >= 0 && m_keys[i].time == key.time)
            {
                return -1;
            }
            i = i < 0 ? m_keys.Count : i;
            m_keys.Insert(i, key);
            return i;
        }

        // A key added by time and value gets a smooth tangent from its neighbours.
        public int AddKey(float time, float value)
        {
            int i = AddKey(new Keyframe(time, value));
            if (i > 0 && i < m_keys.Count - 1)
            {
                float slope = (m_keys[i + 1].value - m_keys[i - 1].value) / (m_keys[i + 1].time - m_keys[i - 1].time);
                m_keys[i] = new Keyframe(time, value, slope, slope);
            }
            return i;
        }

        public float Evaluate(float time)
        {
            int n = m_keys.Count;
            if (n == 0)
            {
                return 0f;
            }
            Keyframe first = m_keys[0], last = m_keys[n - 1];
            float span = last.time - first.time;
            WrapMode mode = time < first.time ? preWrapMode : postWrapMode;
            if (span > 0f && mode == WrapMode.Loop)
            {
                time = first.time + Mathf.Repeat(time - first.time, span);
            }
            else if (span > 0f && mode == WrapMode.PingPong)
            {
                time = first.time + Mathf.PingPong(time - first.time, span);
            }
            if (time <= first.time)
            {
                return first.value;
            }
            if (time >= last.time)
            {
                return last.value;
            }
            int i = m_keys.FindIndex(k => k.time >= time) - 1;
            return Hermite(m_keys[i], m_keys[i + 1], time);
        }

        // An infinite tangent makes the segment a step.
        private static float Hermite(Keyframe k0, Keyframe k1, float time)
        {
            float dt = k1.time - k0.time;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
            {
                return k0.value;
            }
            float s = (time - k0.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * k0.outTangent * dt
                + (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * k1.inTangent * dt;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float slope = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }
    }
}
