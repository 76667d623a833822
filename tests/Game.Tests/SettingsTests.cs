/*
 * Drives scripted game runs to check cloud save and load against a local test server, the parsing
 * of restored progress text, and the MD5 helper. Each assertion reads state through the static
 * current instances, so it depends on the steps before it having run.
 */
using UnityEngine;
using Xunit;

public class SettingsTests
{
    [Fact]
    public void SaveToTheServerThenLoadTheProgressBack()
    {
        // API_URL is pointed at this server before GameRun starts, and the using disposes the
        // server even if an assertion fails.
        using var server = new GameServer(null);
        GameSettings.API_URL = server.Url;
        var game = new GameRun();
        // No save exists yet, so the load reports Not Found in the confirm panel.
        game.Do("wait 3", "click GameManager.ShowSettings", "click Leaderboards.ConfirmLoadCloud", "click Leaderboards.LoadFromCloud", "wait 0.1");
        Leaderboards boards = Leaderboards.current;
        Assert.Equal("Not Found!", boards.ConfirmStatus.text);

        game.Do("key escape", "click Leaderboards.SaveToCloud", "wait 0.1");
        Assert.Equal("Saved!", boards.StatusText.text);

        // Coins and Gold change after the save, so a good load must restore the saved 50 coins and
        // lock Gold again.
        SessionManager.current.Coins = 7;
        CubeSelection.current.UnlockTexture("Gold");
        game.Do("click Leaderboards.ConfirmLoadCloud", "click Leaderboards.LoadFromCloud", "wait 0.1");
        Assert.Equal("Loaded.", boards.StatusText.text);
        Assert.False(boards.ConfirmPanel.activeSelf);
        Assert.Equal(50, SessionManager.current.Coins);
        Assert.Equal("50", GameManager.current.Coins.text);
        Assert.True(CubeSelection.current.IsCubeLocked("Gold"));

        // With the server gone, both calls report Error!, and a failed load keeps the confirm
        // panel open.
        server.Dispose();
        game.Do("click Leaderboards.SaveToCloud", "wait 0.1");
        Assert.Equal("Error!", boards.StatusText.text);
        game.Do("click Leaderboards.ConfirmLoadCloud", "click Leaderboards.LoadFromCloud", "wait 0.1");
        Assert.Equal("Error!", boards.ConfirmStatus.text);
        Assert.True(boards.ConfirmPanel.activeSelf);
    }

    [Fact]
    public void RestoredProgressSetsCoinsCubesAndPurchasesAndReadsBadNumbersAsZero()
    {
        new GameRun();
        SessionManager session = SessionManager.current;
        CubeSelection.current.UnlockTexture("Gold");
        // Block entries list the unlocked cubes, so Lava unlocks and the earlier Gold unlock is
        // dropped.
        session.RestoreProgress("time: 3,coins: 120,purchases: 2.99,block: Choppy Block,block: Lava,");
        Assert.Equal(120, session.Coins);
        Assert.Equal(2.99f, session.TotalPurchases, 3);
        Assert.True(CubeSelection.current.IsCubeLocked("Gold"));
        Assert.False(CubeSelection.current.IsCubeLocked("Lava"));

        // Values that do not parse become zero, and Lava is still reported as unlocked.
        session.RestoreProgress("coins: many,purchases: ?,");
        Assert.Equal(0, session.Coins);
        Assert.Equal(0f, session.TotalPurchases);
        Assert.False(CubeSelection.current.IsCubeLocked("Lava"));
    }

    [Fact]
    public void Md5IsTheLowerCaseHexDigest()
    {
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", GameSettings.MD5("abc"));
    }
}
