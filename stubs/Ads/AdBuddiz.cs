// Stand-in for the AdBuddiz SDK: no ad network behind it. Ads are ready only when a test's own call
// sets AdBuddizBinding.ready or AdBuddizBinding.RewardedVideo.ready; showing one raises the SDK's
// events (didHideAd at once; didComplete on the next frame, once the video is watched).
using System;

public static class AdBuddizBinding
{
    public static bool ready;

    public static void SetAndroidPublisherKey(string key) { }
    public static void SetIOSPublisherKey(string key) { }
    public static void CacheAds() { }
    public static bool IsReadyToShowAd() { return ready; }

    public static void ShowAd()
    {
        if (!ready) return;
        ready = false;
        AdBuddizManager.Raise();
    }

    public static class RewardedVideo
    {
        public static bool ready;

        public static void Fetch() { if (ready) AdBuddizRewardedVideoManager.Raise("fetch"); }
        public static bool IsReadyToShow() { return ready; }

        public static void Show()
        {
            if (!ready) return;
            ready = false;
            UnityEngine.Engine.later.Add(() => AdBuddizRewardedVideoManager.Raise("complete"));
        }
    }
}

public static class AdBuddizManager
{
    public static event Action didHideAd;

    internal static void Raise() { if (didHideAd != null) didHideAd(); }
}

public static class AdBuddizRewardedVideoManager
{
    public static event Action didComplete;
    public static event Action didFetch;
    public static event Action<string> didFail;
    public static event Action didNotComplete;

    internal static void Raise(string what)
    {
        if (what == "complete" && didComplete != null) didComplete();
        else if (what == "fetch" && didFetch != null) didFetch();
    }
}
