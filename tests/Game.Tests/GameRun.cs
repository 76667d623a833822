using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine is one per process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A fresh run of the game through the start's scene builder and command runner, prefs in memory.
public sealed class GameRun
{
    public readonly StringWriter Output = new StringWriter();
    readonly CommandRunner runner;

    public GameRun(string adConfigUrl = null)
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Engine.Reset();
        typeof(GameManager).GetField("Restarts", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
        GameScene.Register(adConfigUrl);
        runner = new CommandRunner(Output);
        runner.Boot();
    }

    // Runs typed commands; returns what they printed.
    public string Do(params string[] commands)
    {
        Output.GetStringBuilder().Clear();
        foreach (string command in commands) runner.Run(command);
        return Output.ToString();
    }

    // Runs typed commands; returns what the game logged meanwhile.
    public string Logged(params string[] commands)
    {
        TextWriter console = System.Console.Out;
        var log = new StringWriter();
        System.Console.SetOut(log);
        try { Do(commands); }
        finally { System.Console.SetOut(console); }
        return log.ToString();
    }

    public static Sliceable Cube => Player.current.GetComponent<Sliceable>();

    // Holds as long as a jump from the cube's x to x takes, then lets it land.
    public void JumpTo(float x) =>
        Do("hold " + ((x - Cube.GetCurrentPosition()) / Player.current.ChargeSpeed).ToString(CultureInfo.InvariantCulture), "wait 1");

    // The platforms ahead of the cube's x, nearest first.
    public static Transform[] PlatformsAhead() => Engine.Live<BoxCollider>().Where(c => c.tag == "Platform")
        .Select(c => c.transform).Where(t => t.position.x > Cube.GetCurrentPosition() + 1f).OrderBy(t => t.position.x).ToArray();

    public static float Left(Transform platform) => platform.position.x - platform.localScale.x / 2f;
    public static float Right(Transform platform) => platform.position.x + platform.localScale.x / 2f;

    public static T Private<T>(object target, string field) =>
        (T)target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
}
