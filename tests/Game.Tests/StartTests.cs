/*
 * Checks start-up. The loading screen gives way to the menu buttons. With a temporary prefs file,
 * a second GameRun keeps the coins and best score from the first.
 */
using System.IO;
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

        // The shown text lists each active button on its own line, indented by two spaces.
        string shown = game.Do("wait 3", "show");

        Assert.False(GameManager.current.Loading.activeSelf);
        foreach (string button in new[] { "PlayButton", "LeaderboardsButton", "SettingsButton", "LikeButton", "RateButton", "CubeSelectionButton", "ShopButton" })
            Assert.Contains("  " + button + "\n", shown);
        Assert.Contains("Coins \"50\"", shown);
    }

    [Fact]
    public void ANextStartKeepsTheCoinsAndTheBestScoreInThePrefsFile()
    {
        // A temp file seeded with {} lets PlayerPrefs carry over between the two runs; finally
        // deletes it and clears FileName.
        PlayerPrefs.FileName = Path.GetTempFileName();
        File.WriteAllText(PlayerPrefs.FileName, "{}");
        try
        {
            var game = new GameRun();
            game.Do("wait 3", "tap", "wait 0.2");
            Transform[] ahead = GameRun.PlatformsAhead();
            // Landing on the first platform and then falling into the gap scores 1 and earns a
            // coin (50 to 51).
            game.JumpTo(ahead[0].position.x);
            game.JumpTo((GameRun.Right(ahead[0]) + GameRun.Left(ahead[1])) / 2f);
            game.Do("wait 3");
            Assert.Equal("NEW BEST 1", GameManager.current.BestScore.text);

            game = new GameRun();
            Assert.Contains("Coins \"51\"", game.Do("wait 3", "show"));
            game.Do("tap", "wait 0.2");
            // Falling short of the first platform does not beat the saved best, so NEW is absent.
            game.JumpTo((1.5f + GameRun.Left(GameRun.PlatformsAhead()[0])) / 2f);
            game.Do("wait 3");
            Assert.Equal("BEST 1", GameManager.current.BestScore.text);
        }
        finally
        {
            File.Delete(PlayerPrefs.FileName);
            PlayerPrefs.FileName = null;
        }
    }
}
