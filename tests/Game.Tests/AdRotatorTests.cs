/*
 * Drives whole game runs to check the ad rotator. The first test checks that banners fall back
 * from facebook to admob, that views are counted over time, that an interstitial shows at game
 * over and that quitting shuts a network down once. The second test feeds two configs through
 * GameServer and then a failed request, and checks the intervals, flags and network lists each one
 * leaves. The third test calls ShowInterstitials directly to check how they are spaced out.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Elreno.Adrotator;
using UnityEngine;
using Xunit;

public class AdRotatorTests
{
    [Fact]
    public void BannerFallsThroughToAdmobAndAnInterstitialShowsAtGameOver()
    {
        // The networks report their outcomes on the console, so it is captured and then restored
        // in the finally block, even when an assertion throws.
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            var game = new GameRun();
            game.Do("wait 3");
            // (.|\n)* lets the match cross lines, so this requires a facebook failure to be logged
            // at some point before the admob success.
            Assert.Matches("facebook-no(.|\n)*admob-yes", log.ToString());
            Assert.Equal("admob", MyAdRotator.current.CurrentNetwork);
            Assert.Equal(1, SessionManager.current.BannerAdViews);
            // Forty more seconds adds a second banner view, so banners refresh while the game sits
            // idle.
            game.Do("wait 40");
            Assert.Equal(2, SessionManager.current.BannerAdViews);

            // A tap, a short hold and a wait end a round, which is the same sequence the new-cube
            // notification test uses.
            game.Do("tap", "hold 0.3", "wait 3");
            Assert.Equal(1, SessionManager.current.InterstitialAdViews);

            game.Do("key escape");
            Assert.True(Engine.QuitRequested);
            Engine.Quit();
            // Engine.Quit must shut amazon down exactly once, not once for each thing that asked
            // to quit.
            Assert.Single(Regex.Matches(log.ToString(), "amazon shut down"));
        }
        finally
        {
            Console.SetOut(console);
        }
    }

    [Fact]
    public void EachConfigSetsTimesFlagsAndListsAndAFailedRequestUsesTheLastOne()
    {
        // From this config the test expects refresh3 to give 50 and interval4 to give 100, and the
        // banner list fa-ad-xx-ad to come out as admob alone.
        using var server = new GameServer("refresh3 interval4 aggrmode newupdate noexit logerrors nofacebook bcfg-fa-ad-xx-ad fcfg-ch-ad vcfg-ch-un");
        var game = new GameRun(server.Url);
        game.Do("wait 1");
        MyAdRotator rotator = MyAdRotator.current;
        AdRotatorConfig config = AdRotatorConfig.current;
        Assert.Equal(50, rotator.RefreshInterval);
        Assert.Equal(100, rotator.interstitialsInterval);
        Assert.True(rotator.AggresiveMode && rotator.IsUpdateAvailable && config.ErrorReporting);
        Assert.False(rotator.AllowExitAds);
        Assert.Equal(new[] { "admob" }, config.bannerNetworks);
        Assert.Equal(new[] { "chartboost", "admob" }, config.interstitialNetworks);
        Assert.Equal(new[] { "chartboost", "unity" }, config.videoNetworks);

        // None of aggrmode, newupdate, noexit or logerrors appears here, so the asserts below
        // expect every one of those flags to switch back off.
        server.AdConfig = "refresh1 interval9 nochartboost bcfg-am-ad vcfg-ch";
        game.Do("wait 300");
        Assert.Equal(30, rotator.RefreshInterval);
        Assert.Equal(200, rotator.interstitialsInterval);
        Assert.False(rotator.AggresiveMode || rotator.IsUpdateAvailable || config.ErrorReporting);
        Assert.True(rotator.AllowExitAds);
        // There is no fcfg token, so the interstitial list is still the one the first config gave.
        Assert.Equal(new[] { "chartboost", "admob" }, config.interstitialNetworks);
        Assert.Equal(new[] { "chartboost" }, config.videoNetworks);
        // The banner list here is amazon then admob. An empty name gives the first, a name gives
        // the one after it, and the last name gives empty.
        Assert.Equal("amazon", config.getNextBannerNetwork(string.Empty));
        Assert.Equal("admob", config.getNextBannerNetwork("amazon"));
        Assert.Equal(string.Empty, config.getNextBannerNetwork("admob"));
        Assert.Equal("admob", config.getNextInterstitialNetwork(string.Empty));
        // A name that is not in the list gives empty rather than the first network.
        Assert.Equal(string.Empty, config.getNextInterstitialNetwork("unknown"));
        Assert.Equal(string.Empty, config.getNextVideoNetwork(string.Empty));

        // With the server closed the next request fails. RefreshInterval is set to 99 first so
        // that the assert shows the last config, refresh1 or 30, being applied again.
        server.Dispose();
        rotator.RefreshInterval = 99;
        config.LoadConfiguration();
        Engine.Frame();
        Assert.Equal(30, rotator.RefreshInterval);
    }

    [Fact]
    public void InterstitialsWaitTheirIntervalUnlessAggressiveAndNeverAfterAdsAreRemoved()
    {
        var game = new GameRun();
        game.Do("wait 3");
        MyAdRotator rotator = MyAdRotator.current;

        // The first call after the banner is up shows an interstitial.
        rotator.ShowInterstitials(false, true);
        Assert.Equal(1, SessionManager.current.InterstitialAdViews);

        game.Do("wait 6");
        // Only six seconds have passed, so this call is turned down and the count stays at 1.
        rotator.ShowInterstitials(false, true);
        Assert.Equal(1, SessionManager.current.InterstitialAdViews);

        rotator.AggresiveMode = true;
        // Aggressive mode skips the wait, so the same call now shows a second interstitial.
        rotator.ShowInterstitials(false, true);
        Assert.Equal(2, SessionManager.current.InterstitialAdViews);

        game.Do("wait 6");
        // Once ads are removed, no interstitial shows even with aggressive mode still on and time
        // passed.
        rotator.RemoveAds();
        rotator.ShowInterstitials(true, true);
        Assert.Equal(2, SessionManager.current.InterstitialAdViews);
    }
}
