// Stand-in for Unity Ads (UnityEngine.Advertisements): once initialised, every ad is watched to the end.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode = false)
        {
            isInitialized = true;
        }

        // The result comes on the next frame, as the ad closes: Finished, or Failed when not initialised.
        public static void Show(string placementId, ShowOptions showOptions)
        {
            ShowResult result = isInitialized ? ShowResult.Finished : ShowResult.Failed;
            LeanTween.delayedCall(0f, () =>
            {
                if (showOptions != null && showOptions.resultCallback != null) showOptions.resultCallback(result);
            });
        }
    }
}
