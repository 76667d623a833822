/*
 * Runs the cube-selection screen through named clicks, keys, swipes and taps, and checks the
 * PlayerPrefs and coins it changes. The tests cover moving through the carousel and playing a
 * cube, tossing a coin to unlock one, the new-cube notification after a game over, which cubes
 * count as locked, and when a cube can be bought. Each GameRun starts with prefs in memory, so no
 * unlock carries from one test to the next.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CubeSelectionTests
{
    [Fact]
    public void OpenTheCarouselSwipeToACubeAndTapItToPlayWearingIt()
    {
        var game = new GameRun();
        // A click command calls the named method as if a button had been pressed.
        game.Do("wait 3", "click GameManager.OpenCubeSelection", "wait 0.1");
        CubeSelection selection = CubeSelection.current;
        // The carousel opens on the first cube, and the menu's play button is hidden while the
        // carousel is up.
        Assert.Equal("CHOPPY BLOCK", selection.SelectedCubeName.text);
        Assert.False(GameManager.current.PlayButton.activeSelf);

        // The first escape closes only the toss panel and brings back the placeholder. The second
        // escape leaves the selection screen.
        game.Do("click CubeSelection.OnGetCubePressed", "key escape", "wait 0.1");
        Assert.True(selection._placeholder.gameObject.activeSelf);
        Assert.False(selection.TossCoinButton.activeSelf);
        game.Do("key escape");
        Assert.True(GameManager.current.PlayButton.activeSelf);
        Assert.False(selection._placeholder.gameObject.activeSelf);

        // Swiping -80 moves to the next cube. Watermelon is built in, so its play button shows.
        game.Do("click GameManager.OpenCubeSelection", "swipe -80", "wait 2");
        Assert.Equal("WATERMELON", selection.SelectedCubeName.text);
        Assert.True(selection.PlayButton.activeSelf);

        // The cube after Watermelon starts locked, so it has no play button.
        game.Do("swipe -80", "wait 2");
        Assert.False(selection.PlayButton.activeSelf);

        // Swiping back to Watermelon and tapping plays it. The choice is saved under CurrentCube
        // and worn by the cube.
        game.Do("swipe 80", "wait 2", "tap", "wait 0.2");
        Assert.Equal("Watermelon", PlayerPrefs.GetString("CurrentCube"));
        Assert.Equal("Watermelon", GameRun.Cube.texture.name);
    }

    [Fact]
    public void TossACoinToUnlockANewCubeAndPlayIt()
    {
        var game = new GameRun();
        game.Do("wait 3", "click GameManager.OpenCubeSelection", "click CubeSelection.OnGetCubePressed");
        CubeSelection selection = CubeSelection.current;
        // A toss costs 50, and a new run starts with 50 coins, so the button is fully opaque
        // (alpha 1).
        Assert.Equal("50 X", selection.TossCoinCostText.text);
        Assert.Equal(1f, selection.TossCoinButtonImages[0].color.a);

        game.Do("click CubeSelection.OnTossCoinPressed");
        Assert.Equal(0, SessionManager.current.Coins);
        Assert.True(selection.IsThrowingCoin);

        game.Do("wait 3");
        // NewCubeName shows the name in capitals. The first two names are the built-in cubes,
        // which a toss never gives.
        string unlocked = GameScene.CubeNames.First(n => n.ToUpper() == selection.NewCubeName.text);
        Assert.DoesNotContain(unlocked, GameScene.CubeNames.Take(2));
        Assert.False(selection.IsCubeLocked(unlocked));
        Assert.False(selection.IsThrowingCoin);
        // With 0 coins left the button dims to alpha 0.5.
        Assert.Equal(0.5f, selection.TossCoinButtonImages[0].color.a);

        game.Do("click CubeSelection.OnTossCoinPressed", "wait 3");
        Assert.Equal(0, SessionManager.current.Coins);
        // The second press with no coins unlocks nothing, so the count stays at two built-in cubes
        // plus one.
        Assert.Equal(3, selection.GetUnlockedCubesCount());

        game.Do("click CubeSelection.OnNewCubePlayClick", "wait 0.2");
        Assert.Equal(unlocked, GameRun.Cube.texture.name);
    }

    [Fact]
    public void TheNewCubeNotificationAfterAGameOverOpensTheToss()
    {
        var game = new GameRun();
        // The tap, short hold and wait end the first round with the starting coins still held.
        game.Do("wait 3", "tap", "hold 0.3", "wait 3");
        Assert.True(GameManager.current.NewCubeNotification.activeSelf);

        game.Do("click GameManager.OnNewCubeNotificationClick");
        Assert.True(CubeSelection.current.TossCoinButton.activeSelf);
        Assert.False(GameManager.current.NewCubeNotification.activeSelf);
    }

    [Fact]
    public void TheTwoBuiltInCubesAreNeverLocked()
    {
        new GameRun();
        CubeSelection selection = CubeSelection.current;
        // Prefs are ignored for the two built-in cubes. Gold is unlocked only by its yes, and Ice,
        // which has no pref, is locked.
        PlayerPrefs.SetString("cube-Watermelon-unlocked", "no");
        PlayerPrefs.SetString("cube-Gold-unlocked", "yes");
        Assert.False(selection.IsCubeLocked("Choppy Block"));
        Assert.False(selection.IsCubeLocked("Watermelon"));
        Assert.False(selection.IsCubeLocked("Gold"));
        Assert.True(selection.IsCubeLocked("Ice"));

        // LockAllCubes locks every cube except the built-in ones, leaving 2 unlocked.
        selection.LockAllCubes();
        Assert.True(selection.IsCubeLocked("Gold"));
        Assert.Equal(2, selection.GetUnlockedCubesCount());
    }

    [Fact]
    public void OnlyLockedCubesAreDrawnAndNoneCanBeBoughtOnceAllAreOpen()
    {
        new GameRun();
        CubeSelection selection = CubeSelection.current;
        // This leaves Lava as the only locked cube, so the random draw has just one choice.
        foreach (string name in GameScene.CubeNames.Skip(2).Where(n => n != "Lava")) selection.UnlockTexture(name);
        Assert.False(selection.AllCubesUnlocked());
        Assert.Equal("Lava", selection.GetRandomLockedCube().name);

        // Buying needs at least 50 coins: 49 fails and 50 passes.
        SessionManager.current.Coins = 49;
        Assert.False(SessionManager.current.CanBuyCube());
        SessionManager.current.Coins = 50;
        Assert.True(SessionManager.current.CanBuyCube());

        selection.UnlockTexture("Lava");
        Assert.True(selection.AllCubesUnlocked());
        // Once every cube is unlocked, buying is refused even with enough coins.
        Assert.False(SessionManager.current.CanBuyCube());
    }
}
