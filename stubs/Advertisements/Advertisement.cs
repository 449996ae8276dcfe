// Stand-in for the Unity Ads service (UnityEngine.Advertisements): no ad is fetched or shown; once
// initialized, an ad is always ready and Show reports it watched to the end.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        internal static bool initialized;

        public static bool isSupported => true;

        public static void Initialize(string gameId, bool testMode) => initialized = true;

        public static bool IsReady() => initialized;

        public static void Show(string placementId, ShowOptions showOptions)
        {
            if (!initialized) return;
            Debug.Log("Ad '" + placementId + "' watched to the end");
            showOptions?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
