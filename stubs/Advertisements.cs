// Stand-in for the Unity Ads service: no ad is shown; it is always ready, records each placement and reports it finished.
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
        public static readonly List<string> shown = new List<string>();

        public static bool IsReady() => true;

        public static void Show(string placementId, ShowOptions showOptions)
        {
            shown.Add(placementId);
            showOptions.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
