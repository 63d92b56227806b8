// Stand-in for Unity's engine (UnityEngine), written for this project: Application, Time, Screen,
// Debug, PlayerPrefs, SceneManager and Resources. What Unity reads from the device is set through
// EngineHost.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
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

        internal static void Reset()
        {
            if (s_autoDataPath != null && Directory.Exists(s_autoDataPath))
            {
                Directory.Delete(s_autoDataPath, true);
            }
            s_autoDataPath = s_persistentDataPath = null;
            logMessageReceived = null;
        }
    }

    // Game time advances by EngineHost.Step's delta; real time is the same simulated time.
    public static class Time
    {
        internal static float s_time;
        internal static float s_deltaTime;
        internal static int s_frameCount;

        public static float time => s_time;
        public static float deltaTime => s_deltaTime;
        public static float realtimeSinceStartup => s_time;
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4
    }

    public static class Screen
    {
        internal static int s_width = 640;
        internal static int s_height = 1136;
        internal static ScreenOrientation s_orientation = ScreenOrientation.Portrait;

        public static int width => s_width;
        public static int height => s_height;
        public static ScreenOrientation orientation => s_orientation;
    }

    // Every message goes to Application.logMessageReceived and EngineHost.LogMessages.
    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);

        public static void LogException(Exception exception)
        {
            EngineHost.AddLog(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        }

        private static void Write(LogType type, object message)
        {
            string stack = type == LogType.Log ? "" : new System.Diagnostics.StackTrace(2, false).ToString();
            EngineHost.AddLog(type, message == null ? "Null" : message.ToString(), stack);
        }
    }

    // Kept in memory and written by Save() to <persistentDataPath>/PlayerPrefs.txt, one key a line
    // (escaped key, tab, value); read back the first time they are used after that path changes.
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, int> s_values = new Dictionary<string, int>();
        internal static string s_loadedFrom;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        private static Dictionary<string, int> Values
        {
            get
            {
                if (s_loadedFrom != FilePath)
                {
                    s_loadedFrom = FilePath;
                    s_values.Clear();
                    foreach (string[] parts in File.Exists(FilePath) ? File.ReadAllLines(FilePath).Select(l => l.Split('\t')) : new string[0][])
                    {
                        s_values[Uri.UnescapeDataString(parts[0])] = int.Parse(parts[1]);
                    }
                }
                return s_values;
            }
        }

        public static void Save() => File.WriteAllLines(FilePath, Values.Select(kv => Uri.EscapeDataString(kv.Key) + "\t" + kv.Value));
        public static void SetInt(string key, int value) => Values[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out int v) ? v : defaultValue;
    }

    public static class Resources
    {
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string m_name;

        public string name => m_name;
    }

    public static class SceneManager
    {
        internal static string s_activeScene = "";

        public static Scene GetActiveScene() => new Scene { m_name = s_activeScene };

        // At the end of the frame, every root object not marked DontDestroyOnLoad is destroyed,
        // then EngineHost.SceneLoader builds the new scene.
        public static void LoadScene(string sceneName) => EngineHost.RequestSceneLoad(sceneName);
    }
}
