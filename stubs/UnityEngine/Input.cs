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
        private static readonly HashSet<KeyCode> s_up = new HashSet<KeyCode>();
        // Key changes for the start of the next frame: 0 up, 1 down, 2 down for that frame only.
        internal static readonly Dictionary<KeyCode, int> s_pending = new Dictionary<KeyCode, int>();
        internal static Vector3 s_acceleration = new Vector3(0f, -1f, 0f);

        public static Gyroscope gyro { get; private set; } = new Gyroscope();
        public static Vector3 acceleration => s_acceleration;

        public static bool GetKey(KeyCode key) => s_held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_up.Contains(key);

        internal static void BeginFrame()
        {
            s_down.Clear();
            s_up.Clear();
            foreach (KeyValuePair<KeyCode, int> k in s_pending.ToArray())
            {
                if (k.Value > 0 ? s_held.Add(k.Key) : s_held.Remove(k.Key))
                {
                    (k.Value > 0 ? s_down : s_up).Add(k.Key);
                }
                if (k.Value < 2)
                {
                    s_pending.Remove(k.Key);
                }
                else
                {
                    s_pending[k.Key] = 0;
                }
            }
        }

        internal static void Reset()
        {
            s_held.Clear();
            s_down.Clear();
            s_up.Clear();
            s_pending.Clear();
            s_acceleration = new Vector3(0f, -1f, 0f);
            gyro = new Gyroscope();
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1, Mouse2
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
