// Stand-in for the Unity Ads SDK (UnityEngine.Advertisements) and the StartApp SDK: no ad network
// is reached; a shown ad is a printed line, and a shown video reports that it finished.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        static string gameId;

        public static void Initialize(string gameId) => Advertisement.gameId = gameId;

        public static bool IsReady(string placementId) => !string.IsNullOrEmpty(gameId) && !string.IsNullOrEmpty(placementId);

        public static void Show(string placementId, ShowOptions showOptions = null)
        {
            Console.WriteLine("[ad] unity " + placementId);
            showOptions?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}

namespace StartApp
{
    public static class StartAppWrapper
    {
        public static void init() { }
        public static void loadAd() { }
        public static void showAd() => Console.WriteLine("[ad] startapp");
    }
}
