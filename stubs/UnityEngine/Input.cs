// Stand-in for Unity's engine (UnityEngine), written for this project: Input (keys, acceleration,
// gyro, device orientation) and KeyCode; the host sets them through EngineHost.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum DeviceOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        FaceUp = 5,
        FaceDown = 6
    }

    public class Gyroscope
    {
        internal Vector3 m_gravity = new Vector3(0f, -1f, 0f);
        internal Vector3 m_rotationRate;
        internal Quaternion m_attitude = Quaternion.identity;

        public bool enabled { get; set; }
        public Vector3 gravity => m_gravity;
        public Vector3 rotationRate => m_rotationRate;
        public Vector3 rotationRateUnbiased => m_rotationRate;
        public Quaternion attitude => m_attitude;
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_up = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_pendingDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_pendingUp = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_pressOnce = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_releaseNext = new HashSet<KeyCode>();
        internal static Vector3 s_acceleration;
        internal static DeviceOrientation s_deviceOrientation;
        private static Gyroscope s_gyro;

        static Input()
        {
            Reset();
        }

        public static Gyroscope gyro => s_gyro;
        public static Vector3 acceleration => s_acceleration;
        public static DeviceOrientation deviceOrientation => s_deviceOrientation;
        public static bool anyKey => s_held.Count > 0;
        public static bool anyKeyDown => s_down.Count > 0;
        public static int touchCount => 0;

        public static bool GetKey(KeyCode key) => s_held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_up.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        // Key changes take effect at the start of the next frame.
        internal static void SetKey(KeyCode key, bool down)
        {
            (down ? s_pendingUp : s_pendingDown).Remove(key);
            (down ? s_pendingDown : s_pendingUp).Add(key);
        }

        internal static void PressKey(KeyCode key)
        {
            SetKey(key, true);
            s_pressOnce.Add(key);
        }

        internal static void BeginFrame()
        {
            s_down.Clear();
            s_up.Clear();
            foreach (KeyCode k in s_releaseNext)
            {
                if (!s_pendingDown.Contains(k))
                {
                    s_pendingUp.Add(k);
                }
            }
            s_releaseNext.Clear();
            foreach (KeyCode k in s_pendingDown)
            {
                if (s_held.Add(k))
                {
                    s_down.Add(k);
                }
                if (s_pressOnce.Remove(k))
                {
                    s_releaseNext.Add(k);
                }
            }
            foreach (KeyCode k in s_pendingUp)
            {
                if (s_held.Remove(k))
                {
                    s_up.Add(k);
                }
            }
            s_pendingDown.Clear();
            s_pendingUp.Clear();
        }

        internal static void Reset()
        {
            foreach (HashSet<KeyCode> set in new[] { s_held, s_down, s_up, s_pendingDown, s_pendingUp, s_pressOnce, s_releaseNext })
            {
                set.Clear();
            }
            s_acceleration = new Vector3(0f, -1f, 0f);
            s_deviceOrientation = DeviceOrientation.Portrait;
            s_gyro = new Gyroscope();
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40,
        RightParen = 41, Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270,
        KeypadEnter = 271, KeypadEquals = 272,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304,
        RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310, LeftWindows = 311, RightWindows = 312,
        AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }
}
