/*
 * Exercises the menu scene's ad manager with each ad network's readiness flag set by hand. It
 * covers which network an interstitial goes to, how the networks take turns and the cooldown
 * between interstitials. It also covers how a rewarded-video callback is paid, quitting after an
 * ad, and a shop purchase paid by a rewarded video. Each test starts with Menu, which loads scene
 * 0 and runs one frame so the manager exists; the base class has cleared every flag and the
 * singleton beforehand. A flag going false after a call is how the tests tell which network showed
 * the ad.
 */
using System;
using System.Reflection;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class AdsTests : GameTest
{
    /// <summary>
    /// GameTest sets AdsManager.Instance to null before each test, so a non-null result here comes
    /// from the scene just loaded.
    /// </summary>
    static AdsManager Menu()
    {
        Engine.LoadScene(0);
        Engine.RunFrame(0.02f);
        return AdsManager.Instance;
    }

    [Fact]
    public void Ads()
    {
        var ads = Menu();
        // With both ready, the first interstitial goes to AppLovin, first in the turn, and Unity
        // Ads stays ready.
        AppLovin.interstitialReady = Advertisement.ready = true;
        ads.ShowInterstitial();
        Assert.False(AppLovin.interstitialReady);
        Assert.True(Advertisement.ready);
        // 2.1 s clears the cooldown, which RotationAndCooldown shows is longer than 1.9 s; the
        // second interstitial then goes to Unity Ads.
        Engine.Run(2.1f);
        ads.ShowInterstitial();
        Assert.False(Advertisement.ready);
        int paid = 0;
        Advertisement.ready = true;
        // The callback counts payments; 0.1 s after the call it must have run exactly once.
        ads.ShowRewardedVideo(() => paid++);
        Engine.Run(0.1f);
        Assert.Equal(1, paid);
    }

    [Fact]
    public void RotationAndCooldown()
    {
        var ads = Menu();
        // Each Show first lets wait seconds pass, 2.1 by default, so every call clears the
        // cooldown.
        void Show(float wait = 2.1f) { Engine.Run(wait); ads.ShowInterstitial(); }
        Show(0); // nothing ready, the cooldown starts anyway
        AppLovin.interstitialReady = true;
        // 1.9 s after the first call the cooldown still holds, so AppLovin stays ready; 0.2 s
        // more, 2.1 in all, and it is shown.
        Show(1.9f);
        Assert.True(AppLovin.interstitialReady);
        Show(0.2f);
        Assert.False(AppLovin.interstitialReady);
        AppLovin.interstitialReady = InterstitialAd.ready = AdBuddizBinding.ready = true;
        Show(); // AppLovin had its turn, Unity Ads not ready: AdMob
        Assert.False(InterstitialAd.ready);
        Assert.True(AppLovin.interstitialReady && AdBuddizBinding.ready);
        Show(); // StartApp not ready: AdBuddiz, the last, then the turn starts over
        Assert.False(AdBuddizBinding.ready);
        Assert.True(AppLovin.interstitialReady);
        // Now AppLovin, Unity Ads and StartApp are ready and the turn is back at its start, so
        // three calls show them in that order.
        Advertisement.ready = StartAppWrapperiOS.ready = true;
        Show();
        Assert.False(AppLovin.interstitialReady);
        Show();
        Assert.False(Advertisement.ready);
        Show();
        Assert.False(StartAppWrapperiOS.ready);
    }

    [Fact]
    public void RewardedPaysOnce()
    {
        var ads = Menu();
        int paid = 0;
        // Stands in for AdBuddiz finishing a rewarded video: it is made ready and shown, and a
        // frame runs so the completion is handled.
        void Complete()
        {
            AdBuddizBinding.RewardedVideo.ready = true;
            AdBuddizBinding.RewardedVideo.Show();
            Engine.RunFrame(0.02f);
        }
        ads.ShowRewardedVideo(() => paid++); // nothing ready: kept for a later completion
        Complete();
        Assert.Equal(1, paid);
        Complete(); // duplicate completion
        Assert.Equal(1, paid);
        foreach (var ev in new[] { "didNotComplete", "didFail" })
        {
            ads.ShowRewardedVideo(() => paid++);
            // The not-completed and failed events are private static delegates reached by
            // reflection; didFail takes one string, didNotComplete none. After either one, the
            // next completion must not pay the callback registered just before it.
            var d = (Delegate)typeof(AdBuddizRewardedVideoManager).GetField(ev, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            d.DynamicInvoke(ev == "didFail" ? new object[] { "x" } : null);
            Complete();
            Assert.Equal(1, paid);
        }
    }

    [Fact]
    public void ExitAdsQuit()
    {
        var ads = Menu();
        int quits = 0;
        Action q = () => quits++;
        // Application.quitting is static, so the handler is removed at the end to keep it out of
        // later tests.
        Application.quitting += q;
        // With exitAds set, an interstitial quits the game. The first quit is counted after a
        // frame; the second is counted as soon as the call returns.
        ads.exitAds = true;
        Advertisement.ready = InterstitialAd.ready = true;
        ads.ShowInterstitial();
        Engine.RunFrame(0.02f);
        Assert.Equal(1, quits);
        Engine.Run(2.1f);
        ads.ShowInterstitial();
        Assert.Equal(2, quits);
        Application.quitting -= q;
    }

    [Fact]
    public void InAppItem()
    {
        Menu();
        // The platform is set to Android before the hunt scene loads. Menu ran first, so the ad
        // manager exists when the shop buys gold.
        Application.platform = RuntimePlatform.Android;
        Engine.LoadScene(1);
        Engine.RunFrame(0.02f);
        var m = Find<Magazine>("Magazine");
        int gold = AchievementsManager.CurrentGold;
        AdBuddizBinding.RewardedVideo.ready = true;
        // With the AdBuddiz rewarded video ready, buying gold must pay 100 gold within one frame,
        // show the new total and load the purchase sound.
        m.OnBtnClick_BuyItem(GameObject.Find("BuyGold"));
        Engine.RunFrame(0.02f);
        Assert.Equal(gold + 100, AchievementsManager.CurrentGold);
        Assert.Equal((gold + 100).ToString(), m.allGold.text);
        Assert.Same(m.soundBuy, m.audioSource.clip);
    }
}
