// Stand-in for the ad service (UnityEngine.Advertisements): ads are not supported here, and no ad is shown.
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
        public static bool isSupported { get { return false; } }
        public static bool isInitialized { get { return false; } }
        public static bool isShowing { get { return false; } }
        public static bool IsReady() { return false; }
        /// <summary>No ad can be shown: the result is Failed.</summary>
        public static void Show(string placementId, ShowOptions options) { options?.resultCallback?.Invoke(ShowResult.Failed); }
    }
}
