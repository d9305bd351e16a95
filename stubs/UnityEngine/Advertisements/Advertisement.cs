// Stand-in for the ad service (UnityEngine.Advertisements): ads are not supported here, and no ad is shown. Only a
// test's own call (Advertisement.WatchNextAd) makes one ad available, and it is then watched to the end.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        private static bool sWatchNext;

        /// <summary>For a test's own use only: one ad is available and the next Show ends Finished.</summary>
        public static void WatchNextAd() { sWatchNext = true; }

        public static bool isSupported { get { return sWatchNext; } }
        public static bool isInitialized { get { return sWatchNext; } }
        public static bool isShowing { get { return false; } }
        public static bool IsReady() { return sWatchNext; }
        /// <summary>Without an available ad the result is Failed.</summary>
        public static void Show(string placementId, ShowOptions options)
        {
            ShowResult result = sWatchNext ? ShowResult.Finished : ShowResult.Failed;
            sWatchNext = false;
            options?.resultCallback?.Invoke(result);
        }
    }
}
