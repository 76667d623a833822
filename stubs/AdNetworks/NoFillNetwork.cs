// Stand-in for the ad network SDKs that have no code here (Amazon, Chartboost, Facebook, Unity
// Ads): a network that answers every request at once with "no fill" through
// MyAdRotator.current.OnAdEvent; nothing is ever ready.
using UnityEngine;

namespace Elreno.Adrotator
{
    public abstract class NoFillNetwork : MonoBehaviour, INetwork
    {
        public bool isEnabled = true;
        readonly string networkName;
        readonly bool offersBanners;
        readonly bool offersVideo;

        protected NoFillNetwork(string networkName, bool offersBanners, bool offersVideo)
        {
            this.networkName = networkName;
            this.offersBanners = offersBanners;
            this.offersVideo = offersVideo;
        }

        public string GetName() { return networkName; }
        public void SetEnabled(bool enabled) { this.isEnabled = enabled; }
        public void Init() { }

        public void CreateBanner()
        {
            if (offersBanners) MyAdRotator.current.OnAdEvent(networkName + "-no");
        }
        public void Refresh() { }
        public void DestroyBanner() { }
        public void HideBanner(bool hide) { }

        public void RequestInterstitial() { MyAdRotator.current.OnAdEvent(networkName + "-interstitial-no"); }
        public void ShowInterstitial() { }
        public bool IsInterstitialReady() { return false; }

        public void RequestVideo()
        {
            if (offersVideo) MyAdRotator.current.OnAdEvent(networkName + "-video-no");
        }
        public bool IsVideoReady() { return false; }
        public void ShowVideo() { }

        public bool IsBannerEnabled() { return isEnabled && offersBanners; }
        public bool IsInterstitialEnabled() { return isEnabled; }
        public bool IsVideoEnabled() { return isEnabled && offersVideo; }

        public void Destroy() { Debug.Log("AdRotator: " + networkName + " shut down"); }
    }
}
