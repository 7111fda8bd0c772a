/*
 * Keeps one persistent ad controller that starts several ad SDKs, loads an AdMob banner, and
 * serves interstitials and rewarded videos on request. ShowInterstitial works through the networks
 * in a fixed order, and per-network flags make each call try the next network whose turn has not
 * come yet. A timer that Update advances spaces these calls apart. ShowRewardedVideo stores the
 * caller's callback, which the SDK event handlers later run once on completion or drop on failure.
 * When exitAds is set, the handlers for a closing ad quit the application.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.Advertisements;

public class AdsManager : MonoBehaviour {

    // Адманагер для админобов
    public bool showAds = true;

    /// <summary>
    /// Set by the first instance to wake; later copies remove their own component in Awake.
    /// </summary>
    public static AdsManager Instance { get; set; }

    public string AdbuddizIdANDROID;
    public string AdbuddizIdIOS;
    public string AdMobBannerIdANDROID;
    public string AdMobInterstitialIdANDROID;
    public string AdMobBannerIdIOS;
    public string AdMobInterstitialIdIOS;
    public string UnityAdsIdANDROID;
    public string UnityAdsIdIOS;

    [HideInInspector]
    public bool exitAds = false;
    /// <summary>
    /// Seconds since the last interstitial passed the delay check; starting equal to maxDelay lets
    /// the first call through at once.
    /// </summary>
    float delay = 2.0f;
    /// <summary>
    /// Minimum gap in seconds between two interstitials that pass the delay check.
    /// </summary>
    float maxDelay = 2.0f;

    BannerView bannerView;
    InterstitialAd interstitial;
    /// <summary>
    /// These five flags mark which networks have had their turn in the current round of
    /// ShowInterstitial; all are cleared when a call reaches the end of the chain.
    /// </summary>
    bool admobInterShown = false;
    bool unityadsInterShown = false;
    bool adbuddizInterShown = false;
    bool applovinInterShown = false;
    bool startappShown = false;

    void Awake()
    {
        // Only the first instance persists across scene loads.
        if (Instance == null)
        {
            DontDestroyOnLoad(gameObject);
            Instance = this;
            
            if (Application.isEditor)
            {
                showAds = false;
                // A component disabled in Awake gets no Start or Update calls, so in the editor no
                // SDK is initialized and the delay never grows.
                this.enabled = false;
            }
        }
        else
        {
            // Destroys only this component, not its GameObject.
            Destroy(this);
        }
    }

    /// <summary>
    /// Starts each SDK and preloads its ads so that a later ShowInterstitial or ShowRewardedVideo
    /// call can find one ready.
    /// </summary>
    void Start()
    {
        AppLovin.InitializeSdk();
        // The argument names the GameObject that is to receive AppLovin's event messages.
        AppLovin.SetUnityAdListener("Main Camera");
        AppLovin.PreloadInterstitial();
        AppLovin.LoadRewardedInterstitial();


        StartApp.StartAppWrapper.init();

        RequestAdMobBanner();
        RequestAdmobInter();
        AdBuddizBinding.SetAndroidPublisherKey(AdbuddizIdANDROID);
        AdBuddizBinding.SetIOSPublisherKey(AdbuddizIdIOS);
        AdBuddizManager.didHideAd += DidHideAd;
        AdBuddizBinding.RewardedVideo.Fetch();
        AdBuddizBinding.CacheAds();
        // The second argument turns Unity Ads test mode off.
        Advertisement.Initialize(UnityAdsIdANDROID, false);
    }

    public void ShowInterstitial()
    {
        if (!showAds)
        {
            return;
        }
        // Example: with maxDelay 2, a call 1.5 s after the last allowed one returns here and shows
        // nothing.
        if (delay<maxDelay)
        {
            return;
        }
        delay = 0;

        // Each block marks its network's turn as used before it checks readiness, so a network
        // with no ad ready is skipped until the next round. Returning after a show leaves the
        // later networks' turns for following calls.
        if (!applovinInterShown)
        {
            applovinInterShown = true;
            
            if (AppLovin.HasPreloadedInterstitial())
            {
                AppLovin.ShowInterstitial();
                return;
            }
        }

        if (!unityadsInterShown)
        {
            unityadsInterShown = true;
            
            if (Advertisement.IsReady())
            {
                ShowOptions options = new ShowOptions();
                options.resultCallback = UnityAdsComplete;

                Advertisement.Show(null, options);
                return;
            }
        }

        if (!admobInterShown)
        {
            admobInterShown = true;
            if (interstitial.IsLoaded())
            {
                interstitial.Show();
                // An AdMob interstitial object can be shown only once, so a fresh one is created
                // and loaded right away; the not-loaded branch reloads too.
                RequestAdmobInter();
                return;
            } else
            {
                RequestAdmobInter();
            }
        }

        if (!startappShown)
        {
            startappShown = true;
            
            if (StartAppWrapperiOS.isAdReady())
            {
                StartApp.StartAppWrapper.showAd();
                return;
            }
            
        }

        if (!adbuddizInterShown)
        {
            adbuddizInterShown = true;
            
            if (AdBuddizBinding.IsReadyToShowAd())
            {
                AdBuddizBinding.ShowAd();
            }
        }

        // Reached when this call either showed nothing or ended at AdBuddiz, so the next call
        // starts a new round. Example: if only AdMob is ready, call one shows it; call two skips
        // AppLovin, Unity Ads and AdMob, tries StartApp and AdBuddiz, then resets.
        admobInterShown = false;
        unityadsInterShown = false;
        adbuddizInterShown = false;
        applovinInterShown = false;
        startappShown = false;

    }

    //rewarded

    public delegate void RewardedVideoDelegate();

    /// <summary>
    /// Only the first ready network, in the order AppLovin, Unity Ads, AdBuddiz, is shown. If none
    /// is ready, nothing plays and the callback stays stored.
    /// </summary>
    public void ShowRewardedVideo(RewardedVideoDelegate complete)
    {
        // Replaces any callback still stored from an earlier request.
        rewardedVideoComplete = complete;
        if (AppLovin.IsIncentInterstitialReady())
        {
            AppLovin.ShowRewardedInterstitial();
        } else
        if (Advertisement.IsReady())
        {
            ShowOptions options = new ShowOptions();
            options.resultCallback = UnityAdsRewardedComplete;

            Advertisement.Show("rewardedVideoZone", options);
        }
        else
           if (AdBuddizBinding.RewardedVideo.IsReadyToShow())
        {
            AdBuddizBinding.RewardedVideo.Show();
        }
    }

    /// <summary>
    /// Callback for the pending rewarded video; DidComplete runs it and clears it, while DidFail
    /// and DidNotComplete only clear it.
    /// </summary>
    RewardedVideoDelegate rewardedVideoComplete;

    void Update()
    {
        if (!showAds)
        {
            return;
        }
        // Grows with scaled frame time and is never capped, so after a long wait the next call
        // passes the check at once.
        delay += Time.deltaTime;
    }

    void RequestAdMobBanner()
    {
        bannerView = new BannerView(AdMobBannerIdANDROID, AdSize.Banner, AdPosition.Bottom);
        bannerView.LoadAd(createAdRequest());
    }

    void RequestAdmobInter()
    {
        interstitial = new InterstitialAd(AdMobInterstitialIdANDROID);

        // Each call builds a new interstitial object, so the close handler has to be attached
        // again every time.
        interstitial.AdClosed += HandleInterstitialClosed;

        interstitial.LoadAd(createAdRequest());
    }

    AdRequest createAdRequest()
    {
        return new AdRequest.Builder().Build();
    }
    /// <summary>
    /// These subscriptions pair with the removals in OnDisable, so a disabled manager stops
    /// receiving AdBuddiz events.
    /// </summary>
    void OnEnable()
    {
        AdBuddizManager.didHideAd += DidHideAd;
        AdBuddizRewardedVideoManager.didComplete += DidComplete;
        AdBuddizRewardedVideoManager.didFetch += DidFetch;
        AdBuddizRewardedVideoManager.didFail += DidFail;
        AdBuddizRewardedVideoManager.didNotComplete += DidNotComplete;
        
    }

    void OnDisable()
    {

        AdBuddizManager.didHideAd -= DidHideAd;
        AdBuddizRewardedVideoManager.didComplete -= DidComplete;
        AdBuddizRewardedVideoManager.didFetch -= DidFetch;
        AdBuddizRewardedVideoManager.didFail -= DidFail;
        AdBuddizRewardedVideoManager.didNotComplete -= DidNotComplete;
    }

    /// <summary>
    /// Matches AppLovin event strings by substring, and the first matching branch wins. Only the
    /// hidden-interstitial and hidden-rewarded events trigger a reload, and an approved reward runs
    /// the pending rewarded callback.
    /// </summary>
    void onAppLovinEventReceived(string ev)
    {
        if (ev.Contains("DISPLAYEDINTER"))
        {
        }
        else if (ev.Contains("HIDDENINTER"))
        {
            AppLovin.PreloadInterstitial();
        }
        else if (ev.Contains("LOADEDINTER") || ev.Equals("LOADINTERFAILED"))
        {
        }
        else if (ev.Contains("REWARDAPPROVEDINFO"))
        {
            DidComplete();
        }
        else if (ev.Contains("LOADEDREWARDED") || ev.Contains("LOADREWARDEDFAILED"))
        {
        }
        else if (ev.Contains("HIDDENREWARDED"))
        {
            AppLovin.LoadRewardedInterstitial();
        }
    }
    void onAdStartedEvent()
    {
        Debug.Log("onAdStartedEvent");
    }
    /// <summary>
    /// With exitAds set, the end of this ad quits the application.
    /// </summary>
    void onAdEndedEvent()
    {
        Debug.Log("onAdEndedEvent");
        if (exitAds)
        {
            Application.Quit();
        }
    }
    void onAdViewedEvent(double watched, double length)
    {
        Debug.Log("onAdViewedEvent. watched: " + watched + ", length: " + length);
    }
    void onCachedAdAvailableEvent()
    {
        Debug.Log("onCachedAdAvailableEvent");
    }
    /// <summary>
    /// AdMob close handler; like the other close handlers, it quits only when exitAds is set.
    /// </summary>
    public void HandleInterstitialClosed(object sender, System.EventArgs args)
    {
        if (exitAds)
        {
            Application.Quit();
        }

    }
    void DidHideAd()
    {
        if (exitAds)
        {
            Application.Quit();
        }
    }
    void DidFetch()
    {
    }

    void DidFail(string adBuddizRewardedVideo)
    {
        
        rewardedVideoComplete = null;
    }

    void DidNotComplete()
    {
        
        rewardedVideoComplete = null;
    }

    /// <summary>
    /// Copies the callback and clears the field before invoking it. A repeated completion event
    /// then finds nothing to run, and a new request made inside the callback keeps its own
    /// callback.
    /// </summary>
    void DidComplete()
    {
        if (rewardedVideoComplete != null)
        {
            var successAction = rewardedVideoComplete;
            rewardedVideoComplete = null;
            successAction();
        }
    }

    void UnityAdsRewardedComplete(ShowResult result)
    {
        // Only a Finished result grants the reward; Skipped or Failed leave the callback stored.
        if (result == ShowResult.Finished)
            DidComplete();
    }
    /// <summary>
    /// Runs for an interstitial Unity Ads show whatever the result was.
    /// </summary>
    void UnityAdsComplete(ShowResult result)
    {
        if (exitAds)
        {
            Application.Quit();
        }
    }
}
