namespace Elreno.Adrotator
{
    /// <summary>
    /// One ad network as MyAdRotator drives it: banners, interstitials and videos, each of which
    /// the network reports back through MyAdRotator.current.OnAdEvent.
    /// </summary>
    public interface INetwork
    {
        string GetName();
        void SetEnabled(bool enabled);
        void Init();

        void CreateBanner();
        void Refresh();
        void DestroyBanner();
        void HideBanner(bool hide);

        void RequestInterstitial();
        void ShowInterstitial();
        bool IsInterstitialReady();

        void RequestVideo();
        bool IsVideoReady();
        void ShowVideo();

        bool IsBannerEnabled();
        bool IsInterstitialEnabled();
        bool IsVideoEnabled();
        void Destroy();
    }
}
