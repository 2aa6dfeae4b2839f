// Stand-in for the Unity Ads service (UnityEngine.Advertisements): no ad network is reached. An ad
// is loaded, and plays to the end, unless a test says otherwise; the result comes on the next frame.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        /// <summary>Whether an ad is loaded; a test may say none is.</summary>
        public static bool Loaded = true;
        /// <summary>How the next ads end; a test may make them Skipped or Failed.</summary>
        public static ShowResult Outcome = ShowResult.Finished;

        public static bool IsReady(string placementId) => Loaded;

        public static void Show(string placementId, ShowOptions showOptions) =>
            PlayerLoop.NextFrame(() => showOptions.resultCallback(Outcome));
    }
}
