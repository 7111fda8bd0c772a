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
        string Error { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult { }

    public interface IGraphResult : IResult { }

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    class Result : ILoginResult, IGraphResult
    {
        public string RawResult { get; set; }
        public string Error { get; set; }
        public bool Cancelled { get; set; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }

        static string Email { get { return Environment.GetEnvironmentVariable("FB_EMAIL"); } }

        public static void Init()
        {
            IsInitialized = true;
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            IsLoggedIn = !string.IsNullOrEmpty(Email);
            var info = new Dictionary<string, object>();
            if (IsLoggedIn) info["access_token"] = Guid.NewGuid().ToString("N");
            else info["cancelled"] = true;
            callback(new Result { RawResult = MiniJSON.Json.Serialize(info), Cancelled = !IsLoggedIn });
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            var info = new Dictionary<string, object>();
            Result result = new Result();
            if (IsLoggedIn && query.StartsWith("/me"))
            {
                info["id"] = Math.Abs(Email.GetHashCode()).ToString();
                info["name"] = Environment.GetEnvironmentVariable("FB_NAME") ?? string.Empty;
                info["email"] = Email;
            }
            else
            {
                result.Error = "An active access token must be used to query information about the current user.";
                info["error"] = new Dictionary<string, object> { { "message", result.Error } };
            }
            result.RawResult = MiniJSON.Json.Serialize(info);
            callback(result);
        }
    }
}
