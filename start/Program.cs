/*
 * Sets the invariant culture so numbers print and parse with a dot, starts a GameServer whose Url
 * becomes the API address and, only when an ad config file was given, the ad config URL, then
 * boots the scene and feeds console lines to CommandRunner until input ends or Run returns false.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

// The start: does the engine's part for the game. dotnet run --project start [-- --prefs FILE] [--ad-config FILE]
public static class Program
{
    public static int Main(string[] args)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        string adConfig = null;
        // Arguments are read in pairs, so a lone trailing argument is ignored and an unknown flag
        // exits with code 2.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--prefs") PlayerPrefs.FileName = args[i + 1];
            else if (args[i] == "--ad-config") adConfig = File.ReadAllText(args[i + 1]);
            else
            {
                Console.Error.WriteLine("usage: dotnet run --project start [-- --prefs FILE] [--ad-config FILE]");
                return 2;
            }
        }

        using var server = new GameServer(adConfig);
        GameSettings.API_URL = server.Url;
        GameScene.Register(adConfig == null ? null : server.Url);
        var runner = new CommandRunner(Console.Out);
        runner.Boot();
        string line;
        while ((line = Console.ReadLine()) != null && runner.Run(line)) { }
        Engine.Quit();
        return 0;
    }
}
