// Stand-in for the ads service (UnityEngine.Advertisements): supported and always ready; Show reports
// the ad as watched to the end (ShowResult.Finished) through its callback, and the host shows it.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public bool pause;
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool isSupported { get { return true; } }
        public static bool allowPrecache { get; set; }
        public static bool isShowing { get { return false; } }

        public static void Initialize(string appId, bool testMode) { }
        public static bool isReady() { return true; }

        public static void Show(string zoneId, ShowOptions options)
        {
            Engine.Events.Add("Ad shown and watched to the end");
            if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished);
        }
    }
}
