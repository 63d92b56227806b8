// Stand-in for the Facebook Unity SDK's results and access token: the answers of an SDK that is
// never logged in; written for this project, not the SDK's code.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IGraphResult : IResult
    {
        IList<object> ResultList { get; }
        Texture2D Texture { get; }
    }

    public interface IAppRequestResult : IResult
    {
        string RequestID { get; }
        IEnumerable<string> To { get; }
    }

    public class AccessToken
    {
        // Never logged in: always null.
        public static AccessToken CurrentAccessToken
        {
            get { return null; }
        }

        public string TokenString { get; private set; }
        public DateTime ExpirationTime { get; private set; }
        public IEnumerable<string> Permissions { get; private set; }
        public string UserId { get; private set; }
    }

    internal abstract class ResultBase : IResult
    {
        protected ResultBase(string error, bool cancelled)
        {
            Error = error;
            Cancelled = cancelled;
            ResultDictionary = new Dictionary<string, object>();
            if (error != null)
            {
                ResultDictionary["error"] = error;
            }
            if (cancelled)
            {
                ResultDictionary["cancelled"] = true;
            }
            RawResult = error != null ? "{\"error\":\"" + error + "\"}" : "{\"cancelled\":true}";
        }

        public string Error { get; private set; }
        public IDictionary<string, object> ResultDictionary { get; private set; }
        public string RawResult { get; private set; }
        public bool Cancelled { get; private set; }
    }

    // A login the player cancelled.
    internal class LoginResult : ResultBase, ILoginResult
    {
        public LoginResult()
            : base(null, true)
        {
        }

        public AccessToken AccessToken
        {
            get { return null; }
        }
    }

    internal class GraphResult : ResultBase, IGraphResult
    {
        public GraphResult()
            : base(FB.NotLoggedInError, false)
        {
        }

        public IList<object> ResultList
        {
            get { return new List<object>(); }
        }

        public Texture2D Texture
        {
            get { return null; }
        }
    }

    internal class AppRequestResult : ResultBase, IAppRequestResult
    {
        public AppRequestResult()
            : base(FB.NotLoggedInError, false)
        {
        }

        public string RequestID
        {
            get { return null; }
        }

        public IEnumerable<string> To
        {
            get { return new string[0]; }
        }
    }
}
