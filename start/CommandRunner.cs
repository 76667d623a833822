/*
 * Drives the game from text commands: each command feeds a touch or key through Input.Feed and
 * advances Engine.Frame at 60 frames to a second, and show prints the state to the given writer.
 * Boot must run once before Run, which takes one line at a time and returns false on quit or once
 * the engine has a quit requested. Click calls a public method by name, through reflection, on a
 * live component.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Runs the game's frames and what the player types, one command a line (see README.md).
public sealed class CommandRunner
{
    const int FramesPerSecond = 60;
    readonly TextWriter output;

    public CommandRunner(TextWriter output)
    {
        this.output = output;
    }

    // Loads the scene "Game" at the end of the launch frame, and runs the frame that starts it.
    public void Boot()
    {
        SceneManager.LoadScene("Game");
        Engine.Frame();
        Engine.Frame();
    }

    // Runs one command; false once the game has quit.
    public bool Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        // Touches land at the screen centre unless hold (as hold SECONDS X Y) or tap (as tap X Y)
        // gives coordinates; swipe always starts at the centre.
        float x = Screen.width / 2f, y = Screen.height / 2f;
        if (words.Length >= 4 && words[0] == "hold") { x = Number(words[2]); y = Number(words[3]); }
        if (words.Length >= 3 && words[0] == "tap") { x = Number(words[1]); y = Number(words[2]); }
        switch (words[0])
        {
            case "wait":
                Frames(Seconds(words[1]));
                break;
            case "hold":
                // A hold of n frames sends Began, then n − 1 Stationary frames, then Ended on one
                // more frame: hold 0.5 gives 30 touching frames before the release.
                int held = Seconds(words[1]);
                Touch(TouchPhase.Began, x, y);
                for (int i = 1; i < held; i++) Touch(TouchPhase.Stationary, x, y);
                Touch(TouchPhase.Ended, x, y);
                break;
            case "tap":
                Touch(TouchPhase.Began, x, y);
                Touch(TouchPhase.Ended, x, y);
                break;
            case "swipe":
                // The distance is split over five Moved frames: swipe 100 moves 20 each frame and
                // ends at the centre plus 100.
                float step = Number(words[1]) / 5f;
                Touch(TouchPhase.Began, x, y);
                for (int i = 1; i <= 5; i++) Touch(TouchPhase.Moved, x + step * i, y);
                Touch(TouchPhase.Ended, x + step * 5, y);
                break;
            case "key" when words.Length > 1 && words[1] == "escape":
                Input.Feed(null, KeyCode.Escape);
                Frames(1);
                break;
            case "click":
                Click(words[1], words.Length > 2 ? words[2] : null);
                Frames(1);
                break;
            case "show":
                Show();
                break;
            case "quit":
                return false;
            default:
                output.WriteLine("Unknown command: " + line);
                break;
        }
        return !Engine.QuitRequested;
    }

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    /// <summary>
    /// Rounds seconds to whole frames at 60 a second, never below one: 0.5 gives 30, while 0.001
    /// rounds to 0 and becomes 1.
    /// </summary>
    static int Seconds(string word) => Math.Max(1, (int)Math.Round(Number(word) * FramesPerSecond));

    void Frames(int count)
    {
        for (int i = 0; i < count && !Engine.QuitRequested; i++)
        {
            Engine.Frame();
            // Clearing the fed touch and key after each frame means every fed input is seen for
            // exactly one frame.
            Input.Feed(null, null);
        }
    }

    void Touch(TouchPhase phase, float x, float y)
    {
        Input.Feed(new Touch { fingerId = 0, phase = phase, position = new Vector2(x, y) }, null);
        Frames(1);
    }

    // What a UI button does: calls a public method of the live component.
    void Click(string target, string argument)
    {
        string[] parts = target.Split('.');
        // A target such as Name.Method calls Method on the first live component whose class is
        // Name; with no dot the method name is empty and matches nothing.
        MonoBehaviour component = Engine.Live<MonoBehaviour>().FirstOrDefault(b => b.GetType().Name == parts[0]);
        MethodInfo method = component?.GetType().GetMethod(parts.Length > 1 ? parts[1] : "");
        if (method == null)
        {
            output.WriteLine("Nothing to click: " + target);
            return;
        }
        // Each int parameter gets the argument parsed as an integer, 0 when none was given; every
        // other parameter gets the argument string, or null.
        object[] args = method.GetParameters()
            .Select(p => p.ParameterType == typeof(int) ? (object)int.Parse(argument ?? "0") : argument).ToArray();
        try { method.Invoke(component, args); }
        catch (TargetInvocationException e) { output.WriteLine("Exception in " + target + ": " + e.InnerException); }
    }

    /// <summary>
    /// Prints the active UI tree under the root Canvas, the player's cube, and each platform whose
    /// right edge lies past the cube's left edge, left to right; with no active player, from stays
    /// at MinValue and every platform is listed.
    /// </summary>
    void Show()
    {
        Transform canvas = Engine.Live<Transform>().FirstOrDefault(t => t.name == "Canvas" && t.parent == null);
        if (canvas != null) ShowUI(canvas, 0);
        float from = float.MinValue;
        if (Player.current != null && Player.current.gameObject.activeInHierarchy)
        {
            Sliceable cube = Player.current.GetComponent<Sliceable>();
            output.WriteLine(string.Format(CultureInfo.InvariantCulture, "Cube: x {0:0.00}, width {1:0.00}, wearing {2}", cube.GetCurrentPosition(), cube.GetCurrentWidth(), (cube.texture ?? CubeSelection.current.GetCurrentTexture()).name));
            from = cube.GetCurrentPosition() - cube.GetCurrentWidth() / 2f;
        }
        var platforms = Engine.Live<BoxCollider>().Where(c => c.tag == "Platform")
            .Select(c => c.transform).Where(t => t.position.x + t.localScale.x / 2f > from).OrderBy(t => t.position.x)
            .Select(t => string.Format(CultureInfo.InvariantCulture, "{0:0.00} to {1:0.00}", t.position.x - t.localScale.x / 2f, t.position.x + t.localScale.x / 2f));
        output.WriteLine("Platforms ahead: " + string.Join(", ", platforms));
    }

    void ShowUI(Transform node, int depth)
    {
        Text text = node.GetComponent<Text>();
        Image image = node.GetComponent<Image>();
        bool dimmed = (text != null && text.color.a < 1f) || (image != null && image.color.a < 1f);
        output.WriteLine(new string(' ', depth * 2) + node.name + (text != null ? " \"" + text.text + "\"" : "") + (dimmed ? " (dimmed)" : ""));
        foreach (Transform child in node)
            if (child.gameObject.activeSelf) ShowUI(child, depth + 1);
    }
}
