// Stand-in for sign-in and leaderboards (UnityEngine.Social, UnityEngine.SocialPlatforms and
// GooglePlayGames), which can't be had here: the machine's user signs in at once, each board keeps
// the best score reported to it, and asking for a board's UI prints it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
        string id { get; }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        sealed class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }
            public string id => Environment.UserName;

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                Debug.Log("Signed in as " + id);
                callback(true);
            }
        }

        static readonly Dictionary<string, long> boards = new Dictionary<string, long>();
        public static ILocalUser localUser { get; private set; } = new LocalUser();

        /// <summary>
        /// Not part of the real Social class: it signs the user out and clears every board.
        /// </summary>
        internal static void Reset()
        {
            localUser = new LocalUser();
            boards.Clear();
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!boards.TryGetValue(board, out long best) || score > best) boards[board] = score;
            callback(true);
        }

        public static void ShowLeaderboardUI()
        {
            foreach (string board in boards.Keys.ToList()) ShowBoard(board);
        }

        internal static void ShowBoard(string board) =>
            Debug.Log("Leaderboard " + board + ": " + (boards.TryGetValue(board, out long best) ? localUser.id + " " + best : "no scores"));
    }
}

namespace GooglePlayGames.BasicApi
{
    public sealed class PlayGamesClientConfiguration
    {
        public sealed class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames
{
    public sealed class PlayGamesPlatform
    {
        public static bool DebugLogEnabled;
        public static PlayGamesPlatform Instance { get; private set; }
        public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration configuration) => Instance = new PlayGamesPlatform();
        /// <summary>
        /// Does nothing here, while the real Activate makes Play Games the platform behind Social.
        /// </summary>
        public static void Activate() { }
        public void ShowLeaderboardUI(string leaderboardId) => UnityEngine.Social.ShowBoard(leaderboardId);
    }
}
