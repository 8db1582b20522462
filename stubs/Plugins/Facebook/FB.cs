// Stands in for the Facebook SDK for Unity (Facebook.Unity: FB, AccessToken, the result interfaces,
// HttpMethod, Utilities). Sign-in: nobody is logged in, and a login is cancelled unless a test has
// called FB.SetTestUser first. Graph API calls answer with an error, but "/me/friends" answers the
// friends that a test gave (FB.SetTestFriends) while someone is logged in; dialogs (app requests, shares)
// answer cancelled. Calls are kept and logged (PluginCallLog); nothing is sent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }
    public interface ILoginResult : IResult { AccessToken AccessToken { get; } }
    public interface IGraphResult : IResult { }
    public interface IAppRequestResult : IResult { }
    public interface IShareResult : IResult { }

    internal sealed class Result : ILoginResult, IGraphResult, IAppRequestResult, IShareResult
    {
        public string Error { get; private set; }
        public IDictionary<string, object> ResultDictionary { get; private set; }
        public string RawResult { get; private set; }
        public bool Cancelled { get; private set; }
        public AccessToken AccessToken { get; private set; }

        public static Result Failed(bool cancelled, string error)
        {
            var r = new Result { Cancelled = cancelled, Error = error, ResultDictionary = new Dictionary<string, object>() };
            if (cancelled) r.ResultDictionary["cancelled"] = true;
            if (error != null) r.ResultDictionary["error"] = new Dictionary<string, object> { { "message", error } };
            r.RawResult = cancelled ? "{\"cancelled\":true}" : "{\"error\":{\"message\":\"" + error + "\"}}";
            return r;
        }

        public static Result Friends(Dictionary<string, string> friends)
        {
            var data = friends.Select(f => (object)new Dictionary<string, object>
            {
                { "id", f.Key }, { "name", f.Value },
                { "picture", new Dictionary<string, object> { { "data", new Dictionary<string, object> { { "url", "" }, { "is_silhouette", true } } } } }
            }).ToList();
            var dict = new Dictionary<string, object> { { "data", data } };
            return new Result { ResultDictionary = dict, RawResult = Newtonsoft.Json.JsonConvert.SerializeObject(dict) };
        }

        public static Result LoggedIn(AccessToken token)
        {
            // Only user_id and access_token are given in this stub, while the SDK's login result
            // also carries fields such as the granted permissions and the expiry.
            return new Result
            {
                AccessToken = token,
                ResultDictionary = new Dictionary<string, object> { { "user_id", token.UserId }, { "access_token", token.TokenString } },
                RawResult = "{\"user_id\":\"" + token.UserId + "\",\"access_token\":\"" + token.TokenString + "\"}",
            };
        }
    }

    public class AccessToken
    {
        /// <summary>Null while nobody is logged in.</summary>
        public static AccessToken CurrentAccessToken { get; internal set; }

        public AccessToken(string tokenString, string userId, IEnumerable<string> permissions)
        {
            TokenString = tokenString;
            UserId = userId;
            Permissions = permissions.ToList();
        }

        public string TokenString { get; private set; }
        public string UserId { get; private set; }
        public IEnumerable<string> Permissions { get; private set; }
    }

    public static class Utilities
    {
        public static string ToCommaSeparateList(IEnumerable<string> list) { return list == null ? string.Empty : string.Join(",", list); }
    }

    public static class FB
    {
        const string NotConnected = "Facebook is not reachable here (stand-in): nothing was sent";
        static string testUser;

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        /// <summary>For tests only: the next logins succeed as this user (null: they are cancelled
        /// again). It logs nobody in by itself; LogOut does not clear it.</summary>
        public static void SetTestUser(string userId) { testUser = userId; }

        static Dictionary<string, string> testFriends = new Dictionary<string, string>();

        /// <summary>For tests only: the test user's friends (id, name), the Graph answer to
        /// "/me/friends" while someone is logged in.</summary>
        public static void SetTestFriends(IDictionary<string, string> friends) { testFriends = new Dictionary<string, string>(friends); }

        public static void Init(InitDelegate onInitComplete = null)
        {
            PluginCallLog.Keep("FB", "Init");
            IsInitialized = true;
            // onInitComplete runs at once, before Init returns, whereas the SDK calls it only once
            // initialization has finished.
            if (onInitComplete != null) onInitComplete();
        }

        public static void ActivateApp() { PluginCallLog.Keep("FB", "ActivateApp"); }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null) { PluginCallLog.Keep("FB", "LogPurchase", logPurchase, currency, parameters); }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) { LogIn("LogInWithReadPermissions", permissions, callback); }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) { LogIn("LogInWithPublishPermissions", permissions, callback); }

        static void LogIn(string call, IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            var asked = permissions == null ? new List<string>() : permissions.ToList();
            PluginCallLog.Keep("FB", call, string.Join(",", asked));
            Result result;
            if (testUser == null) result = Result.Failed(true, null);
            else
            {
                var had = AccessToken.CurrentAccessToken != null && AccessToken.CurrentAccessToken.UserId == testUser ? AccessToken.CurrentAccessToken.Permissions : new string[0];
                AccessToken.CurrentAccessToken = new AccessToken("test-token-" + testUser, testUser, had.Union(asked));
                result = Result.LoggedIn(AccessToken.CurrentAccessToken);
            }
            // The callback runs before the login call returns and no dialog is shown, unlike the
            // SDK, which answers only after the user has gone through the login dialog.
            if (callback != null) callback(result);
        }

        public static void LogOut()
        {
            PluginCallLog.Keep("FB", "LogOut");
            AccessToken.CurrentAccessToken = null;
        }

        /// <summary>formData: a WWWForm or form fields; nothing is posted.</summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, object formData = null)
        {
            PluginCallLog.Keep("FB", "API", query, method);
            if (callback == null) return;
            if (IsLoggedIn && query.StartsWith("/me/friends"))
                callback(Result.Friends(testFriends));
            else
                callback(Result.Failed(false, NotConnected));
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            PluginCallLog.Keep("FB", "AppRequest", message, to == null ? "" : string.Join(",", to));
            if (callback != null) callback(Result.Failed(true, null));
        }

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            PluginCallLog.Keep("FB", "ShareLink", contentURL);
            if (callback != null) callback(Result.Failed(true, null));
        }
    }
}
