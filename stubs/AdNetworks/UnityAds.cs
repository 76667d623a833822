// Stand-in for the Unity Ads network: interstitials and video, no banners, never filled (see
// NoFillNetwork).
namespace Elreno.Adrotator
{
    public class UnityAds : NoFillNetwork
    {
        public static UnityAds current = null;

        public UnityAds() : base("unity", false, true) { }

        void Awake()
        {
            if (current == null) current = this;
        }
    }
}
