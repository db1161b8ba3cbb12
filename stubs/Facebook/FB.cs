// Stand-in for the Facebook SDK (Facebook.Unity.FB): init succeeds and login answers at once, as one local test user whose token, id, name and picture URL are settings (environment variables), or cancelled or failed when FB_TEST_LOGIN says so.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
    // The test user: FB_TEST_TOKEN, FB_TEST_USER_ID, FB_TEST_USER_NAME, FB_TEST_PICTURE_URL, and FB_APP_ID;
    // FB_TEST_LOGIN=cancel or error makes a login report cancelled (the player closed the dialog) or failed.
    internal static class TestUser
    {
        static string Setting(string name, string plain) { string v = Environment.GetEnvironmentVariable(name); return string.IsNullOrEmpty(v) ? plain : v; }
        internal static string Token { get { return Setting("FB_TEST_TOKEN", "test-token"); } }
        internal static string Id { get { return Setting("FB_TEST_USER_ID", "100000000000001"); } }
        internal static string Name { get { return Setting("FB_TEST_USER_NAME", "Test User"); } }
        internal static string PictureUrl { get { return Setting("FB_TEST_PICTURE_URL", "https://example.com/test-user.png"); } }
        internal static string AppId { get { return Setting("FB_APP_ID", "1234567890"); } }
        internal static string Login { get { return Setting("FB_TEST_LOGIN", "success"); } }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }
        public static string AppId { get { return TestUser.AppId; } }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            Debug.Log("[FB] Init, app id " + AppId);
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() { Debug.Log("[FB] ActivateApp"); }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            var perms = permissions == null ? new List<string>() : permissions.ToList();
            if (TestUser.Login == "cancel" || TestUser.Login == "error")
            {
                Debug.Log("[FB] LogInWithReadPermissions(" + string.Join(", ", perms) + "): " + (TestUser.Login == "cancel" ? "cancelled" : "failed"));
                callback?.Invoke(TestUser.Login == "cancel" ? new Result("{\"cancelled\":true}", null, null, true) : new Result(null, "Login failed (FB_TEST_LOGIN=error)"));
                return;
            }
            AccessToken.CurrentAccessToken = new AccessToken(TestUser.Token, TestUser.Id, perms);
            Debug.Log("[FB] LogInWithReadPermissions(" + string.Join(", ", perms) + "): logged in as " + TestUser.Name);
            callback?.Invoke(new Result(TokenJson(), null, AccessToken.CurrentAccessToken));
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
            Debug.Log("[FB] LogOut");
        }

        // Answers /me (fields id, name, picture...) from the test user's settings.
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            Debug.Log("[FB] API " + method + " " + query);
            Result result;
            string path = query.Split('?')[0].Trim('/');
            if (!IsLoggedIn) result = new Result(null, "An active access token must be used to query information about the current user.");
            else if (path != "me") result = new Result(null, "Unsupported request: " + query);
            else
            {
                var answer = new Dictionary<string, object>();
                string fields = query.Contains("fields=") ? query.Substring(query.IndexOf("fields=") + 7).Split('&')[0] : "id,name";
                foreach (string field in fields.Split(','))
                {
                    if (field == "name") answer["name"] = TestUser.Name;
                    else if (field.StartsWith("picture"))
                        answer["picture"] = new Dictionary<string, object> { { "data", new Dictionary<string, object> { { "is_silhouette", false }, { "url", TestUser.PictureUrl } } } };
                }
                answer["id"] = TestUser.Id;
                result = new Result(JsonSerializer.Serialize(answer));
            }
            callback?.Invoke(result);
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            string p = parameters == null ? "" : string.Join(", ", parameters.Select(kv => kv.Key + "=" + kv.Value));
            Debug.Log("[FB] LogAppEvent " + logEvent + (valueToSum.HasValue ? " " + valueToSum.Value : "") + " {" + p + "}");
        }

        public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback)
        {
            Debug.Log("[FB] GetAppLink");
            callback?.Invoke(new Result("{\"url\":\"\"}"));
        }

        static string TokenJson()
        {
            AccessToken t = AccessToken.CurrentAccessToken;
            return JsonSerializer.Serialize(new Dictionary<string, object> {
                { "access_token", t.TokenString }, { "user_id", t.UserId }, { "permissions", string.Join(",", t.Permissions) } });
        }

        public static class Mobile
        {
            public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback = null)
            {
                Debug.Log("[FB] Mobile.FetchDeferredAppLinkData");
                callback?.Invoke(new Result("{\"url\":\"\"}"));
            }

            public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback = null)
            {
                Debug.Log("[FB] Mobile.RefreshCurrentAccessToken");
                if (!IsLoggedIn) { callback?.Invoke(new Result(null, "No active access token to refresh")); return; }
                AccessToken old = AccessToken.CurrentAccessToken;
                // The token string stays the same here; the SDK asks the server for a renewed
                // token.
                AccessToken.CurrentAccessToken = new AccessToken(old.TokenString, old.UserId, old.Permissions);
                callback?.Invoke(new Result(TokenJson(), null, AccessToken.CurrentAccessToken));
            }
        }

        public static class Canvas
        {
            // The game runs as a mobile app, where the SDK has no canvas payments.
            public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null, int? quantityMax = null,
                string requestId = null, string pricepointId = null, string testCurrency = null, FacebookDelegate<IPayResult> callback = null)
            {
                Debug.Log("[FB] Canvas.Pay " + product + " " + action + " x" + quantity);
                callback?.Invoke(new Result(null, "Attempt to call Canvas interface on non canvas platform"));
            }
        }
    }
}
