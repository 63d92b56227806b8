// The engine stand-in's own frame driver and host API: this is not part of Unity. The example and
// the tests use it to run frames, reset the engine between runs, fill serialized fields and feed
// what Unity would get from the device (screen, input, platform, GUI presses, scene loads).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly List<GameObject> s_gameObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        private static readonly List<ScriptableObject> s_scriptables = new List<ScriptableObject>();
        private static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
        private static readonly Dictionary<Type, MessageSet> s_messages = new Dictionary<Type, MessageSet>();
        private static string s_pendingScene;
        private static AsyncOperation s_pendingSceneOperation;

        // ---- Log ----

        /// <summary>Every Debug message since the last Reset: its type and text.</summary>
        public static readonly List<(LogType type, string message)> LogMessages = new List<(LogType, string)>();

        /// <summary>Every exception given to Debug.LogException (those thrown by messages and coroutines too).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Writes Debug messages to the console as well (default false).</summary>
        public static bool EchoLog { get; set; }

        internal static void AddLog(LogType type, string message, string stackTrace)
        {
            lock (LogMessages)
            {
                LogMessages.Add((type, message));
            }
            if (EchoLog)
            {
                Console.WriteLine("[" + type + "] " + message + (type == LogType.Exception ? "\n" + stackTrace : ""));
            }
            Application.RaiseLog(message, stackTrace, type);
        }

        // ---- What Unity gets from the device ----

        /// <summary>Application.persistentDataPath (default: a fresh folder under the temp dir, removed by Reset).</summary>
        public static string PersistentDataPath
        {
            get { return Application.persistentDataPath; }
            set { Application.s_persistentDataPath = value; Directory.CreateDirectory(value); }
        }

        public static RuntimePlatform Platform { get { return Application.s_platform; } set { Application.s_platform = value; } }
        public static bool IsEditor { get { return Application.s_isEditor; } set { Application.s_isEditor = value; } }
        public static string Version { get { return Application.s_version; } set { Application.s_version = value; } }
        public static NetworkReachability InternetReachability { get { return Application.s_reachability; } set { Application.s_reachability = value; } }
        public static string DeviceUniqueIdentifier { get { return SystemInfo.s_deviceId; } set { SystemInfo.s_deviceId = value; } }

        /// <summary>URLs given to Application.OpenURL, in order.</summary>
        public static List<string> OpenedURLs => Application.s_openedURLs;

        /// <summary>True once Application.Quit has been called.</summary>
        public static bool QuitRequested => Application.s_quitRequested;

        public static int ScreenWidth { get { return Screen.s_width; } set { Screen.s_width = value; } }
        public static int ScreenHeight { get { return Screen.s_height; } set { Screen.s_height = value; } }
        public static ScreenOrientation ScreenOrientation { get { return Screen.s_orientation; } set { Screen.s_orientation = value; } }

        /// <summary>Shader names whose Shader.isSupported is false.</summary>
        public static readonly HashSet<string> UnsupportedShaders = new HashSet<string>();

        public static void SetKey(KeyCode key, bool down) => Input.SetKey(key, down);

        /// <summary>The key is down during the next frame only (GetKeyDown then), and up in the one after.</summary>
        public static void PressKey(KeyCode key) => Input.PressKey(key);

        public static Vector3 Acceleration { get { return Input.s_acceleration; } set { Input.s_acceleration = value; } }
        public static Vector3 GyroGravity { get { return Input.gyro.m_gravity; } set { Input.gyro.m_gravity = value; } }
        public static Vector3 GyroRotationRate { get { return Input.gyro.m_rotationRate; } set { Input.gyro.m_rotationRate = value; } }
        public static Quaternion GyroAttitude { get { return Input.gyro.m_attitude; } set { Input.gyro.m_attitude = value; } }
        public static DeviceOrientation DeviceOrientation { get { return Input.s_deviceOrientation; } set { Input.s_deviceOrientation = value; } }

        /// <summary>The next GUI/GUILayout button drawn with this label returns true (once).</summary>
        public static void PressGUIButton(string label) => GUI.s_pressed.Add(label);

        /// <summary>Texts of the buttons and labels that OnGUI drew in the last frame.</summary>
        public static IList<string> GUIDrawn => GUI.s_drawn.AsReadOnly();

        /// <summary>Calls OnApplicationPause(paused) on every live behaviour, as the device does.</summary>
        public static void SendApplicationPause(bool paused) => Broadcast(m => m.OnApplicationPause, false, paused);

        internal static void SendApplicationQuit() => Broadcast(m => m.OnApplicationQuit, false, null);

        // ---- Scenes ----

        /// <summary>Builds a scene's objects by name; SceneManager.LoadScene calls it at the end of the frame.</summary>
        public static Action<string> SceneLoader { get; set; }

        /// <summary>Loads a scene at once, as SceneManager.LoadScene does at the end of a frame.</summary>
        public static void LoadSceneNow(string sceneName)
        {
            foreach (GameObject go in s_gameObjects.ToArray())
            {
                if (!go.m_destroyed && go.transform.parent == null && !go.m_dontDestroyOnLoad)
                {
                    go.DestroyNow();
                }
            }
            SceneManager.s_activeScene = sceneName;
            try
            {
                SceneLoader?.Invoke(sceneName);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static AsyncOperation RequestSceneLoad(string sceneName)
        {
            s_pendingScene = sceneName;
            s_pendingSceneOperation = new AsyncOperation { m_done = false };
            return s_pendingSceneOperation;
        }

        // ---- Fields and methods, as the editor fills them ----

        /// <summary>Sets a field by name on the object's class or a base class, public or private.</summary>
        public static void SetField(object target, string fieldName, object value)
        {
            FieldInfo f = FindField(target, fieldName);
            Type t = f.FieldType;
            if (value is IConvertible && !t.IsInstanceOfType(value) && (t.IsPrimitive || t.IsEnum))
            {
                value = t.IsEnum ? Enum.ToObject(t, value) : Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
            }
            f.SetValue(target, value);
        }

        public static object GetField(object target, string fieldName) => FindField(target, fieldName).GetValue(target);

        public static T GetField<T>(object target, string fieldName) => (T)GetField(target, fieldName);

        /// <summary>Calls a method by name and parameter count (public or private, on the class or a base class).</summary>
        public static object CallMethod(object target, string methodName, params object[] args)
        {
            args = args ?? new object[0];
            MethodInfo m = FindMethod(target.GetType(), methodName, args.Length);
            if (m == null)
            {
                throw new MissingMethodException(target.GetType().FullName, methodName);
            }
            return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        private static FieldInfo FindField(object target, string fieldName)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(fieldName, AnyInstance);
                if (f != null)
                {
                    return f;
                }
            }
            throw new MissingFieldException(target.GetType().FullName, fieldName);
        }

        internal static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(AnyInstance))
                {
                    if (m.Name == name && m.GetParameters().Length == paramCount && !m.IsGenericMethodDefinition)
                    {
                        return m;
                    }
                }
            }
            return null;
        }

        // ---- The frame ----

        /// <summary>Runs one frame of deltaTime seconds (game time is scaled by Time.timeScale).</summary>
        public static void Step(float deltaTime)
        {
            Time.Advance(deltaTime);
            Input.BeginFrame();
            RunStarts();
            Broadcast(m => m.Update, true, null);
            RunInvokes();
            CoroutineRunner.RunFramePhase();
            Broadcast(m => m.LateUpdate, true, null);
            foreach (Camera cam in Camera.allCameras)
            {
                foreach (Component c in cam.gameObject.m_components.ToArray())
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b != null && b.m_started && b.isActiveAndEnabled)
                    {
                        Call(b, Messages(b).OnPreCull, null);
                    }
                }
            }
            GUI.s_drawn.Clear();
            Broadcast(m => m.OnGUI, true, null);
            CoroutineRunner.RunPhase(Coroutine.Wait.EndOfFrame);
            RunDestroys();
            if (s_pendingScene != null)
            {
                string scene = s_pendingScene;
                AsyncOperation op = s_pendingSceneOperation;
                s_pendingScene = null;
                LoadSceneNow(scene);
                op.m_done = true;
            }
        }

        /// <summary>Steps frames of at most `step` seconds until `seconds` of game time have passed.</summary>
        public static void Advance(float seconds, float step = 1f / 30f)
        {
            for (float remaining = seconds; remaining > 1e-5f; remaining -= step)
            {
                Step(Math.Min(step, remaining));
            }
        }

        public static void StepFrames(int count, float deltaTime = 1f / 30f)
        {
            for (int i = 0; i < count; i++)
            {
                Step(deltaTime);
            }
        }

        /// <summary>Destroys every GameObject at once (OnDisable, OnDestroy) and puts the engine back to its defaults.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_gameObjects.ToArray())
            {
                if (go.transform.parent == null)
                {
                    go.DestroyNow();
                }
            }
            foreach (GameObject go in s_gameObjects.ToArray())
            {
                go.DestroyNow();
            }
            s_gameObjects.Clear();
            s_behaviours.Clear();
            s_scriptables.Clear();
            s_destroyQueue.Clear();
            s_invokes.Clear();
            CoroutineRunner.Clear();
            s_pendingScene = null;
            SceneLoader = null;
            SceneManager.s_activeScene = "";
            Time.Reset();
            Input.Reset();
            GUI.Reset();
            PlayerPrefs.Reset();
            Shader.Reset();
            Screen.Reset();
            Application.Reset();
            SystemInfo.s_deviceId = SystemInfo.DefaultDeviceId;
            Random.InitState(Environment.TickCount);
            UnsupportedShaders.Clear();
            LogMessages.Clear();
            Exceptions.Clear();
        }

        /// <summary>The live GameObjects, in creation order.</summary>
        public static IList<GameObject> GameObjects => s_gameObjects.AsReadOnly();

        // ---- Registry ----

        internal static void RegisterGameObject(GameObject go) => s_gameObjects.Add(go);

        internal static void RegisterComponent(Component c)
        {
            if (c is MonoBehaviour)
            {
                s_behaviours.Add((MonoBehaviour)c);
            }
        }

        internal static void RegisterScriptable(ScriptableObject so)
        {
            s_scriptables.Add(so);
            SendMessageTo(so, "Awake");
            SendMessageTo(so, "OnEnable");
        }

        internal static void UnregisterScriptable(ScriptableObject so) => s_scriptables.Remove(so);

        internal static GameObject[] GameObjectsSnapshot() => s_gameObjects.ToArray();

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (GameObject go in s_gameObjects.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                }
                foreach (Component c in go.GetComponents(type))
                {
                    yield return c;
                }
            }
            foreach (ScriptableObject so in s_scriptables.ToArray())
            {
                if (!so.m_destroyed && type.IsInstanceOfType(so))
                {
                    yield return so;
                }
            }
        }

        // ---- Activation: Awake once when first active, OnEnable/OnDisable as enabled-and-active changes ----

        internal static void RefreshActivation(GameObject go)
        {
            if (go == null || go.m_destroying)
            {
                return;
            }
            foreach (Component c in go.m_components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b == null || b.m_destroyed || b.m_destroying)
                {
                    continue;
                }
                if (!b.m_awoken && go.activeInHierarchy)
                {
                    b.m_awoken = true;
                    Call(b, Messages(b).Awake, null);
                }
                bool shouldBeEnabled = b.m_awoken && b.isActiveAndEnabled;
                if (shouldBeEnabled != b.m_enableSent)
                {
                    b.m_enableSent = shouldBeEnabled;
                    Call(b, shouldBeEnabled ? Messages(b).OnEnable : Messages(b).OnDisable, null);
                }
                if (!go.activeInHierarchy)
                {
                    CoroutineRunner.StopWhere(r => r.m_owner == b);
                }
            }
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                RefreshActivation(child.gameObject);
            }
        }

        // ---- Destruction ----

        internal static void QueueDestroy(Object obj, float due) => s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, due));

        private static void RunDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                List<KeyValuePair<Object, float>> due = s_destroyQueue.FindAll(e => e.Value <= Time.s_time);
                if (due.Count == 0)
                {
                    return;
                }
                s_destroyQueue.RemoveAll(e => e.Value <= Time.s_time);
                due.ForEach(e => e.Key.DestroyNow());
            }
        }

        private static void CollectTree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                CollectTree(child.gameObject, into);
            }
        }

        // OnDisable then OnDestroy over the object and its children; then it is detached and gone.
        internal static void DestroyGameObject(GameObject root)
        {
            List<GameObject> tree = new List<GameObject>();
            CollectTree(root, tree);
            tree.ForEach(go => go.m_destroying = true);
            foreach (bool destroyPass in new[] { false, true })
            {
                foreach (GameObject go in tree)
                {
                    foreach (Component c in go.m_components.ToArray())
                    {
                        MonoBehaviour b = c as MonoBehaviour;
                        if (b != null && !destroyPass && b.m_enableSent)
                        {
                            b.m_enableSent = false;
                            Call(b, Messages(b).OnDisable, null);
                        }
                        else if (b != null && destroyPass && b.m_awoken)
                        {
                            Call(b, Messages(b).OnDestroy, null);
                        }
                    }
                }
            }
            root.transform.SetParentRaw(null);
            foreach (GameObject go in tree)
            {
                go.m_components.ForEach(Forget);
                go.m_destroyed = true;
                s_gameObjects.Remove(go);
            }
        }

        internal static void DestroyComponent(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            c.m_destroying = true;
            if (b != null && b.m_enableSent)
            {
                b.m_enableSent = false;
                Call(b, Messages(b).OnDisable, null);
            }
            if (b != null && b.m_awoken)
            {
                Call(b, Messages(b).OnDestroy, null);
            }
            c.m_gameObject.m_components.Remove(c);
            Forget(c);
        }

        private static void Forget(Component c)
        {
            c.m_destroyed = true;
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null)
            {
                s_behaviours.Remove(b);
                CoroutineRunner.StopWhere(r => r.m_owner == b);
                CancelInvokes(b, null);
            }
        }

        // ---- Messages: found by reflection on the most derived type, public or private ----

        internal sealed class MessageSet
        {
            public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy;
            public MethodInfo OnApplicationPause, OnApplicationQuit, OnGUI, OnPreCull;
        }

        private static MethodInfo FindMessage(Type type, string name, params Type[] args)
        {
            for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, AnyInstance, null, args, null);
                if (m != null)
                {
                    return m;
                }
            }
            return null;
        }

        private static MessageSet Messages(Object target)
        {
            Type type = target.GetType();
            MessageSet set;
            if (!s_messages.TryGetValue(type, out set))
            {
                set = new MessageSet
                {
                    Awake = FindMessage(type, "Awake"),
                    OnEnable = FindMessage(type, "OnEnable"),
                    Start = FindMessage(type, "Start"),
                    Update = FindMessage(type, "Update"),
                    LateUpdate = FindMessage(type, "LateUpdate"),
                    OnDisable = FindMessage(type, "OnDisable"),
                    OnDestroy = FindMessage(type, "OnDestroy"),
                    OnApplicationPause = FindMessage(type, "OnApplicationPause", typeof(bool)),
                    OnApplicationQuit = FindMessage(type, "OnApplicationQuit"),
                    OnGUI = FindMessage(type, "OnGUI"),
                    OnPreCull = FindMessage(type, "OnPreCull"),
                };
                s_messages[type] = set;
            }
            return set;
        }

        // Calls a message; an exception is logged (as Unity does) and the frame goes on.
        private static object Call(Object target, MethodInfo m, object arg)
        {
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 1 ? new[] { arg } : null, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e, target);
                return null;
            }
        }

        internal static void SendMessageTo(Object target, string message) => Call(target, FindMessage(target.GetType(), message), null);

        private static void Broadcast(Func<MessageSet, MethodInfo> pick, bool startedAndEnabled, object arg)
        {
            foreach (MonoBehaviour b in s_behaviours.ToArray())
            {
                MethodInfo m = pick(Messages(b));
                if (m != null && !b.m_destroyed && (startedAndEnabled ? b.m_started && b.isActiveAndEnabled : b.m_awoken))
                {
                    Call(b, m, arg);
                }
            }
        }

        // Start once, before the first Update, for each active and enabled behaviour; repeated
        // while Starts add more.
        private static void RunStarts()
        {
            for (bool any = true; any;)
            {
                any = false;
                foreach (MonoBehaviour b in s_behaviours.ToArray())
                {
                    if (b.m_started || !b.m_awoken || !b.isActiveAndEnabled)
                    {
                        continue;
                    }
                    b.m_started = true;
                    any = true;
                    IEnumerator routine = Call(b, Messages(b).Start, null) as IEnumerator;
                    if (routine != null && b.isActiveAndEnabled)
                    {
                        CoroutineRunner.Start(b, routine, null);
                    }
                }
            }
        }

        // ---- Invoke ----

        private sealed class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Due;
            public float Rate;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            s_invokes.Add(new InvokeEntry { Owner = owner, Method = method, Due = Time.s_time + time, Rate = rate });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            s_invokes.RemoveAll(e => e.Owner == (object)owner && (method == null || e.Method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return s_invokes.Exists(e => e.Owner == (object)owner && (method == null || e.Method == method));
        }

        // Due ones are called unless their object is gone or inactive.
        private static void RunInvokes()
        {
            foreach (InvokeEntry e in s_invokes.ToArray())
            {
                if (!s_invokes.Contains(e) || e.Due > Time.s_time)
                {
                    continue;
                }
                if (e.Rate > 0f)
                {
                    e.Due += e.Rate;
                }
                else
                {
                    s_invokes.Remove(e);
                }
                if (e.Owner.m_destroyed || !e.Owner.gameObject.activeInHierarchy)
                {
                    continue;
                }
                MethodInfo m = FindMethod(e.Owner.GetType(), e.Method, 0);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Method + " couldn't be called.");
                    continue;
                }
                Call(e.Owner, m, null);
            }
        }
    }
}
