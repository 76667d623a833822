/*
 * Plays rounds through jumps, taps and waits, and calls the game's methods directly to check
 * scoring, combos, coins, cutting the cube, platform upkeep, dying in the water, restarting, how
 * platform width narrows and the running average score. Positions come from live BoxColliders
 * tagged Platform. A jump is timed as distance divided by ChargeSpeed.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class RoundTests
{
    [Fact]
    public void RoundLandsCutsScoresThenFallsIntoTheWater()
    {
        var game = new GameRun();
        game.Do("wait 3", "tap", "wait 0.2");
        Assert.True(Player.current.gameObject.activeSelf);
        Assert.False(GameManager.current.PlayButton.activeSelf);
        // The cube starts on the start platform's center at x 0.5, at full width 1.
        Assert.Equal(0.5f, GameRun.Cube.GetCurrentPosition(), 3);
        Assert.Equal("Choppy Block", GameRun.Cube.texture.name);

        Transform first = GameRun.PlatformsAhead()[0];
        // Landing on the middle of a platform scores 1, starts a combo, adds one coin (50 to 51)
        // and cuts nothing.
        game.JumpTo(first.position.x);
        Assert.Equal(1, GameManager.current.GetScore());
        Assert.Equal(1, GameManager.current.ComboCounter);
        Assert.Equal("51", GameManager.current.Coins.text);
        Assert.Equal(1f, GameRun.Cube.GetCurrentWidth(), 3);

        Transform second = GameRun.PlatformsAhead()[0];
        // The cube's center lands 0.2 past the left edge, so with a half width of 0.5 about 0.3
        // hangs over. The expected width is near 0.7, and the cube is recentred so its left side
        // sits on the edge.
        game.JumpTo(GameRun.Left(second) + 0.2f);
        Assert.Equal(2, GameManager.current.GetScore());
        Assert.Equal(0, GameManager.current.ComboCounter);
        Assert.InRange(GameRun.Cube.GetCurrentWidth(), 0.6f, 0.8f);
        Assert.Equal(GameRun.Left(second) + GameRun.Cube.GetCurrentWidth() / 2f, GameRun.Cube.GetCurrentPosition(), 3);
        Assert.True(Player.current.Piece.gameObject.activeSelf);
        // Ten platforms stay live, and any behind x 1, including the start platform, are gone.
        Assert.Equal(10, Engine.Live<BoxCollider>().Count(c => c.tag == "Platform"));
        Assert.DoesNotContain(Engine.Live<BoxCollider>(), c => c.tag == "Platform" && c.transform.position.x < 1f);

        float gap = GameRun.Right(second) + 2f;
        // The hold is timed to land 2 past the second platform's right edge, in the water.
        game.Do("hold " + (gap - GameRun.Cube.GetCurrentPosition()) / Player.current.ChargeSpeed, "tap", "wait 3");
        Assert.Equal(gap, GameRun.Cube.GetCurrentPosition(), 0.1f);
        Assert.True(GameManager.current.IsDead());
        Assert.Equal("NEW BEST 2", GameManager.current.BestScore.text);
        Assert.Equal(2, PlayerPrefs.GetInt("BestScore"));
        Assert.Equal(1, SessionManager.current.GamePlays);
        Assert.True(GameManager.current.TapToRestart.activeSelf);
        // A Splash collider appears on the fall and is gone three seconds later.
        Assert.Contains(Engine.Live<BoxCollider>(), c => c.tag == "Splash");
        game.Do("wait 3");
        Assert.DoesNotContain(Engine.Live<BoxCollider>(), c => c.tag == "Splash");

        // Tapping after death starts a new round, with the cube back at x 0.5, width 1 and the
        // same skin.
        Assert.Contains("Cube: x 0.50, width 1.00, wearing Choppy Block", game.Do("tap", "show", "wait 0.5"));
        Assert.False(GameManager.current.IsDead());
        Assert.True(Player.current.gameObject.activeSelf);
        Assert.False(GameManager.current.PlayButton.activeSelf);
        Assert.Equal(1f, GameRun.Cube.GetCurrentWidth());
    }

    [Fact]
    public void SliceCutsTheSideThatHangsOverEvenUpsideDownAndResetMakesItWhole()
    {
        new GameRun().Do("wait 3", "tap", "wait 0.1");
        Sliceable cube = GameRun.Cube;

        // A positive amount cuts from the left. The left side moves from 0 to 0.25, so the center
        // is (0.25+1)/2 = 0.625.
        cube.Slice(0.25f, false);
        Assert.Equal(0.75f, cube.GetCurrentWidth(), 3);
        Assert.Equal(0.625f, cube.GetCurrentPosition(), 3);

        // A negative amount cuts from the right. The right side moves from 1 to 0.75, and the
        // center is (0.25+0.75)/2 = 0.5.
        cube.Slice(-0.25f, false);
        Assert.Equal(0.5f, cube.GetCurrentWidth(), 3);
        Assert.Equal(0.5f, cube.GetCurrentPosition(), 3);

        // Turned 180 degrees, 0.1 still comes off the world's left side: the sides become 0.35 and
        // 0.75, and the Right piece sits at the left end, 0.35.
        cube.transform.rotation = Quaternion.Euler(0, 0, 180);
        cube.Slice(0.1f, false);
        Assert.Equal(0.4f, cube.GetCurrentWidth(), 3);
        Assert.Equal(0.55f, cube.GetCurrentPosition(), 3);
        Assert.Equal(0.35f, cube.Right.transform.position.x, 3);

        // Reset brings the collider back to its full width of 1.
        cube.Reset(cube);
        Assert.Equal(1f, cube.GetComponent<BoxCollider>().size.x);
    }

    [Fact]
    public void MoveCameraScoresOnlyAPlatformAheadAndACutEndsTheCombo()
    {
        new GameRun().Do("wait 3", "tap", "wait 0.1");
        GameManager game = GameManager.current;
        GameObject start = Engine.Live<BoxCollider>().First(c => c.tag == "Platform" && c.transform.position.x == 0.5f).gameObject;
        Transform[] ahead = GameRun.PlatformsAhead();

        // The start platform is not ahead of the cube, so reaching it scores nothing.
        game.MoveCamera(start, false);
        Assert.Equal(0, game.GetScore());

        game.MoveCamera(ahead[0].gameObject, false);
        // Reaching the same platform twice scores it only once.
        game.MoveCamera(ahead[0].gameObject, false);
        Assert.Equal(1, game.GetScore());
        Assert.Equal(1, game.ComboCounter);
        Assert.Equal(51, SessionManager.current.Coins);
        Assert.True(Player.current.Halo.activeSelf);

        // Passing true, meaning a cut, still scores, but it resets the combo and pays no coin.
        game.MoveCamera(ahead[1].gameObject, true);
        Assert.Equal(2, game.GetScore());
        Assert.Equal(0, game.ComboCounter);
        Assert.Equal(51, SessionManager.current.Coins);
    }

    [Fact]
    public void PlatformsNarrowAfterTheTenthDownToTwo()
    {
        new GameRun();
        FieldInfo counter = typeof(GameManager).GetField("_platformCounter", BindingFlags.NonPublic | BindingFlags.Instance);
        // Max width is 3.1 at the start, 2.1 at platform 30 and 2 at 60, where it stops narrowing.
        Assert.Equal(3.1f, GameManager.current.GetPlatformMaxWidth(), 3);
        counter.SetValue(GameManager.current, 30);
        Assert.Equal(2.1f, GameManager.current.GetPlatformMaxWidth(), 3);
        counter.SetValue(GameManager.current, 60);
        Assert.Equal(2f, GameManager.current.GetPlatformMaxWidth(), 3);
    }

    [Fact]
    public void GameOverKeepsTheAverageScoreOfAllPlays()
    {
        new GameRun();
        SessionManager session = SessionManager.current;
        session.GamePlays = 2;
        session.AverageScore = 3f;
        // The new average is (3×2+6)/3 = 4. It is also saved as AverageScore.
        session.OnGameOver(6);
        Assert.Equal(3, session.GamePlays);
        Assert.Equal(4f, session.AverageScore, 3);
        Assert.Equal(4f, PlayerPrefs.GetFloat("AverageScore"), 3);
    }
}
