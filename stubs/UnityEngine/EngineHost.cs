// The engine stand-in's own frame driver and host API: this is not part of Unity. The example and
// the tests use it to run frames, reset the engine between runs, fill serialized fields and feed
// what Unity would get from the device (screen, input, GUI presses, scene loads).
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
        internal const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static readonly List<GameObject> s_gameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        internal static readonly List<ScriptableObject> s_scriptables = new List<ScriptableObject>();
        private static readonly List<Object> s_destroyQueue = new List<Object>();
        private static readonly List<(MonoBehaviour owner, string method, float due)> s_invokes = new List<(MonoBehaviour, string, float)>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_messages = new Dictionary<(Type, string), MethodInfo>();
        private static string s_pendingScene;

        // ---- Log ----

        /// <summary>Every Debug message since the last Reset: its type and text.</summary>
        public static readonly List<(LogType type, string message)> LogMessages = new List<(LogType, string)>();

        internal static void AddLog(LogType type, string message, string stackTrace)
        {
            LogMessages.Add((type, message));
            Application.RaiseLog(message, stackTrace, type);
        }

        // ---- What Unity gets from the device ----

        /// <summary>Application.persistentDataPath (default: a fresh folder under the temp dir, removed by Reset).</summary>
        public static string PersistentDataPath
        {
            get { return Application.persistentDataPath; }
            set { Application.s_persistentDataPath = value; Directory.CreateDirectory(value); }
        }

        public static int ScreenWidth { get { return Screen.s_width; } set { Screen.s_width = value; } }
        public static int ScreenHeight { get { return Screen.s_height; } set { Screen.s_height = value; } }
        public static ScreenOrientation ScreenOrientation { get { return Screen.s_orientation; } set { Screen.s_orientation = value; } }

        /// <summary>The key is down during the next frame only (GetKeyDown then), and up in the one after.</summary>
        public static void PressKey(KeyCode key) => Input.s_pending[key] = true;

        public static Vector3 Acceleration { get { return Input.s_acceleration; } set { Input.s_acceleration = value; } }
        public static Vector3 GyroGravity { get { return Input.gyro.m_gravity; } set { Input.gyro.m_gravity = value; } }
        public static Vector3 GyroRotationRate { get { return Input.gyro.m_rotationRate; } set { Input.gyro.m_rotationRate = value; } }

        /// <summary>The next GUILayout.Button drawn with this label returns true (once).</summary>
        public static void PressGUIButton(string label) => GUILayout.s_pressed.Add(label);

        /// <summary>Calls OnApplicationPause(paused) on every awake behaviour, as the device does.</summary>
        public static void SendApplicationPause(bool paused) => Broadcast("OnApplicationPause", false, paused);

        /// <summary>The objects AssetBundle.LoadFromFile gives for an existing file of this name.</summary>
        public static void RegisterAssetBundle(string fileName, params Object[] assets) => AssetBundle.s_registered[fileName] = assets;

        // ---- Scenes ----

        /// <summary>Builds a scene's objects by name; SceneManager.LoadScene calls it at the end of the frame.</summary>
        public static Action<string> SceneLoader { get; set; }

        internal static void RequestSceneLoad(string sceneName) => s_pendingScene = sceneName;

        // Destroys the root objects not marked DontDestroyOnLoad, then builds the scene.
        private static void LoadScene(string sceneName)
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

        // ---- Fields, as the editor fills them ----

        /// <summary>Sets a field by name on the object's class or a base class, public or private; numbers convert.</summary>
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

        // A method by name without parameters, private too, on the class or a base class.
        internal static MethodInfo FindMethod(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, AnyInstance, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    return m;
                }
            }
            return null;
        }

        // ---- The frame ----

        /// <summary>Runs one frame of deltaTime seconds.</summary>
        public static void Step(float deltaTime)
        {
            Time.s_frameCount++;
            Time.s_deltaTime = deltaTime;
            Time.s_time += deltaTime;
            Input.BeginFrame();
            RunStarts();
            Broadcast("Update", true, null);
            RunInvokes();
            CoroutineRunner.RunPhase(Coroutine.Wait.NextFrame);
            CoroutineRunner.RunPhase(Coroutine.Wait.Seconds);
            Broadcast("LateUpdate", true, null);
            foreach (MonoBehaviour b in s_behaviours.ToArray())
            {
                Camera cam = b.m_started && b.isActiveAndEnabled ? b.GetComponent<Camera>() : null;
                if (cam != null)
                {
                    Call(b, Message(b, "OnPreCull"), null);
                }
            }
            Broadcast("OnGUI", true, null);
            CoroutineRunner.RunPhase(Coroutine.Wait.EndOfFrame);
            for (int guard = 0; guard < 100 && s_destroyQueue.Count > 0; guard++)
            {
                Object[] due = s_destroyQueue.ToArray();
                s_destroyQueue.Clear();
                Array.ForEach(due, o => o.DestroyNow());
            }
            if (s_pendingScene != null)
            {
                string scene = s_pendingScene;
                s_pendingScene = null;
                LoadScene(scene);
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
            s_gameObjects.Clear();
            s_behaviours.Clear();
            s_scriptables.Clear();
            s_destroyQueue.Clear();
            s_invokes.Clear();
            CoroutineRunner.Clear();
            s_pendingScene = null;
            SceneLoader = null;
            SceneManager.s_activeScene = "";
            Time.s_time = Time.s_deltaTime = 0f;
            Time.s_frameCount = 0;
            Input.Reset();
            GUILayout.s_pressed.Clear();
            PlayerPrefs.s_loadedFrom = null;
            Shader.s_globals.Clear();
            AssetBundle.s_registered.Clear();
            Screen.s_width = 640;
            Screen.s_height = 1136;
            Screen.s_orientation = ScreenOrientation.Portrait;
            Application.Reset();
            Social.s_reported.Clear();
            Random.InitState(Environment.TickCount);
            LogMessages.Clear();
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
                    Call(b, Message(b, "Awake"), null);
                }
                bool shouldBeEnabled = b.m_awoken && b.isActiveAndEnabled;
                if (shouldBeEnabled != b.m_enableSent)
                {
                    b.m_enableSent = shouldBeEnabled;
                    Call(b, Message(b, shouldBeEnabled ? "OnEnable" : "OnDisable"), null);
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

        internal static void QueueDestroy(Object obj) => s_destroyQueue.Add(obj);

        private static void CollectTree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform.m_children)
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
            foreach (string message in new[] { "OnDisable", "OnDestroy" })
            {
                foreach (GameObject go in tree)
                {
                    foreach (Component c in go.m_components.ToArray())
                    {
                        MonoBehaviour b = c as MonoBehaviour;
                        if (b != null && (message == "OnDisable" ? b.m_enableSent : b.m_awoken))
                        {
                            b.m_enableSent = false;
                            Call(b, Message(b, message), null);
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
                Call(b, Message(b, "OnDisable"), null);
            }
            if (b != null && b.m_awoken)
            {
                Call(b, Message(b, "OnDestroy"), null);
            }
            c.m_gameObject.m_components.Remove(c);
            Forget(c);
        }

        private static void Forget(Component c)
        {
            c.m_destroyed = true;
            MonoBehaviour b = c as MonoBehaviour;
            if ((object)b != null)
            {
                s_behaviours.Remove(b);
                CoroutineRunner.StopWhere(r => r.m_owner == b);
                s_invokes.RemoveAll(e => e.owner == (object)b);
            }
        }

        // ---- Messages: found by reflection on the most derived type, public or private ----

        private static MethodInfo Message(Object target, string name)
        {
            Type type = target.GetType();
            MethodInfo m;
            if (!s_messages.TryGetValue((type, name), out m))
            {
                Type[] args = name == "OnApplicationPause" ? new[] { typeof(bool) } : Type.EmptyTypes;
                for (Type t = type; m == null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                {
                    m = t.GetMethod(name, AnyInstance, null, args, null);
                }
                s_messages[(type, name)] = m;
            }
            return m;
        }

        // Calls a message; an exception is logged (as Unity does) and the frame goes on.
        private static object Call(Object target, MethodInfo m, object arg)
        {
            try
            {
                return m?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 1 ? new[] { arg } : null, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }

        internal static void SendMessageTo(Object target, string message) => Call(target, Message(target, message), null);

        private static void Broadcast(string message, bool startedAndEnabled, object arg)
        {
            foreach (MonoBehaviour b in s_behaviours.ToArray())
            {
                if (!b.m_destroyed && (startedAndEnabled ? b.m_started && b.isActiveAndEnabled : b.m_awoken))
                {
                    Call(b, Message(b, message), arg);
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
                    IEnumerator routine = Call(b, Message(b, "Start"), null) as IEnumerator;
                    if (routine != null && b.isActiveAndEnabled)
                    {
                        CoroutineRunner.Start(b, routine, null);
                    }
                }
            }
        }

        // ---- Invoke: due ones are called unless their object is gone or inactive ----

        internal static void AddInvoke(MonoBehaviour owner, string method, float time) => s_invokes.Add((owner, method, Time.time + time));

        private static void RunInvokes()
        {
            foreach (var e in s_invokes.ToArray())
            {
                if (e.due > Time.time || !s_invokes.Remove(e) || e.owner.m_destroyed || !e.owner.gameObject.activeInHierarchy)
                {
                    continue;
                }
                MethodInfo m = FindMethod(e.owner.GetType(), e.method);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
                }
                Call(e.owner, m, null);
            }
        }
    }
}
