// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): no ad network behind it. An
// interstitial is loaded only when a test's own call sets InterstitialAd.ready; showing it closes
// at once and raises AdClosed, as the SDK does when the player closes the ad.
using System;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top, Bottom }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class BannerView
    {
        public BannerView(string adUnitId, AdSize size, AdPosition position) { }
        public void LoadAd(AdRequest request) { }
    }

    public class InterstitialAd
    {
        public static bool ready;
        public event EventHandler<EventArgs> AdClosed;

        public InterstitialAd(string adUnitId) { }
        public void LoadAd(AdRequest request) { }
        public bool IsLoaded() { return ready; }

        public void Show()
        {
            if (!ready) return;
            ready = false;
            if (AdClosed != null) AdClosed(this, EventArgs.Empty);
        }
    }
}
