// Stand-in for the Facebook SDK for Unity (Facebook.Unity): init, app activation, app events and app links of a local app
// with no Facebook session; Init answers at once and results carry what the stand-in knows.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface IAppLinkResult : IResult
    {
        string Url { get; }
    }

    public interface IAccessTokenRefreshResult : IResult { }

    class Result : IAppLinkResult, IAccessTokenRefreshResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }
        public string Url { get; set; }

        public override string ToString() => "Error: " + Error + ", RawResult: " + RawResult;
    }

    public static class AppEventName
    {
        public const string ActivatedApp = "fb_mobile_activate_app";
        public const string UnlockedAchievement = "fb_mobile_achievement_unlocked";
    }

    public static class AppEventParameterName
    {
        public const string Description = "fb_description";
    }

    public static class Constants
    {
        public static bool IsMobile => Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
    }

    public static class FB
    {
        // The app id of the game's Facebook settings; empty until set.
        public static string AppId = "";
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => accessToken != null;
        // App events sent to Facebook analytics, in order, for hosts to read.
        public static readonly List<(string name, float? value, Dictionary<string, object> parameters)> LoggedEvents = new List<(string, float?, Dictionary<string, object>)>();
        static HideUnityDelegate hideUnity;
        static string accessToken;

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            IsInitialized = true;
            hideUnity = onHideUnity;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() => LogAppEvent(AppEventName.ActivatedApp, null, null);

        public static void LogOut() => accessToken = null;

        public static void LogAppEvent(string logEvent, float? valueToSum, Dictionary<string, object> parameters) => LoggedEvents.Add((logEvent, valueToSum, parameters));

        // The game was not opened from an app link.
        public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback) => callback(new Result { Url = "", RawResult = "{\"url\":\"\"}" });

        public static class Mobile
        {
            public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback) =>
                callback(IsLoggedIn ? new Result { RawResult = "{\"access_token\":\"" + accessToken + "\"}" } : new Result { Error = "No current access token" });

            public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback) => callback(new Result { Url = "", RawResult = "{\"url\":\"\"}" });
        }

        // Test hooks: a player signed in with Facebook; the SDK overlay hides or shows the game; Reset forgets everything.
        public static void LogInForTest(string token) => accessToken = token;

        public static void ShowOverlay(bool isUnityShown) => hideUnity?.Invoke(isUnityShown);

        public static void Reset()
        {
            IsInitialized = false;
            hideUnity = null;
            accessToken = null;
            LoggedEvents.Clear();
            Example.LogView.lines.Clear();
        }
    }
}
