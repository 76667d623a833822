/*
 * Tests the coin shop. An unpaid purchase fails without changing coins. A paid one removes ads and
 * adds coins after a delay. Each coin pack adds its price to the totals.
 * UnityPurchasing.PaysForTest decides whether the store pays or fails.
 */
using Elreno.Adrotator;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests
{
    [Fact]
    public void AnUnpaidPurchaseFailsAndTheOpenShopBlocksTheCubes()
    {
        var game = new GameRun();
        game.Do("wait 3", "click CubeSelection.OpenShop");
        CubeSelection selection = CubeSelection.current;
        Assert.True(selection.ShopPanel.activeSelf);
        Assert.False(selection.OpenShopButton.activeSelf);

        // PaysForTest is not set, so the purchase fails, coins stay at 50 and PurchaseInProgress
        // is cleared.
        game.Do("click CubeSelection.BuyCoins 100");
        Assert.Equal("Purchase Failed!", selection.ShopStatus.text);
        Assert.Equal(50, SessionManager.current.Coins);
        Assert.False(ShopManager.current.PurchaseInProgress);

        // Asking for a cube and tossing a coin here leaves the coins at 50 and the unlocked count
        // at two.
        game.Do("click GameManager.OpenCubeSelection", "click CubeSelection.OnGetCubePressed", "click CubeSelection.OnTossCoinPressed", "wait 3");
        Assert.Equal(50, SessionManager.current.Coins);
        Assert.Equal(2, selection.GetUnlockedCubesCount());

        game.Do("key escape");
        Assert.False(selection.ShopPanel.activeSelf);
    }

    [Fact]
    public void APaidPurchaseCountsTheCoinsUpRemovesAdsAndKeepsThePrice()
    {
        var game = new GameRun();
        game.Do("wait 3", "click CubeSelection.OpenShop");
        Assert.NotNull(GameRun.Private<object>(Admob.current, "bannerView"));
        UnityPurchasing.PaysForTest = true;

        // Closing the shop, removing ads and dropping the banner happen at once, but coins reach
        // 550 only after the wait below; TotalPurchases is saved as 2.99.
        game.Do("click CubeSelection.BuyCoins 500");
        Assert.False(CubeSelection.current.ShopPanel.activeSelf);
        Assert.True(MyAdRotator.current.adsRemoved);
        Assert.Null(GameRun.Private<object>(Admob.current, "bannerView"));
        Assert.Equal(50, SessionManager.current.Coins);
        Assert.NotEqual("50", GameManager.current.Coins.text);

        game.Do("wait 1");
        Assert.Equal(550, SessionManager.current.Coins);
        Assert.Equal("550", GameManager.current.Coins.text);
        Assert.Equal(2.99f, PlayerPrefs.GetFloat("TotalPurchases"), 3);

        // After dying with ads removed, no interstitial is counted and BannerAdViews is 1.
        game.Do("tap", "hold 0.3", "wait 45");
        Assert.True(GameManager.current.IsDead());
        Assert.Equal(0, SessionManager.current.InterstitialAdViews);
        Assert.Equal(1, SessionManager.current.BannerAdViews);
    }

    [Fact]
    public void EachCoinPackAddsItsPrice()
    {
        new GameRun();
        SessionManager session = SessionManager.current;
        // A 100 pack adds 0.99, and after the other packs the total is 13.97. The coins add up to
        // 100 + 500 + 2000 + 7 = 2607.
        session.OnCoinsPurchase(100);
        Assert.Equal(0.99f, session.TotalPurchases, 3);
        session.OnCoinsPurchase(500);
        session.OnCoinsPurchase(2000);
        session.OnCoinsPurchase(7);
        Assert.Equal(13.97f, session.TotalPurchases, 3);
        Assert.Equal(2607, session.TotalCoinsPurchased);
    }
}
