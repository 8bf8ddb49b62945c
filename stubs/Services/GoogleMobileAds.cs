// Stand-in for Google Mobile Ads (GoogleMobileAds.Api): the ad service. LoadAd makes an ad loaded; Show prints
// that the ad shows, then raises the rewarded event (rewarded video) and the closed event.
using System;

namespace GoogleMobileAds.Api
{
    public sealed class AdRequest
    {
        public sealed class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public sealed class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition { Top, Bottom }

    public sealed class Reward : EventArgs { }

    public sealed class BannerView
    {
        readonly string unit;
        public BannerView(string adUnitId, AdSize size, AdPosition position) { unit = adUnitId; }
        public void LoadAd(AdRequest request) { Console.WriteLine("Ad: banner " + unit + " shows"); }
        public void Hide() { Console.WriteLine("Ad: banner hidden"); }
    }

    public sealed class InterstitialAd
    {
        readonly string unit;
        bool loaded;
        public event EventHandler<EventArgs> OnAdClosed;
        public InterstitialAd(string adUnitId) { unit = adUnitId; }
        /// <summary>
        /// Loading finishes at once and never fails here, while the real SDK loads over the network
        /// and reports later.
        /// </summary>
        public void LoadAd(AdRequest request) { loaded = true; }
        public bool IsLoaded() { return loaded; }
        public void Destroy() { loaded = false; OnAdClosed = null; }
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Console.WriteLine("Ad: interstitial " + unit + " shows");
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public sealed class RewardBasedVideoAd
    {
        bool loaded;
        public static RewardBasedVideoAd Instance { get; internal set; } = new RewardBasedVideoAd();
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public void LoadAd(AdRequest request, string adUnitId) { loaded = true; }
        public bool IsLoaded() { return loaded; }
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Console.WriteLine("Ad: rewarded video shows");
            OnAdRewarded?.Invoke(this, new Reward());
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
