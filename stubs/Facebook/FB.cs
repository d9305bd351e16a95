// Stand-in for the Facebook SDK (Facebook.Unity): sign-in is not rebuilt. Nobody is ever logged in, a login ends
// cancelled, a graph call ends in an error and an app invite sends nothing.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult { }
    public interface IGraphResult : IResult { }
    public interface IAppInviteResult : IResult { }

    internal sealed class Result : ILoginResult, IGraphResult, IAppInviteResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }
        public IDictionary<string, object> ResultDictionary { get; } = new Dictionary<string, object>();
    }

    public class AccessToken
    {
        /// <summary>Nobody logs in here, so there is never a token.</summary>
        public static AccessToken CurrentAccessToken { get { return null; } }
        public string TokenString { get; private set; }
    }

    public static class FB
    {
        public static string AppId { get { return string.Empty; } }

        /// <summary>The login dialog cannot open: the login ends cancelled.</summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            if (callback != null) callback(new Result { Cancelled = true, RawResult = "{\"cancelled\":true}" });
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            if (callback != null) callback(new Result { Error = "not logged in" });
        }

        public static class Mobile
        {
            /// <summary>Nothing is sent: the invite ends cancelled.</summary>
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl, FacebookDelegate<IAppInviteResult> callback)
            {
                if (callback != null) callback(new Result { Cancelled = true });
            }
        }
    }
}
