// Stand-in for Unity Ads (UnityEngine.Advertisements): once initialised, every ad is ready and is watched to the end.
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
        public static bool isShowing { get; private set; }

        public static bool isSupported
        {
            get { return true; }
        }

        public static void Initialize(string gameId, bool testMode = false)
        {
            isInitialized = true;
        }

        public static bool IsReady()
        {
            return isInitialized && !isShowing;
        }

        public static bool IsReady(string placementId)
        {
            return IsReady();
        }

        public static void Show()
        {
            Show(null, null);
        }

        public static void Show(string placementId)
        {
            Show(placementId, null);
        }

        public static void Show(ShowOptions showOptions)
        {
            Show(null, showOptions);
        }

        // The result comes on the next frame, as the ad closes: Finished, or Failed when not initialised.
        public static void Show(string placementId, ShowOptions showOptions)
        {
            ShowResult result = isInitialized ? ShowResult.Finished : ShowResult.Failed;
            isShowing = isInitialized;
            LeanTween.delayedCall(0f, () =>
            {
                isShowing = false;
                if (showOptions != null && showOptions.resultCallback != null) showOptions.resultCallback(result);
            });
        }
    }
}
