/*
 * Drives ad display from a single persistent object. The first instance to wake becomes the
 * singleton and reloads the configuration every 300 s; later copies are destroyed. The first
 * completed load starts two repeating timers: one requests interstitials, the other shows a banner
 * from the top of the banner priority list. Each request goes to the first active network.
 * OnAdEvent turns each network's result strings into loaded or failed handlers, and a failure
 * moves the request to the next network in the list. Interstitials and videos share
 * lastInterstitialShown, so showing either one restarts the gap for both.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Elreno.Adrotator;
namespace Elreno.Adrotator
{
    public class MyAdRotator : MonoBehaviour
    {
        public static MyAdRotator current = null;
        /// <summary>
        /// Every known network in a fixed order, independent of the config's priority lists. Used
        /// to hide banners, shut down and check readiness.
        /// </summary>
        private string[] networkList = new string[] { "admob", "amazon", "chartboost", "facebook", "unity" };
        private bool IsInit = false;
        /// <summary>
        /// Zero means no load has run yet.
        /// </summary>
        private float lastConfigLoadedTime = 0f;
        private int reloadConfigSeconds = 300;
        /// <summary>
        /// Seconds after start before the first interstitial may show; combined with
        /// interstitialsInterval in Awake.
        /// </summary>
        public int delayToFirstInterstitial = 0;
        public int interstitialsInterval = 120;
        public int cacheInterstitialsInterval = 30;
        /// <summary>
        /// Time.time of the last interstitial or video shown. Zero lets the next one through at
        /// once.
        /// </summary>
        private float lastInterstitialShown = 0f;
        public int RefreshInterval = 40;
        private float lastBannerTime = 0f;
        public bool AllowExitAds = true;
        public bool AggresiveMode = false;
        public bool IsReady = false;
        public bool DebugMode = true;
        public bool adsRemoved;
        public bool IsUpdateAvailable = false;

        public enum VerticalAligns { Top, Bottom };
        public VerticalAligns BannerAlign = VerticalAligns.Bottom;

        public string CurrentNetwork = string.Empty;
        public int RewardVideoCoinAmount = 2;

        private void Awake()
        {
            if (current == null)
            {
                if (!IsInit)
                {
                    current = this;
                    gameObject.name = "ElrenoAdRotator";
                    DontDestroyOnLoad(this);
                    // The timer calls LoadConfiguration by name, first after 0.1 s and then every
                    // 300 s. AdRotatorConfig.current must be set by the first call.
                    InvokeRepeating("LoadConfiguration", 0.1f, reloadConfigSeconds);
                    // Backdates the last show so the first interstitial is allowed
                    // delayToFirstInterstitial seconds after start. For example, delay 30 and
                    // interval 120 give -90, and at Time.time 31 the gap 121 passes. Delay 0 gives
                    // -120, so any time after start passes.
                    lastInterstitialShown = delayToFirstInterstitial - interstitialsInterval;
                    IsInit = true;
                }
            }
            else
            {
                // Later copies remove their whole GameObject, so only one rotator runs timers.
                Destroy(this.gameObject);
            }
        }
        private void OnApplicationQuit()
        {
            ShutDown();
        }
        private bool isDestroyed = false;
        /// <summary>
        /// isDestroyed makes this run once, however often it is called. AdRotatorConfig.current
        /// must still exist, since every network is reached through it.
        /// </summary>
        public void ShutDown()
        {
            if (isDestroyed)
            {
                return;
            }
            isDestroyed = true;

            for (int i = 0; i < networkList.Length; i++)
            {
                INetwork network = AdRotatorConfig.current.GetNetworkByName(networkList[i]);
                if (network != null)
                {
                    network.Destroy();
                }
            }
        }
        /// <summary>
        /// The banner timer calls this. It always starts from the head of the list, so after a
        /// fallback the next refresh tries the higher-priority networks again.
        /// </summary>
        private void ShowFirstBanner()
        {
            if (AllowBannerReload())
            {
                lastBannerTime = Time.time;
                ShowBanner(AdRotatorConfig.current.getNextBannerNetwork(string.Empty));
            }
        }

        public bool AllowBannerReload()
        {
            // Zero means no banner has been started yet. A second's slack lets the timer's tick
            // through when it comes a frame short of the interval. Example: RefreshInterval 40 and
            // last banner at 100 allows a reload once Time.time passes 139.
            if (lastBannerTime == 0f || Time.time > lastBannerTime + RefreshInterval - 1f)
            {

                return true;
            }
            return false;
        }
        public void LoadConfiguration()
        {
            // A zero timestamp means no load yet. Otherwise calls within 299 s of the last load
            // are ignored; the second's slack lets the timer's tick through when it comes a frame
            // short of the period.
            if (lastConfigLoadedTime == 0f || Time.time > lastConfigLoadedTime + reloadConfigSeconds - 1f)
            {
                lastConfigLoadedTime = Time.time;
                AdRotatorConfig.current.LoadConfiguration();
            }
        }
        /// <summary>
        /// Only the first call starts the timers, both firing at once. Later reloads don't restart
        /// them, so the banner timer keeps the period RefreshInterval had at that time, while
        /// AllowBannerReload reads the current value.
        /// </summary>
        public void OnConfigurationLoaded()
        {
            if (!IsReady)
            {
                // reload interstitials
                InvokeRepeating("RequestInterstitials", 0f, cacheInterstitialsInterval);

                // reload banners
                InvokeRepeating("ShowFirstBanner", 0f, RefreshInterval);
            }
            IsReady = true;

        }
        /// <summary>
        /// An empty exception matches no network, so every banner is hidden. The flag then blocks
        /// later banner and interstitial calls.
        /// </summary>
        public void RemoveAds()
        {
            adsRemoved = true;
            HideBanners(string.Empty);
        }
        private void HideBanners(string exception)
        {
            for (int i = 0; i < networkList.Length; i++)
            {
                if (exception != networkList[i])
                {
                    INetwork network = AdRotatorConfig.current.GetNetworkByName(networkList[i]);
                    if (network != null)
                    {
                        network.HideBanner(true);
                    }
                }
            }
        }
        /// <summary>
        /// Hides every other network's banner first, so at most one is requested at a time. An
        /// empty name hides all banners and creates none. CurrentNetwork stays empty until
        /// OnBannerLoaded reports a success.
        /// </summary>
        public void ShowBanner(string networkName)
        {
            if (adsRemoved)
            {
                return;
            }
            HideBanners(networkName);
            CurrentNetwork = string.Empty;
            INetwork network = AdRotatorConfig.current.GetNetworkByName(networkName);
            if (network != null)
            {
                network.CreateBanner();
            }
        }
        /// <summary>
        /// Asks only the first active network. If it fails, OnInterstitialsFailed passes the
        /// request down the list.
        /// </summary>
        public void RequestInterstitials()
        {
            if (adsRemoved)
            {
                return;
            }
            string networkName = AdRotatorConfig.current.getNextInterstitialNetwork(string.Empty);
            if (networkName != string.Empty)
            {
                RequestInterstitialByNetwork(networkName);
            }
        }
        public void RequestVideo()
        {

            string networkName = AdRotatorConfig.current.getNextVideoNetwork(string.Empty);
            if (networkName != string.Empty)
            {
                RequestVideoByNetwork(networkName);
            }
        }
        /// <summary>
        /// A network that is present but has interstitials disabled is treated as a failure, so the
        /// chain moves on. A null network ends the chain.
        /// </summary>
        private void RequestInterstitialByNetwork(string networkName)
        {
            INetwork network = AdRotatorConfig.current.GetNetworkByName(networkName);

            if (network != null)
            {
                if (network.IsInterstitialEnabled())
                {
                    network.RequestInterstitial();
                }
                else
                {
                    OnInterstitialsFailed(networkName);
                }
            }
        }
        /// <summary>
        /// Shows only once more than interstitialsInterval seconds have passed, unless noDelay or
        /// AggresiveMode skips the wait. Example: interval 40, last shown at 100: a call at 130 is
        /// skipped and one at 141 shows. After a show, new interstitials are requested 5 s later.
        /// </summary>
        public void ShowInterstitials(bool noDelay, bool allowVideo)
        {
            // if Aggresive mode - show all ads as soon as possible
            if (AggresiveMode)
            {
                noDelay = true;
            }
            if (adsRemoved)
            {
                return;
            }
            if (Time.time - lastInterstitialShown > interstitialsInterval || lastInterstitialShown == 0f || noDelay)
            {
                string networkName = AdRotatorConfig.current.getNextInterstitialNetwork(string.Empty);
                if (ShowInterstitalByName(networkName, allowVideo))
                {
                    lastInterstitialShown = Time.time;
                    Invoke("RequestInterstitials", 5f);
                }
            }
        }

        /// <summary>
        /// Tries networks in priority order by recursion, counting a view only when one actually
        /// shows. Each step moves strictly forward in the list, so the depth is at most the list
        /// length. It ends with false when the walk returns an empty name.
        /// </summary>
        private bool ShowInterstitalByName(string networkName, bool allowVideo)
        {
            if (networkName == string.Empty)
            {
                return false;
            }
            INetwork network = AdRotatorConfig.current.GetNetworkByName(networkName);

            if (network != null)
            {
                if (network.IsInterstitialReady())
                {
                    if (network.IsInterstitialEnabled())
                    {
                        SessionManager.current.InterstitialAdViews += 1;
                        network.ShowInterstitial();
                        return true;
                    }
                }
            }
            return ShowInterstitalByName(AdRotatorConfig.current.getNextInterstitialNetwork(networkName), allowVideo);
        }
        private void RequestVideoByNetwork(string networkName)
        {
            INetwork network = AdRotatorConfig.current.GetNetworkByName(networkName);

            if (network != null)
            {
                if (network.IsVideoEnabled())
                {
                    network.RequestVideo();
                }
                else
                {
                    OnVideoFailed(networkName);
                }
            }
        }
        /// <summary>
        /// Uses the same gap and timestamp as interstitials, so a video also delays the next
        /// interstitial. A new video is requested 5 s after one shows.
        /// </summary>
        public void ShowVideo(bool noDelay)
        {
            if (Time.time - lastInterstitialShown > interstitialsInterval || lastInterstitialShown == 0f || noDelay)
            {
                string networkName = AdRotatorConfig.current.getNextVideoNetwork(string.Empty);
                if (ShowVideoByName(networkName))
                {
                    lastInterstitialShown = Time.time;
                    Invoke("RequestVideo", 5f);
                }
            }
        }
        /// <summary>
        /// Scans in networkList order, not priority order. Returns true if any network active for
        /// video has one ready.
        /// </summary>
        public bool IsVideoLoaded()
        {
            for (int i = 0; i < networkList.Length; i++)
            {
                INetwork network = AdRotatorConfig.current.GetNetworkByName(networkList[i]);
                if (network != null)
                {
                    if (AdRotatorConfig.current.IsVideoNetworkActive(networkList[i]))
                    {
                        if (network.IsVideoReady())
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        private bool ShowVideoByName(string networkName)
        {
            if (networkName == string.Empty)
            {
                return false;
            }
            INetwork network = AdRotatorConfig.current.GetNetworkByName(networkName);

            if (network != null)
            {
                if (network.IsVideoReady())
                {
                    network.ShowVideo();
                    return true;
                }
            }
            return ShowVideoByName(AdRotatorConfig.current.getNextVideoNetwork(networkName));
        }
        /// <summary>
        /// Same scan for interstitials. Readiness counts only for networks in the interstitial list
        /// that are enabled.
        /// </summary>
        public bool IsInterstitialsLoaded()
        {
            if (adsRemoved)
            {
                //ads removed - will never show
                return false;
            }
            for (int i = 0; i < networkList.Length; i++)
            {
                INetwork network = AdRotatorConfig.current.GetNetworkByName(networkList[i]);
                if (network != null)
                {
                    if (AdRotatorConfig.current.IsInterstitialNetworkActive(networkList[i]))
                    {
                        if (network.IsInterstitialReady())
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Checks one network's readiness directly, without checking the config lists.
        /// </summary>
        private bool IsInterstitialsNetworkLoaded(string networkName)
        {
            INetwork network = AdRotatorConfig.current.GetNetworkByName(networkName);

            if (network != null)
            {
                if (network.IsInterstitialReady())
                {
                    return true;
                }
            }
            return false;
        }

        private bool IsVideoNetworkLoaded(string networkName, bool reward)
        {
            INetwork network = AdRotatorConfig.current.GetNetworkByName(networkName);

            if (network != null)
            {
                return network.IsVideoReady();
            }
            return false;
        }


        /// <summary>
        /// BannerAdViews counts successful banner loads; the count goes out with the next
        /// configuration request.
        /// </summary>
        private void OnBannerLoaded(string network)
        {
            CurrentNetwork = network;
            SessionManager.current.BannerAdViews += 1;
        }
        /// <summary>
        /// After a one-second wait the next banner network is tried. At the end of the list,
        /// ShowBanner gets an empty name and hides all banners until the timer starts again from
        /// the top.
        /// </summary>
        private void OnBannerFailed(string network)
        {
            CurrentNetwork = string.Empty;
            StartCoroutine(ShowNextBanner(network));
        }
        private IEnumerator ShowNextBanner(string network)
        {
            yield return new WaitForSeconds(1f);
            ShowBanner(AdRotatorConfig.current.getNextBannerNetwork(network));
            yield return null;
        }
        /// <summary>
        /// Only the Amazon and Facebook objects get a loaded flag here; events for other networks
        /// change nothing in this method.
        /// </summary>
        private void OnInterstitialsLoaded(string network)
        {
            if (network == "amazon")
            {
                AmazonAds.current.InterstitialLoaded = true;
            }
            if (network == "facebook")
            {
                FacebookAds.current.InterstitialLoaded = true;
            }

        }
        /// <summary>
        /// Clears the loaded flag, then asks the next network in priority order. The chain ends at
        /// the end of the list.
        /// </summary>
        private void OnInterstitialsFailed(string network)
        {
            if (network == "amazon")
            {
                AmazonAds.current.InterstitialLoaded = false;
            }
            if (network == "facebook")
            {
                FacebookAds.current.InterstitialLoaded = false;
            }
            string nextNetwork = AdRotatorConfig.current.getNextInterstitialNetwork(network);
            if (nextNetwork != string.Empty)
            {
                RequestInterstitialByNetwork(nextNetwork);
            }
        }
        /// <summary>
        /// Same forward fallback as interstitials: each video failure asks the next network in the
        /// video list.
        /// </summary>
        private void OnVideoFailed(string network)
        {
            string nextNetwork = AdRotatorConfig.current.getNextVideoNetwork(network);

            if (nextNetwork != string.Empty)
            {
                RequestVideoByNetwork(nextNetwork);
            }
        }
        public void OnVideoReward(int reward)
        {
        }
        /// <summary>
        /// Matches whole strings exactly, and any other message is ignored. Banner results come
        /// from admob, amazon and facebook only. Video messages cover failures from chartboost and
        /// unity only.
        /// </summary>
        public void OnAdEvent(string strMessage)
        {
            if (DebugMode)
            {
                Debug.Log("AdRotator Event:" + strMessage);
            }
            if (strMessage == "admob-yes")
            {
                OnBannerLoaded("admob");
            }
            if (strMessage == "admob-no")
            {
                OnBannerFailed("admob");
            }
            if (strMessage == "admob-interstitial-yes")
            {
                OnInterstitialsLoaded("admob");
            }
            if (strMessage == "admob-interstitial-no")
            {
                OnInterstitialsFailed("admob");
            }
            if (strMessage == "amazon-yes")
            {
                OnBannerLoaded("amazon");
            }
            if (strMessage == "amazon-no")
            {
                OnBannerFailed("amazon");
            }
            if (strMessage == "amazon-interstitial-yes")
            {
                OnInterstitialsLoaded("amazon");
            }
            if (strMessage == "amazon-interstitial-no")
            {
                OnInterstitialsFailed("amazon");
            }

            if (strMessage == "facebook-no")
            {
                OnBannerFailed("facebook");
            }
            if (strMessage == "facebook-yes")
            {
                OnBannerLoaded("facebook");
            }
            if (strMessage == "facebook-interstitial-yes")
            {
                OnInterstitialsLoaded("facebook");
            }
            if (strMessage == "facebook-interstitial-no")
            {
                OnInterstitialsFailed("facebook");
            }

            if (strMessage == "chartboost-interstitial-no")
            {
                OnInterstitialsFailed("chartboost");
            }
            if (strMessage == "chartboost-interstitial-yes")
            {
                OnInterstitialsLoaded("chartboost");
            }
            if (strMessage == "chartboost-video-no")
            {
                OnVideoFailed("chartboost");
            }
            if (strMessage == "unity-interstitial-no")
            {
                OnInterstitialsFailed("unity");
            }
            if (strMessage == "unity-video-no")
            {
                OnVideoFailed("unity");
            }
        }

    }
}
