// Stand-in for the Facebook SDK (Facebook.Unity): delegates, result types, AccessToken, HttpMethod and app event names.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult { AccessToken AccessToken { get; } }
    public interface IGraphResult : IResult { }
    public interface IAppLinkResult : IResult { }
    public interface IAccessTokenRefreshResult : IResult { }
    public interface IPayResult : IResult { }

    internal class Result : ILoginResult, IGraphResult, IAppLinkResult, IAccessTokenRefreshResult, IPayResult
    {
        public string Error { get; }
        public string RawResult { get; }
        public bool Cancelled { get; }
        public AccessToken AccessToken { get; }

        internal Result(string rawResult, string error = null, AccessToken token = null, bool cancelled = false)
        {
            RawResult = rawResult; Error = error; AccessToken = token; Cancelled = cancelled;
        }

        public override string ToString() { return Error != null ? "Error: " + Error : RawResult; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; }
        public string UserId { get; }
        public DateTime ExpirationTime { get; }
        public IEnumerable<string> Permissions { get; }

        internal AccessToken(string tokenString, string userId, IEnumerable<string> permissions)
        {
            TokenString = tokenString; UserId = userId; Permissions = permissions;
            ExpirationTime = DateTime.UtcNow.AddDays(60);
        }
    }

    public static class AppEventName
    {
        public const string UnlockedAchievement = "fb_mobile_achievement_unlocked";
    }

    public static class AppEventParameterName
    {
        public const string Description = "fb_description";
    }
}
