// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds, .Api, .Common), which can't be had
// here: every LoadAd loads a blank ad at once; banners and interstitials print when shown or
// destroyed.
using System;
using System.Collections.Generic;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Common
{
    public sealed class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }
}

namespace GoogleMobileAds
{
    // What every blank ad does: loads at once and tells its listeners.
    public abstract class BlankAd
    {
        protected bool loaded;
        public event EventHandler<EventArgs> OnAdLoaded;
#pragma warning disable CS0067 // a blank ad never fails to load
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
#pragma warning restore CS0067

        /// <summary>
        /// Loads and raises OnAdLoaded at once, inside LoadAd; the real SDK loads over the network
        /// and raises it later.
        /// </summary>
        protected void Load()
        {
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded() => loaded;
    }
}

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top, Bottom }

    public sealed class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public sealed class AdRequest
    {
        public readonly List<string> TestDevices = new List<string>();

        public sealed class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public sealed class Reward : EventArgs { }

    public sealed class BannerView : BlankAd
    {
        readonly AdPosition position;
        public BannerView(string adUnitId, AdSize size, AdPosition position) { this.position = position; }

        public void LoadAd(AdRequest request)
        {
            UnityEngine.Debug.Log("Ad: blank banner shown at the " + position.ToString().ToLower());
            Load();
        }

        public void Destroy() => UnityEngine.Debug.Log("Ad: banner destroyed");
    }

    public sealed class InterstitialAd : BlankAd
    {
        public InterstitialAd(string adUnitId) { }
        public void LoadAd(AdRequest request) => Load();

        public void Show()
        {
            UnityEngine.Debug.Log("Ad: blank interstitial shown");
            loaded = false;
        }

        public void Destroy() => UnityEngine.Debug.Log("Ad: interstitial destroyed");
    }

    public sealed class RewardBasedVideoAd : BlankAd
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
        public event EventHandler<Reward> OnAdRewarded;
        public void LoadAd(AdRequest request, string adUnitId) => Load();

        /// <summary>
        /// Rewards at once, with no video shown and an empty Reward; the real SDK rewards only
        /// after the video plays.
        /// </summary>
        public void Show()
        {
            loaded = false;
            OnAdRewarded?.Invoke(this, new Reward());
        }
    }
}
