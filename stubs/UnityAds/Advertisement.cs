// Stand-in for Unity Ads 2.x-3.x (UnityEngine.Advertisements): no ad network here, so an ad is always ready, shows
// nothing and counts as watched to the end.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool IsReady(string placementId)
        {
            return true;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log("Unity Ads: ad of placement " + placementId + " shown (nothing to show here).");

            showOptions.resultCallback(ShowResult.Finished);
        }
    }
}
