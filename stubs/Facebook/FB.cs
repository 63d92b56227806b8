// Stand-in for the Facebook Unity SDK (namespace Facebook.Unity): initialised once Init is called.
// It records what it is asked and answers at once. A log-in comes back cancelled unless the host
// accepted the next one (AcceptNextLogIn) for a user. Logged out, Graph API calls and app requests
// fail with "not logged in"; logged in, Graph calls answer from what the host set: "me" with the
// user's id and name, "ID/picture" with the texture set for that id (else an error), and a POST to
// "me/photos" is kept with a new id; an app request's dialog comes back cancelled. Written for this
// project, not the SDK's code.
using System;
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
        Texture2D Texture { get; }
    }

    public interface IAppRequestResult : IResult
    {
    }

    internal class Result : ILoginResult, IGraphResult, IAppRequestResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
        public Texture2D Texture { get; set; }
    }

    public static class FB
    {
        private const string NotLoggedInError = "not logged in";

        private static readonly List<string> s_calls = new List<string>();
        private static readonly Dictionary<string, Texture2D> s_pictures = new Dictionary<string, Texture2D>();
        private static readonly Dictionary<string, WWWForm> s_photos = new Dictionary<string, WWWForm>();
        private static string[] s_nextUser;
        private static string[] s_user;

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn => s_user != null;

        // Host/tests: the photos posted to "me/photos", by the id each was answered with.
        public static IDictionary<string, WWWForm> Photos => s_photos;

        // Host/tests: the next log-in is accepted, as the user of this id and name.
        public static void AcceptNextLogIn(string id, string name)
        {
            s_nextUser = new[] { id, name };
        }

        // Host/tests: the profile picture a Graph request for this user's picture answers with.
        public static void SetPicture(string id, Texture2D texture)
        {
            s_pictures[id] = texture;
        }

        // Host/tests: every call as "Method" or "Method argument", oldest first.
        public static IList<string> Calls => s_calls.AsReadOnly();

        // Host/tests: not initialised again, logged out, no calls, log-ins cancelled, no pictures or photos.
        public static void Reset()
        {
            IsInitialized = false;
            s_calls.Clear();
            s_nextUser = null;
            s_user = null;
            s_pictures.Clear();
            s_photos.Clear();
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
            LogIn(callback);
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            s_calls.Add("LogInWithPublishPermissions");
            LogIn(callback);
        }

        private static void LogIn(FacebookDelegate<ILoginResult> callback)
        {
            s_user = s_nextUser ?? s_user;
            callback?.Invoke(new Result { Cancelled = s_nextUser == null });
            s_nextUser = null;
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, WWWForm formData = null)
        {
            s_calls.Add("API " + method + " " + query);
            string path = query.Split('?')[0];
            Result result = new Result { Error = IsLoggedIn ? "no answer for " + method + " " + path : NotLoggedInError };
            if (IsLoggedIn && method == HttpMethod.GET && path == "me")
            {
                result = new Result { ResultDictionary = new Dictionary<string, object> { { "id", s_user[0] }, { "name", s_user[1] } } };
            }
            else if (IsLoggedIn && method == HttpMethod.GET && path.EndsWith("/picture") && s_pictures.ContainsKey(path.Split('/')[0]))
            {
                result = new Result { Texture = s_pictures[path.Split('/')[0]] };
            }
            else if (IsLoggedIn && method == HttpMethod.POST && path == "me/photos" && formData != null)
            {
                string id = Guid.NewGuid().ToString("N");
                s_photos[id] = formData;
                result = new Result { ResultDictionary = new Dictionary<string, object> { { "id", id } } };
            }
            callback?.Invoke(result);
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            s_calls.Add("AppRequest " + message);
            callback?.Invoke(IsLoggedIn ? new Result { Cancelled = true } : new Result { Error = NotLoggedInError });
        }
    }
}
