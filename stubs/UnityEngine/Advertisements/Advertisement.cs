// Stand-in for Unity Ads (UnityEngine.Advertisements): no ad is ready until a test readies one with the result its showing reports.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        static readonly Dictionary<string, ShowResult> readyAds = new Dictionary<string, ShowResult>();

        public static bool isInitialized { get; private set; }
        public static string gameId { get; private set; }
        public static bool testMode { get; private set; }

        public static void Initialize(string gameId) => Initialize(gameId, false);

        public static void Initialize(string gameId, bool testMode)
        {
            Advertisement.gameId = gameId;
            Advertisement.testMode = testMode;
            isInitialized = true;
        }

        public static bool IsReady(string placementId) => isInitialized && readyAds.ContainsKey(placementId);

        // The ad is watched to its end (or skipped, or fails) and is then used up.
        public static void Show(string placementId, ShowOptions showOptions)
        {
            ShowResult result = IsReady(placementId) ? readyAds[placementId] : ShowResult.Failed;
            readyAds.Remove(placementId);
            showOptions.resultCallback?.Invoke(result);
        }

        // Test hooks: an ad loads for this placement and, when shown, reports this result; Reset forgets everything.
        public static void ReadyAd(string placementId, ShowResult result) => readyAds[placementId] = result;

        public static void Reset()
        {
            readyAds.Clear();
            isInitialized = false;
            gameId = null;
            testMode = false;
        }
    }
}
