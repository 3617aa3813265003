// Stand-in for Unity Ads (UnityEngine.Advertisements): an ad is logged and watched to the end.
using System;

namespace UnityEngine.Advertisements {
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement {
        public static void Show(string placementId, ShowOptions showOptions) {
            Debug.Log("[ads] " + placementId);
            showOptions.resultCallback(ShowResult.Finished);
        }
    }
}
