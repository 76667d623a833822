/*
 * Plays short rounds through the command runner and reads the console for what the leaderboard and
 * link buttons print. The first test needs each dead round's score to reach the board, including a
 * round played after a restart. The second test checks that Like opens the app link at once and
 * the page link only later, and that Rate opens the store URL.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void OnceTheBoardIsOpenedEachRoundsScoreIsOnItAfterARestartToo()
    {
        var game = new GameRun();
        // No round has been played yet, so the opened board prints no scores.
        Assert.Contains(": no scores", game.Logged("wait 3", "click Leaderboards.ShowLeaderboards"));

        game.Do("tap", "wait 0.2");
        Transform[] ahead = GameRun.PlatformsAhead();
        game.JumpTo(ahead[0].position.x);
        // The first jump lands on the middle of the first platform for 1 point. The second lands
        // halfway across the gap, so the round ends with a score of 1.
        game.JumpTo((GameRun.Right(ahead[0]) + GameRun.Left(ahead[1])) / 2f);
        game.Do("wait 3");
        Assert.True(GameManager.current.IsDead());

        Assert.Contains(": " + Social.localUser.id + " 1", game.Logged("click Leaderboards.ShowLeaderboards"));

        game.Do("tap", "wait 0.5");
        ahead = GameRun.PlatformsAhead();
        game.JumpTo(ahead[0].position.x);
        game.JumpTo(ahead[1].position.x);
        // After a restart, two landings and a jump into the next gap leave a score of 2, which the
        // board then shows.
        game.JumpTo((GameRun.Right(ahead[1]) + GameRun.Left(ahead[2])) / 2f);
        game.Do("wait 3");
        Assert.Equal(2, GameManager.current.GetScore());
        Assert.Contains(": " + Social.localUser.id + " 2", game.Logged("click Leaderboards.ShowLeaderboards"));
    }

    [Fact]
    public void LikeOpensTheAppLinkThenThePageAndRateOpensTheStore()
    {
        var game = new GameRun();
        // Within 0.6 seconds only the app link has opened. One more second brings the page URL.
        string opened = game.Logged("wait 3", "click GameManager.LikeFacebook", "wait 0.6");
        Assert.Contains("OpenURL: " + GameSettings.Facebook_App_Link, opened);
        Assert.DoesNotContain("OpenURL: " + GameSettings.Facebook_Page_URL, opened);
        Assert.Contains("OpenURL: " + GameSettings.Facebook_Page_URL, game.Logged("wait 1"));

        Assert.Contains("OpenURL: " + GameSettings.GetRateURL(), game.Logged("click GameManager.RateGame"));
    }
}
