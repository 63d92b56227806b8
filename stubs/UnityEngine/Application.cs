// Stand-in for Unity's engine (UnityEngine), written for this project: Application, Time, Screen,
// SystemInfo and Debug. What Unity reads from the device is set through EngineHost.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        internal static string s_persistentDataPath;
        private static string s_autoDataPath;
        internal static RuntimePlatform s_platform;
        internal static bool s_isEditor;
        internal static string s_version;
        internal static NetworkReachability s_reachability;
        internal static readonly List<string> s_openedURLs = new List<string>();
        internal static bool s_quitRequested;

        static Application()
        {
            Reset();
        }

        public static event LogCallback logMessageReceived;

        internal static void RaiseLog(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);

        // The host's folder, or else a fresh one under the temp dir (removed again by Reset).
        public static string persistentDataPath
        {
            get
            {
                if (s_persistentDataPath == null && s_autoDataPath == null)
                {
                    s_autoDataPath = Path.Combine(Path.GetTempPath(), "engine-standin", Guid.NewGuid().ToString("N"));
                    Directory.CreateDirectory(s_autoDataPath);
                }
                return s_persistentDataPath ?? s_autoDataPath;
            }
        }

        public static string temporaryCachePath => Path.Combine(persistentDataPath, "cache");
        public static RuntimePlatform platform => s_platform;
        public static bool isEditor => s_isEditor;
        public static bool isPlaying => true;
        public static bool isMobilePlatform => s_platform == RuntimePlatform.Android || s_platform == RuntimePlatform.IPhonePlayer;
        public static string version => s_version;
        public static NetworkReachability internetReachability => s_reachability;
        public static int targetFrameRate { get; set; }

        public static void OpenURL(string url) => s_openedURLs.Add(url);

        // Recorded (EngineHost.QuitRequested); behaviours get OnApplicationQuit.
        public static void Quit()
        {
            if (!s_quitRequested)
            {
                s_quitRequested = true;
                EngineHost.SendApplicationQuit();
            }
        }

        internal static void Reset()
        {
            if (s_autoDataPath != null)
            {
                try
                {
                    Directory.Delete(s_autoDataPath, true);
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                }
                s_autoDataPath = null;
            }
            s_persistentDataPath = null;
            s_platform = RuntimePlatform.Android;
            s_isEditor = false;
            s_version = "1.0";
            s_reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            s_openedURLs.Clear();
            s_quitRequested = false;
            targetFrameRate = -1;
            logMessageReceived = null;
        }
    }

    // Game time advances by EngineHost.Step's delta times timeScale; real time by the delta alone.
    public static class Time
    {
        internal static float s_time;
        internal static float s_deltaTime;
        internal static float s_unscaledDeltaTime;
        internal static float s_realtime;
        internal static int s_frameCount;
        private static float s_timeScale = 1f;

        public static float time => s_time;
        public static float deltaTime => s_deltaTime;
        public static float unscaledDeltaTime => s_unscaledDeltaTime;
        public static float realtimeSinceStartup => s_realtime;
        public static int frameCount => s_frameCount;

        public static float timeScale
        {
            get { return s_timeScale; }
            set { s_timeScale = Math.Max(0f, value); }
        }

        internal static void Advance(float unscaledDelta)
        {
            s_frameCount++;
            s_unscaledDeltaTime = unscaledDelta;
            s_realtime += unscaledDelta;
            s_deltaTime = unscaledDelta * s_timeScale;
            s_time += s_deltaTime;
        }

        internal static void Reset()
        {
            s_time = s_deltaTime = s_unscaledDeltaTime = s_realtime = 0f;
            s_frameCount = 0;
            s_timeScale = 1f;
        }
    }

    public enum ScreenOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5,
        Landscape = 3
    }

    public static class Screen
    {
        internal static int s_width;
        internal static int s_height;
        internal static ScreenOrientation s_orientation;

        static Screen()
        {
            Reset();
        }

        public static int width => s_width;
        public static int height => s_height;
        public static float dpi => 326f;
        public static int sleepTimeout { get; set; }

        // A script may ask for an orientation; AutoRotation leaves the host's one.
        public static ScreenOrientation orientation
        {
            get { return s_orientation; }
            set { s_orientation = value == ScreenOrientation.AutoRotation ? s_orientation : value; }
        }

        internal static void Reset()
        {
            s_width = 640;
            s_height = 1136;
            s_orientation = ScreenOrientation.Portrait;
            sleepTimeout = -2;
        }
    }

    public static class SystemInfo
    {
        internal const string DefaultDeviceId = "0123456789abcdef0123456789abcdef";
        internal static string s_deviceId = DefaultDeviceId;

        public static string deviceUniqueIdentifier => s_deviceId;
        public static string deviceModel => "Stand-in Device";
        public static string operatingSystem => Application.platform == RuntimePlatform.IPhonePlayer ? "iOS 10.0" : "Android OS 7.0 / API-24";
        public static bool supportsGyroscope => true;
        public static bool supportsAccelerometer => true;
    }

    // Every message goes to Application.logMessageReceived and EngineHost.LogMessages.
    public static class Debug
    {
        public static bool isDebugBuild => true;

        public static void Log(object message) => Write(LogType.Log, message);
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        public static void LogException(Exception exception) => LogException(exception, null);

        public static void LogException(Exception exception, Object context)
        {
            lock (EngineHost.Exceptions)
            {
                EngineHost.Exceptions.Add(exception);
            }
            EngineHost.AddLog(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        }

        public static void Assert(bool condition)
        {
            if (!condition)
            {
                Write(LogType.Assert, "Assertion failed");
            }
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition)
            {
                Write(LogType.Assert, message);
            }
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f) { }

        private static void Write(LogType type, object message)
        {
            string stack = type == LogType.Log ? "" : new System.Diagnostics.StackTrace(2, false).ToString();
            EngineHost.AddLog(type, message == null ? "Null" : message.ToString(), stack);
        }
    }
}
