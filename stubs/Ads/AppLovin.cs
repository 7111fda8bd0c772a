// Stand-in for the AppLovin SDK: no ad network behind it. Ads are ready only when a test's own call
// sets interstitialReady or rewardedReady; showing one sends the SDK's event strings to the listener
// object's onAppLovinEventReceived (a rewarded video's on the next frame, once it is watched).
using UnityEngine;

public static class AppLovin
{
    public static bool interstitialReady;
    public static bool rewardedReady;
    static string listener;

    public static void InitializeSdk() { }
    public static void SetUnityAdListener(string gameObjectName) { listener = gameObjectName; }
    public static void PreloadInterstitial() { }
    public static void LoadRewardedInterstitial() { }
    public static bool HasPreloadedInterstitial() { return interstitialReady; }
    public static bool IsIncentInterstitialReady() { return rewardedReady; }

    public static void ShowInterstitial()
    {
        if (!interstitialReady) return;
        interstitialReady = false;
        Send("DISPLAYEDINTER");
        Send("HIDDENINTER");
    }

    public static void ShowRewardedInterstitial()
    {
        if (!rewardedReady) return;
        rewardedReady = false;
        Engine.later.Add(() => { Send("REWARDAPPROVEDINFO"); Send("HIDDENREWARDED"); });
    }

    static void Send(string ev)
    {
        GameObject go = listener == null ? null : GameObject.Find(listener);
        if (go) go.SendMessage("onAppLovinEventReceived", ev);
    }
}
