// Stand-in for the Facebook SDK (Facebook.Unity): it initialises, but no one is ever signed in; a login or Graph call answers failure and app events are only logged.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult { string Error { get; } string RawResult { get; } }
    public interface ILoginResult : IResult { }
    public interface IGraphResult : IResult { }
    public interface IAppLinkResult : IResult { string Url { get; } }

    class FBResult : ILoginResult, IGraphResult, IAppLinkResult
    {
        public string Error { get; set; }
        public string RawResult { get; set; }
        public string Url { get; set; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken;
        public string UserId, TokenString;
        public DateTime ExpirationTime;
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        /// <summary>
        /// onInit runs at once, inside Init, and onHide is never called; the SDK calls onInit once
        /// its initialisation finishes, and onHide as its own screens cover or leave the game.
        /// </summary>
        public static void Init(Action onInit, Action<bool> onHide = null) { IsInitialized = true; if (onInit != null) onInit(); }
        public static void ActivateApp() { Debug.Log("FB: app activated (logged only)"); }
        public static void LogOut() { AccessToken.CurrentAccessToken = null; }

        public static void LogInWithReadPermissions(IEnumerable<string> perms, Action<ILoginResult> cb)
        {
            if (cb != null) cb(new FBResult { Error = "Facebook login is not available on this device" });
        }

        public static void API(string query, HttpMethod method, Action<IGraphResult> cb)
        {
            if (cb != null) cb(new FBResult { Error = "Not logged in" });
        }

        public static void LogAppEvent(string name, float? value = null, Dictionary<string, object> parameters = null) { Debug.Log("FB event " + name + " " + value); }
        public static void LogPurchase(float amount, string currency, Dictionary<string, object> parameters = null) { Debug.Log("FB purchase " + amount + " " + currency); }

        public static class Mobile
        {
            public static void FetchDeferredAppLinkData(Action<IAppLinkResult> cb) { if (cb != null) cb(new FBResult()); }
        }
    }
}
