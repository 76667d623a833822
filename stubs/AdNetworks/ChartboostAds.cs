// Stand-in for the Chartboost ads network: interstitials and video, no banners, never filled (see
// NoFillNetwork). It sits on AdRotatorConfig.ChartboostObj, inactive until the config turns it on.
namespace Elreno.Adrotator
{
    public class ChartboostAds : NoFillNetwork
    {
        public static ChartboostAds current = null;

        public ChartboostAds() : base("chartboost", false, true) { }

        void Awake()
        {
            if (current == null) current = this;
        }
    }
}
