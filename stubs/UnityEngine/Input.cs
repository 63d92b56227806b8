// Stand-in for Unity's engine (UnityEngine), written for this project: Input (keys, acceleration,
// gyro), KeyCode, DeviceOrientation and the immediate-mode GUILayout; the host sets them through
// EngineHost. Nothing is drawn: a button returns true once for a label the host pressed.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum DeviceOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4
    }

    public class Gyroscope
    {
        internal Vector3 m_gravity = new Vector3(0f, -1f, 0f);
        internal Vector3 m_rotationRate;

        public bool enabled { get; set; }
        public Vector3 gravity => m_gravity;
        public Vector3 rotationRateUnbiased => m_rotationRate;
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
        // Key changes for the start of the next frame: true pressed (for that frame only), false released.
        internal static readonly Dictionary<KeyCode, bool> s_pending = new Dictionary<KeyCode, bool>();
        internal static Vector3 s_acceleration = new Vector3(0f, -1f, 0f);

        public static Gyroscope gyro { get; private set; } = new Gyroscope();
        public static Vector3 acceleration => s_acceleration;

        public static bool GetKeyDown(KeyCode key) => s_down.Contains(key);

        internal static void BeginFrame()
        {
            s_down.Clear();
            foreach (KeyValuePair<KeyCode, bool> k in s_pending.ToArray())
            {
                if (!k.Value)
                {
                    s_held.Remove(k.Key);
                    s_pending.Remove(k.Key);
                    continue;
                }
                if (s_held.Add(k.Key))
                {
                    s_down.Add(k.Key);
                }
                s_pending[k.Key] = false;
            }
        }

        internal static void Reset()
        {
            s_held.Clear();
            s_down.Clear();
            s_pending.Clear();
            s_acceleration = new Vector3(0f, -1f, 0f);
            gyro = new Gyroscope();
        }
    }

    public enum KeyCode
    {
        Return = 13,
        Space = 32,
        RightControl = 305
    }

    public sealed class GUILayoutOption
    {
    }

    public static class GUILayout
    {
        internal static readonly List<string> s_pressed = new List<string>();

        public static bool Button(string text, params GUILayoutOption[] options) => s_pressed.Remove(text);
        public static GUILayoutOption Height(float height) => new GUILayoutOption();
        public static GUILayoutOption ExpandWidth(bool expand) => new GUILayoutOption();
    }
}
