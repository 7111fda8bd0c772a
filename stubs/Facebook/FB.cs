// Stand-in for the Facebook SDK's sign-in (Facebook.Unity). No sign-in service here: the signed-in
// user's e-mail and name come from the environment variables FB_EMAIL and FB_NAME; without FB_EMAIL
// the login is cancelled and /me answers an error object with no email.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string RawResult { get; }
        bool Cancelled { get; }
        string Error { get; }
    }

    public interface ILoginResult : IResult { }

    public interface IGraphResult : IResult { }

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    class Result : ILoginResult, IGraphResult
    {
        public string RawResult { get; set; }
        public bool Cancelled { get; set; }
        public string Error { get; set; }
    }

    public static class FB
    {
        static bool loggedIn;

        static string Email { get { return Environment.GetEnvironmentVariable("FB_EMAIL"); } }

        /// <summary>
        /// Does nothing. The SDK's FB.Init sets the SDK up and reports when it is done through an
        /// optional callback.
        /// </summary>
        public static void Init() { }

        /// <summary>
        /// The permissions are ignored and no login dialog opens, unlike the SDK, which asks the
        /// user.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            loggedIn = !string.IsNullOrEmpty(Email);
            var info = new Dictionary<string, object>();
            if (loggedIn) info["access_token"] = Guid.NewGuid().ToString("N");
            else info["cancelled"] = true;
            callback(new Result { RawResult = MiniJSON.Json.Serialize(info), Cancelled = !loggedIn });
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            var info = new Dictionary<string, object>();
            if (loggedIn && query.StartsWith("/me"))
            {
                info["id"] = Math.Abs(Email.GetHashCode()).ToString();
                info["name"] = Environment.GetEnvironmentVariable("FB_NAME") ?? string.Empty;
                info["email"] = Email;
            }
            else
            {
                info["error"] = new Dictionary<string, object> { { "message", "An active access token is needed to ask about the current user." } };
            }
            callback(new Result { RawResult = MiniJSON.Json.Serialize(info) });
        }
    }
}
