// Stand-in for the Unity Ads SDK (no ad network here): it shows nothing and calls back at once
// with a result that says no ad was seen.
namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public System.Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static void Show(string placementId, ShowOptions options)
        {
            Host.Calls.Add("ad " + placementId);
            // The callback runs inside Show; Unity Ads calls it only after the ad closes.
            options.resultCallback(ShowResult.Failed);
        }
    }
}
