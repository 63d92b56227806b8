// Stand-in for Unity's engine (UnityEngine), written for this project: Mathf, Random, Color and
// AnimationCurve with Unity's conventions (Sign(0) is 1, Round to even, Range(int,int) excludes max,
// curves are cubic Hermite between keys from their tangents, clamped outside).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float Deg2Rad = (float)Math.PI / 180f;
        public const float Rad2Deg = 180f / (float)Math.PI;

        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Cos(float f) => (float)Math.Cos(f);

        // No Abs(long): a long argument binds to Abs(float), as in Unity.
        public static float Abs(float f) => Math.Abs(f);
        public static int Abs(int value) => Math.Abs(value);
        public static float Min(float a, float b) => a < b ? a : b;
        public static int Max(int a, int b) => a > b ? a : b;
        public static float Sign(float f) => f >= 0f ? 1f : -1f;
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => Clamp(value, 0f, 1f);

        public static int CeilToInt(float f) => (int)Math.Ceiling(f);
        public static int RoundToInt(float f) => (int)Math.Round(f);
    }

    public static class Random
    {
        private static System.Random s_random = new System.Random();

        /// <summary>
        /// A seed gives a different sequence here than in Unity, whose generator is not
        /// System.Random, so seeded results match only within this stub.
        /// </summary>
        public static void InitState(int seed) => s_random = new System.Random(seed);

        // 0 to 1, both included.
        public static float value => s_random.Next(0, 0x1000001) / (float)0x1000000;

        public static float Range(float min, float max) => min + (max - min) * value;

        // min included, max excluded (if max < min: max excluded, min included).
        public static int Range(int min, int max) => min <= max ? s_random.Next(min, max) : min - s_random.Next(0, min - max);
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public Color(float r, float g, float b) : this(r, g, b, 1f)
        {
        }

        public static Color white => new Color(1f, 1f, 1f, 1f);
    }

    public struct Keyframe
    {
        /// <summary>
        /// Its properties are get-only here, while in Unity's Keyframe the time, value and both
        /// tangents can be set.
        /// </summary>
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }

        public float time { get; }
        public float value { get; }
        public float inTangent { get; }
        public float outTangent { get; }
    }

    [Serializable]
    public class AnimationCurve
    {
        private List<Keyframe> m_keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            m_keys = new List<Keyframe>(keys);
            m_keys.Sort((a, b) => a.time.CompareTo(b.time));
        }

        /// <summary>
        /// Outside the keys this always clamps to the end values, while Unity's curves follow
        /// preWrapMode and postWrapMode, which clamp only by default.
        /// </summary>
        public float Evaluate(float time)
        {
            int n = m_keys.Count;
            if (n == 0)
            {
                return 0f;
            }
            if (time <= m_keys[0].time || time >= m_keys[n - 1].time)
            {
                return time <= m_keys[0].time ? m_keys[0].value : m_keys[n - 1].value;
            }
            int i = m_keys.FindIndex(k => k.time >= time);
            Keyframe k0 = m_keys[i - 1], k1 = m_keys[i];
            // An infinite tangent makes the segment a step.
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
            {
                return k0.value;
            }
            float dt = k1.time - k0.time;
            float s = (time - k0.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * k0.outTangent * dt
                + (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * k1.inTangent * dt;
        }
    }
}
