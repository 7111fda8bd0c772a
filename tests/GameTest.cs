using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty world, its own PlayerPrefs and data folder, and the two scenes
/// registered as the example host registers them.
/// </summary>
public abstract class GameTest : IDisposable
{
    static readonly RuntimePlatform platform = Application.platform;
    protected readonly string folder = Path.Combine(Path.GetTempPath(), "hunt-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Engine.Reset();
        Directory.CreateDirectory(folder);
        PlayerPrefs.path = Path.Combine(folder, "prefs.json");
        Application.dataPath = folder;
        Application.platform = platform;
        AdsManager.Instance = null;
        AppUsers.Instance = null;
        GotoMapScene.isMapScene = false;
        ManagerLocation.currentIndexLocation = 0;
        AppLovin.interstitialReady = AppLovin.rewardedReady = false;
        UnityEngine.Advertisements.Advertisement.ready = false;
        GoogleMobileAds.Api.InterstitialAd.ready = false;
        StartAppWrapperiOS.ready = AdBuddizBinding.ready = AdBuddizBinding.RewardedVideo.ready = false;
        Scenes.registryUrl = null;
        Scenes.Register();
    }

    public void Dispose()
    {
        Engine.Reset();
        Directory.Delete(folder, true);
    }

    protected static T Find<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    /// <summary>The hunt scene with its shop closed, as after a player enters level 0.</summary>
    protected static void StartHunt()
    {
        Engine.LoadScene(1);
        Engine.RunFrame(0.02f);
        Find<Magazine>("Magazine").OnClickBtnClose();
        Engine.RunFrame(0.02f);
    }
}
