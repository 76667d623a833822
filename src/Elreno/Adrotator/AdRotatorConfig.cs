/*
 * Loads an ad configuration string and turns its space-separated tokens into rotator settings,
 * per-network enable flags and three ordered network lists, one each for banners, interstitials
 * and videos. The string is the built-in default, the server's reply to a form of player and
 * device stats, or the last saved reply when the request fails. Tokens are found by substring
 * search, so their order in the string doesn't matter. MyAdRotator walks the lists through the
 * getNext* methods, each returning the first active network after a given one. A network is active
 * only if it is in the list and its own object reports that ad type enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Elreno.Adrotator
{
   internal class AdRotatorConfig : MonoBehaviour
    {
        /// <summary>
        /// Set by the first instance to wake; later instances leave it unchanged. MyAdRotator
        /// reaches the config only through this field, so it must be set before the first load.
        /// </summary>
        public static AdRotatorConfig current = null;

        public bool ErrorReporting;
        public GameObject ChartboostObj;

        public string ConfigURL = string.Empty;
        private string configuration = string.Empty;

        private string hashSecret = "YOUR_HASH_SECRET";

        /// <summary>
        /// Used when ConfigURL is empty, and as the fallback when a request fails and nothing was
        /// saved yet. Traced through the parser: banners try facebook, admob, amazon; interstitials
        /// facebook, admob, chartboost, amazon; video chartboost, unity. Networks not enabled for
        /// banners or interstitials are dropped from those lists. "interval1" gives a 40 s gap.
        /// </summary>
        private string defaultConfig = "bcfg-fa-ad-am fcfg-fa-ad-ch-am vcfg-ch-un interval1";

        /// <summary>
        /// Network names in priority order, not the two-letter codes. An empty list makes every
        /// getNext* call for that type return an empty string.
        /// </summary>
        public string[] bannerNetworks = new string[0];
        public string[] interstitialNetworks = new string[0];
        public string[] videoNetworks = new string[0];

        private static Dictionary<string, int> fs;
        private void Awake()
        {
            // create singleton object
            if (current == null)
            {
                current = this;
            }
        }
        /// <summary>
        /// Stops any load still in flight, so two loads can't overwrite the lists or call
        /// OnConfigurationLoaded out of order.
        /// </summary>
        public void LoadConfiguration()
        {
            StopAllCoroutines();
            StartCoroutine(LoadConfig());
        }
        private IEnumerator LoadConfig()
        {
            // With no URL there is no request and nothing is saved; the default string is parsed
            // every time.
            if (ConfigURL == string.Empty)
            {
                configuration = defaultConfig;
            }
            else
            {
                // Building the form reads SessionManager.current, GameManager.current and
                // CubeSelection.current, so those objects must exist before a load with a URL
                // starts.
                WWWForm form = new WWWForm();
                form.AddField("platform", GameSettings.GetPlatformTitle());
                form.AddField("version", GameSettings.Version);
                form.AddField("rnd", GameSettings.GetDeviceId());
                form.AddField("coins", SessionManager.current.Coins);
                form.AddField("lifetimecoins", SessionManager.current.LifeTimeCoins);
                form.AddField("sessions", SessionManager.current.Sessions.ToString());
                form.AddField("sessiontime", SessionManager.current.SessionLength.ToString());
                form.AddField("totalsessiontime", SessionManager.current.TotalSessionLength.ToString());
                form.AddField("banneradviews", SessionManager.current.BannerAdViews);
                form.AddField("interstitialadviews", SessionManager.current.InterstitialAdViews);
                form.AddField("coins", SessionManager.current.Coins);
                form.AddField("width", Screen.width);
                form.AddField("height", Screen.height);
                form.AddField("memory", SystemInfo.systemMemorySize);
                form.AddField("gpu", SystemInfo.graphicsMemorySize);
                form.AddField("advertid", GameSettings.GetAdvertisingId());
                form.AddField("os", GameSettings.GetOperatingSystem());


                form.AddField("average_score", SessionManager.current.AverageScore.ToString());
                form.AddField("gameplays", SessionManager.current.GamePlays.ToString());
                form.AddField("best_score", GameManager.current.GetBestScore().ToString());
                form.AddField("unlocked_cubes", CubeSelection.current.GetUnlockedCubesCount());
                form.AddField("coins_purchased", SessionManager.current.TotalCoinsPurchased.ToString());
                form.AddField("money_spent", SessionManager.current.TotalPurchases.ToString());

                WWW www = new WWW(ConfigURL, form);
                yield return www;
                // A successful reply is saved under "adrotator", so a later failed request reuses
                // the last good reply instead of the default.
                if (string.IsNullOrEmpty(www.error))
                {
                    configuration = www.text;
                    PlayerPrefs.SetString("adrotator", configuration);
                    PlayerPrefs.Save();
                }
                else
                {
                    configuration = PlayerPrefs.GetString("adrotator", defaultConfig);
                }
            }

            // Basic details
            if (configuration.Contains("refresh1"))
            {
                MyAdRotator.current.RefreshInterval = 30;
            }
            else if (configuration.Contains("refresh2"))
            {
                MyAdRotator.current.RefreshInterval = 40;
            }
            else if (configuration.Contains("refresh3"))
            {
                MyAdRotator.current.RefreshInterval = 50;
            }
            else if (configuration.Contains("refresh4"))
            {
                MyAdRotator.current.RefreshInterval = 60;
            }
            // Token N maps to 20 + 20·N seconds. For example, interval3 gives 80. Lower numbers
            // are checked first, and with no token the interval keeps its previous value.
            if (configuration.Contains("interval1"))
            {
                MyAdRotator.current.interstitialsInterval = 40;
            }
            else if (configuration.Contains("interval2"))
            {
                MyAdRotator.current.interstitialsInterval = 60;
            }
            else if (configuration.Contains("interval3"))
            {
                MyAdRotator.current.interstitialsInterval = 80;
            }
            else if (configuration.Contains("interval4"))
            {
                MyAdRotator.current.interstitialsInterval = 100;
            }
            else if (configuration.Contains("interval5"))
            {
                MyAdRotator.current.interstitialsInterval = 120;
            }
            else if (configuration.Contains("interval6"))
            {
                MyAdRotator.current.interstitialsInterval = 140;
            }
            else if (configuration.Contains("interval7"))
            {
                MyAdRotator.current.interstitialsInterval = 160;
            }
            else if (configuration.Contains("interval8"))
            {
                MyAdRotator.current.interstitialsInterval = 180;
            }
            else if (configuration.Contains("interval9"))
            {
                MyAdRotator.current.interstitialsInterval = 200;
            }
            // These flags are recomputed on every load, so removing a token from the server string
            // turns its setting back off.
            MyAdRotator.current.AllowExitAds = !configuration.Contains("noexit");
            MyAdRotator.current.AggresiveMode = configuration.Contains("aggrmode");
            MyAdRotator.current.IsUpdateAvailable = configuration.Contains("newupdate");

            // enable networks
            if (Admob.current != null)
            {
                Admob.current.SetEnabled(!configuration.Contains("noadmob"));
            }
            if (AmazonAds.current != null)
            {
                AmazonAds.current.SetEnabled(!configuration.Contains("noamazon"));
                if (configuration.Contains("amazinit"))
                {
                    AmazonAds.current.Init();
                }
            }
            // ChartboostObj must be assigned, since it is read on every load. It is activated
            // before the ChartboostAds.current check, so if activation sets that singleton, the
            // check below already sees it.
            if (!configuration.Contains("nochartboost") && !ChartboostObj.activeInHierarchy)
            {
                ChartboostObj.SetActive(true);
            }
            if (ChartboostAds.current != null)
            {
                ChartboostAds.current.SetEnabled(!configuration.Contains("nochartboost"));
            }
            if (FacebookAds.current != null)
            {
                FacebookAds.current.SetEnabled(!configuration.Contains("nofacebook"));
            }
            if (UnityAds.current != null)
            {
                UnityAds.current.SetEnabled(!configuration.Contains("nounityads"));
                if (configuration.Contains("unitinit"))
                {
                    UnityAds.current.Init();
                }
            }

            // setup priority orders:

            if (configuration.Contains("bcfg-"))
            {
                bannerNetworks = parseNetworkList(configuration, "bcfg-"); // banner config, for example: bcfg-fa-ad-am
            }

            if (configuration.Contains("fcfg-"))
            {
                interstitialNetworks = parseNetworkList(configuration, "fcfg-");  // fullbanner/interstitial config, for example: fcfg-fa-ad-am
            }

            if (configuration.Contains("vcfg-"))
            {
                videoNetworks = parseNetworkList(configuration, "vcfg-"); // video networks config, for example: vcfg-un-um-ch
            }

            if (configuration.Contains("logerrors"))
            {
                ErrorReporting = true;
            }
            else
            {
                ErrorReporting = false;
            }

            // Hands control back to MyAdRotator, which starts its request and banner timers the
            // first time this runs.
            MyAdRotator.current.OnConfigurationLoaded();
            yield return null;
        }
        /// <summary>
        /// Unknown names and networks with no object in the scene give null. Callers treat null as
        /// "not enabled", so an unknown name never stops a walk with an exception.
        /// </summary>
        public INetwork GetNetworkByName(string networkName)
        {
            if (networkName == "admob")
            {
                return Admob.current;
            }
            else if (networkName == "amazon")
            {
                return AmazonAds.current;
            }
            else if (networkName == "chartboost")
            {
                return ChartboostAds.current;
            }
            else if (networkName == "facebook")
            {
                return FacebookAds.current;
            }
            else if (networkName == "unity")
            {
                return UnityAds.current;
            }
            return null;
        }
        /// <summary>
        /// Both list membership and the network's own flag are needed. For example, "chartboost" in
        /// the list with its object reporting banners disabled gives false.
        /// </summary>
        public bool IsBannerNetworkActive(string networkName)
        {
            bool exist = false;
            for (int i = 0; i < bannerNetworks.Length; i++)
            {
                if (bannerNetworks[i] == networkName)
                {
                    exist = true;
                }
            }
            if (!exist)
                return false;
            return IsBannerNetworkEnabled(networkName);
        }
        public bool IsBannerNetworkEnabled(string networkName)
        {
            INetwork network = GetNetworkByName(networkName);
            if (network != null)
            {
                return network.IsBannerEnabled();
            }
            return false;
        }
        public bool IsInterstitialNetworkActive(string networkName)
        {
            bool exist = false;
            for (int i = 0; i < interstitialNetworks.Length; i++)
            {
                if (interstitialNetworks[i] == networkName)
                {
                    exist = true;
                }
            }
            if (!exist)
                return false;
            return IsInterstitialNetworkEnabled(networkName);
        }
        public bool IsInterstitialNetworkEnabled(string networkName)
        {
            INetwork network = GetNetworkByName(networkName);
            if (network != null)
            {
                return network.IsInterstitialEnabled();
            }
            return false;
        }
        public bool IsVideoNetworkActive(string networkName)
        {
            bool exist = false;
            for (int i = 0; i < videoNetworks.Length; i++)
            {
                if (videoNetworks[i] == networkName)
                {
                    exist = true;
                }
            }
            if (!exist)
                return false;
            return IsVideoNetworkEnabled(networkName);
        }
        public bool IsVideoNetworkEnabled(string networkName)
        {
            INetwork network = GetNetworkByName(networkName);
            if (network != null)
            {
                return network.IsVideoEnabled();
            }
            return false;
        }
        /// <summary>
        /// An empty currentNetwork returns the first active network. Otherwise the scan skips ahead
        /// to currentNetwork and returns the first active one after it. The walk never wraps, so it
        /// returns empty at the end of the list or when currentNetwork isn't in it. Example: list
        /// facebook, admob, amazon, current facebook, admob inactive: the result is amazon.
        /// </summary>
        public string getNextInterstitialNetwork(string currentNetwork)
        {

            bool findme = false;
            if (currentNetwork == string.Empty)
            {
                // current network not specified - generate first network.
                findme = true;
            }
            for (int i = 0; i < interstitialNetworks.Length; i++)
            {
                if (findme)
                {
                    if (IsInterstitialNetworkActive(interstitialNetworks[i]))
                    {
                        return interstitialNetworks[i];
                    }
                }
                // findme is set after the check above, so currentNetwork itself is never returned,
                // only networks after it.
                if (interstitialNetworks[i] == currentNetwork)
                {
                    findme = true;
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// Same forward walk as getNextInterstitialNetwork, over bannerNetworks. MyAdRotator uses
        /// it to fall through after a banner failure.
        /// </summary>
        public string getNextBannerNetwork(string currentNetwork)
        {
            bool findme = false;
            if (currentNetwork == string.Empty)
            {
                // current network not specified - generate first network.
                findme = true;
            }
            for (int i = 0; i < bannerNetworks.Length; i++)
            {
                if (findme)
                {
                    if (IsBannerNetworkActive(bannerNetworks[i]))
                    {
                        return bannerNetworks[i];
                    }
                }
                if (bannerNetworks[i] == currentNetwork)
                {
                    findme = true;
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// Same forward walk over videoNetworks, used both to pick a video and to move on after a
        /// video failure.
        /// </summary>
        public string getNextVideoNetwork(string currentNetwork)
        {
            bool findme = false;
            if (currentNetwork == string.Empty)
            {
                // current network not specified - generate first network.
                findme = true;
            }
            for (int i = 0; i < videoNetworks.Length; i++)
            {
                if (findme)
                {
                    if (IsVideoNetworkActive(videoNetworks[i]))
                    {
                        return videoNetworks[i];
                    }
                }
                if (videoNetworks[i] == currentNetwork)
                {
                    findme = true;
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// Splits the string on spaces and, for each token starting with flag, splits on '-'. The
        /// prefix part such as "bcfg" maps to no name and drops out, as do unknown codes and
        /// networks disabled for the type. Repeats keep their first position, and several tokens
        /// with the same prefix join in order. Example "fcfg-fa-ad-ch-am" gives facebook, admob,
        /// chartboost, amazon before filtering.
        /// </summary>
        private string[] parseNetworkList(string raw, string flag)
        {
            List<string> networks = new List<string>();
            string[] args = raw.Split(" "[0]);
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i].StartsWith(flag))
                {
                    string[] net_names = args[i].Split("-"[0]);
                    for (int n = 0; n < net_names.Length; n++)
                    {
                        string networkName = getNetworkByCode(net_names[n]);
                        if (flag == "fcfg-")
                        {
                            if (!IsInterstitialNetworkEnabled(networkName))
                            {
                                networkName = string.Empty; // this way we get rid of not enabled networks - for example chartboost
                            }
                        }
                        if (flag == "bcfg-")
                        {
                            if (!IsBannerNetworkEnabled(networkName))
                            {
                                networkName = string.Empty; // this way we get rid of not enabled networks - for example chartboost
                            }
                        }
                        if (networkName != string.Empty)
                        {
                            if (!networks.Contains(networkName))
                            {
                                networks.Add(networkName);
                            }
                        }
                    }
                }
            }
            return networks.ToArray();
        }
        /// <summary>
        /// Picks length characters from the set; Random.Range with int bounds excludes the upper
        /// bound, so the index is always valid. A length of 0 or less gives an empty string.
        /// </summary>
        private string GenerateUniqueId(int length)
        {
            string characters = "0123456789abcdefghijklmnopqrstuvwxABCDEFGHIJKLMNOPQRSTUVWXYZ";
            string result = string.Empty;
            for (int loop = 0; loop < length; loop++)
            {
                result += characters.Substring(UnityEngine.Random.Range(0, characters.Length), 1);
            }
            return result;
        }
        /// <summary>
        /// Any code other than these five gives an empty string, which parseNetworkList discards.
        /// </summary>
        private string getNetworkByCode(string code)
        {
            switch (code)
            {
                case "ad":
                    return "admob";
                case "am":
                    return "amazon";
                case "ch":
                    return "chartboost";
                case "fa":
                    return "facebook";
                case "un":
                    return "unity";
            }
            return string.Empty;
        }
    }
}
