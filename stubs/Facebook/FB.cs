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
        POST
    }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
    }

    public interface IAppRequestResult : IResult
    {
    }

    internal class Result : ILoginResult, IGraphResult, IAppRequestResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public IDictionary<string, object> ResultDictionary => null;
    }

    public static class FB
    {
        private const string NotLoggedInError = "not logged in";

        private static readonly List<string> s_calls = new List<string>();

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn => false;

        // Host/tests: every call as "Method" or "Method argument", oldest first.
        public static IList<string> Calls => s_calls.AsReadOnly();

        // Host/tests: not initialised again, no calls.
        public static void Reset()
        {
            IsInitialized = false;
            s_calls.Clear();
        }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            s_calls.Add("Init");
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp()
        {
            s_calls.Add("ActivateApp");
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            s_calls.Add("LogAppEvent " + logEvent);
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            s_calls.Add("LogInWithReadPermissions");
            callback?.Invoke(new Result { Cancelled = true });
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            s_calls.Add("LogInWithPublishPermissions");
            callback?.Invoke(new Result { Cancelled = true });
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, WWWForm formData = null)
        {
            s_calls.Add("API " + method + " " + query);
            callback?.Invoke(new Result { Error = NotLoggedInError });
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            s_calls.Add("AppRequest " + message);
            callback?.Invoke(new Result { Error = NotLoggedInError });
        }
    }
}
