// Stand-in for the Amazon ads network: banners and interstitials, never filled (see NoFillNetwork).
namespace Elreno.Adrotator
{
    public class AmazonAds : NoFillNetwork
    {
        public static AmazonAds current = null;
        public bool InterstitialLoaded;

        public AmazonAds() : base("amazon", true, false) { }

        void Awake()
        {
            if (current == null) current = this;
        }
    }
}
