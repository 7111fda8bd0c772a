// Stand-in for the Unity Ads SDK (UnityEngine.Advertisements): no ad network behind it. An ad is
// ready only when a test's own call sets Advertisement.ready; showing it reports Finished through
// the options' resultCallback on the next frame, once the ad is watched.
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
        public static bool ready;

        public static void Initialize(string gameId, bool testMode) { }
        public static bool IsReady() { return ready; }

        public static void Show(string zoneId, ShowOptions options)
        {
            ShowResult result = ready ? ShowResult.Finished : ShowResult.Failed;
            ready = false;
            if (options != null && options.resultCallback != null) Engine.later.Add(() => options.resultCallback(result));
        }
    }
}
