// Stand-in for the Facebook ads network: banners and interstitials, never filled (see NoFillNetwork).
namespace Elreno.Adrotator
{
    public class FacebookAds : NoFillNetwork
    {
        public static FacebookAds current = null;
        public bool InterstitialLoaded;

        public FacebookAds() : base("facebook", true, false) { }

        void Awake()
        {
            if (current == null) current = this;
        }
    }
}
