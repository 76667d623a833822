using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void SceneLoadsThroughTheBuilderToTheMenu()
    {
        var game = new GameRun();
        Assert.True(GameManager.current.Loading.activeSelf);
        Assert.False(GameManager.current.PlayButton.activeSelf);

        string shown = game.Do("wait 3", "show");

        Assert.False(GameManager.current.Loading.activeSelf);
        foreach (string button in new[] { "PlayButton", "LeaderboardsButton", "SettingsButton", "LikeButton", "RateButton", "CubeSelectionButton", "ShopButton" })
            Assert.Contains("  " + button + "\n", shown);
        Assert.Contains("Coins \"50\"", shown);
    }
}
