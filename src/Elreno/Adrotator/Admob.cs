/*
 * Adapts Google Mobile Ads to the rotator's INetwork contract. Banner, interstitial and
 * rewarded-video requests are built from AdRotatorAdSettings unit ids, and each request carries
 * every entry of TestDevices. Each load, failure or reward callback is forwarded to
 * MyAdRotator.current as a short event string or a reward amount. The first instance to wake
 * becomes the shared current instance. isEnabled gates banner creation and the Is...Enabled
 * queries, and GetPosition reads the rotator's banner alignment, so MyAdRotator.current must exist
 * before CreateBanner or any callback runs.
 */
using UnityEngine;
using System;
using GoogleMobileAds;
using GoogleMobileAds.Api;
using GoogleMobileAds.Common;

namespace Elreno.Adrotator
{
    class Admob : MonoBehaviour, INetwork
    {
        /// <summary>
        /// Set by the first Awake; later instances leave it pointing at the first one.
        /// </summary>
        public static Admob current = null;

        public bool isEnabled = true;
        /// <summary>
        /// Each id here is added to every banner, interstitial and video request before it loads.
        /// </summary>
        public String[] TestDevices = new String[0];

        void Awake()
        {
            if (current == null) current = this;
        }


        #region INetwork interface
        public String GetName() { return "admob"; }
        public void SetEnabled(bool enabled) { this.isEnabled = enabled; }
        public void Init() {
        }
        #endregion

        #region INetwork admob banner
        private BannerView bannerView;

        public void CreateBanner()
        {
            // A disabled network reports the same "admob-no" event as a failed load, so the
            // rotator hears back on every call.
            if (!this.isEnabled) {
                MyAdRotator.current.OnAdEvent("admob-no");
                return;
            }
            // The view and its handlers are built once; later calls only reload it, so the
            // handlers are not attached twice.
            if (this.bannerView == null) {
                this.bannerView = new BannerView(
                    AdRotatorAdSettings.Admob_Android_Banner_Id,
                    AdSize.SmartBanner,
                    GetPosition()
                    );

                this.bannerView.OnAdLoaded += this.OnBannerLoaded;
                this.bannerView.OnAdFailedToLoad += this.OnBannerFailed;
            }
            // Refresh does nothing while the view is null, so it only loads once CreateBanner has
            // built a view.
            Refresh();
        }
        public void Refresh() {
            if (this.bannerView != null) {
                AdRequest request = new AdRequest.Builder().Build();
                for (int i = 0; i < this.TestDevices.Length; i++) request.TestDevices.Add(this.TestDevices[i]);
                this.bannerView.LoadAd(request);
            }
        }
        public void DestroyBanner() {
            if (this.bannerView != null) {
                this.bannerView.Destroy();
                // Clearing the field lets the next CreateBanner build a fresh view at the
                // alignment current at that time.
                this.bannerView = null;
            }
        }
        /// <summary>
        /// Hiding destroys the view, and passing false does nothing; showing the banner again has
        /// to go through CreateBanner.
        /// </summary>
        public void HideBanner(bool hide) { if (hide) DestroyBanner(); }
        #endregion

        #region INetwork admob interstitial
        private InterstitialAd interstitial = null;
        public void RequestInterstitial() {
            // A loaded interstitial is kept, and a new InterstitialAd with its own handlers is
            // built only when none is loaded; the one it replaces is destroyed.
            if (IsInterstitialReady()) return;

            if (this.interstitial != null) this.interstitial.Destroy();
            this.interstitial = new InterstitialAd (AdRotatorAdSettings.Admob_Android_Interstitial_Id);
            this.interstitial.OnAdLoaded += this.OnInterstitialLoaded;
            this.interstitial.OnAdFailedToLoad += this.OnInterstitialFailed;
            AdRequest request = new AdRequest.Builder().Build();
            for (int i = 0; i < this.TestDevices.Length; i++) request.TestDevices.Add(this.TestDevices[i]);
            this.interstitial.LoadAd(request);
        }
        public void ShowInterstitial() {
            if (IsInterstitialReady()) this.interstitial.Show();
        }
        public bool IsInterstitialReady() {
            if (this.interstitial == null) return false;
            return this.interstitial.IsLoaded();
        }
        #endregion

        #region INetwork admob video
        private RewardBasedVideoAd rewardVideo;
        private bool rewardVideoInit = false;

        public void RequestVideo() {
            if (IsVideoReady()) return;

            // RewardBasedVideoAd.Instance is a shared singleton, so its handlers are hooked only
            // on the first request; adding them again would raise each event more than once.
            if (!this.rewardVideoInit) {
                this.rewardVideoInit = true;
                this.rewardVideo = RewardBasedVideoAd.Instance;
                this.rewardVideo.OnAdLoaded += this.OnVideoLoaded;
                this.rewardVideo.OnAdFailedToLoad += this.OnVideoFailed;
                this.rewardVideo.OnAdRewarded += this.OnVideoReward;
            }

            AdRequest request = new AdRequest.Builder().Build();
            for (int i = 0; i < this.TestDevices.Length; i++) request.TestDevices.Add(this.TestDevices[i]);
            this.rewardVideo.LoadAd(request, AdRotatorAdSettings.Admob_Android_Video_Id);
        }
        public bool IsVideoReady() {
            // The field stays null until the first RequestVideo, so readiness is false before any
            // request.
            if (this.rewardVideo == null) return false;
            return this.rewardVideo.IsLoaded();
        }
        public void ShowVideo() {
            if (IsVideoReady()) {
                this.rewardVideo.Show();
            }
        }
		#endregion


		public bool IsBannerEnabled() {
            if (!this.isEnabled) return false;
            return true;
        }
        public bool IsInterstitialEnabled() {
            if (!this.isEnabled) return false;
            return true;
        }
        public bool IsVideoEnabled() {
            if (!this.isEnabled) return false;
            // Both paths return false, so this reports video as not enabled whatever isEnabled
            // holds.
            return false;
        }

        private AdPosition GetPosition() {
            // Any alignment other than Top gives Bottom.
            if (MyAdRotator.current.BannerAlign==MyAdRotator.VerticalAligns.Top) return AdPosition.Top;
            return AdPosition.Bottom;
        }

        public void Destroy() {
        }


        /// <summary>
        /// Event strings are "admob-", then an optional kind, then "yes" or "no"; the banner events
        /// carry no kind.
        /// </summary>
        public void OnBannerLoaded(object sender, EventArgs args) {
            MyAdRotator.current.OnAdEvent("admob-yes");
        }
        public void OnBannerFailed(object sender, AdFailedToLoadEventArgs args) {
            MyAdRotator.current.OnAdEvent("admob-no");
        }
        public void OnInterstitialLoaded(object sender, EventArgs args)
        {
            MyAdRotator.current.OnAdEvent("admob-interstitial-yes");
        }
        public void OnInterstitialFailed(object sender, AdFailedToLoadEventArgs args)
        {
            MyAdRotator.current.OnAdEvent("admob-interstitial-no");
        }
        public void OnVideoLoaded(object sender, EventArgs args)
        {
            MyAdRotator.current.OnAdEvent("admob-video-yes");
        }
        public void OnVideoFailed(object sender, AdFailedToLoadEventArgs args)
        {
            MyAdRotator.current.OnAdEvent("admob-video-no");
        }

        public void OnVideoReward(object sender, Reward args)
        {
            // Every earned reward reports RewardPerVideo, whatever amount the reward carries.
            MyAdRotator.current.OnVideoReward( AdRotatorAdSettings.RewardPerVideo );
        }
    }
}
