// Stand-in for the Facebook Unity SDK (namespace Facebook.Unity): initialised once Init is called,
// never logged in. It records what it is asked and answers at once: logins come back cancelled,
// Graph API calls and app requests fail with "not logged in". Written for this project, not the
// SDK's code.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }

    public static class FB
    {
        public const string NotLoggedInError = "not logged in";

        private static readonly List<string> s_calls = new List<string>();
        private static readonly List<string> s_appEvents = new List<string>();

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return false; }
        }

        public static string AppId { get; private set; }

        // Host/tests: every call as "Method argument", oldest first.
        public static IList<string> Calls
        {
            get { return s_calls.AsReadOnly(); }
        }

        // Host/tests: the names of the app events logged, oldest first.
        public static IList<string> AppEvents
        {
            get { return s_appEvents.AsReadOnly(); }
        }

        public static void Reset()
        {
            IsInitialized = false;
            AppId = null;
            s_calls.Clear();
            s_appEvents.Clear();
        }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            Init(null, onInitComplete, onHideUnity, authResponse);
        }

        public static void Init(string appId, InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            s_calls.Add("Init");
            AppId = appId;
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void ActivateApp()
        {
            s_calls.Add("ActivateApp");
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            s_calls.Add("LogAppEvent " + logEvent);
            s_appEvents.Add(logEvent);
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
            s_calls.Add("LogPurchase " + logPurchase + " " + currency);
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            s_calls.Add("LogInWithReadPermissions");
            Answer(callback, new LoginResult());
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            s_calls.Add("LogInWithPublishPermissions");
            Answer(callback, new LoginResult());
        }

        public static void LogOut()
        {
            s_calls.Add("LogOut");
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            s_calls.Add("API " + method + " " + query);
            Answer(callback, new GraphResult());
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData)
        {
            s_calls.Add("API " + method + " " + query);
            Answer(callback, new GraphResult());
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            s_calls.Add("AppRequest " + message);
            Answer(callback, new AppRequestResult());
        }

        private static void Answer<T>(FacebookDelegate<T> callback, T result) where T : IResult
        {
            if (callback != null)
            {
                callback(result);
            }
        }
    }
}
