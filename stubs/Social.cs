// Stand-in for Game Center behind Unity's Social API: a local player signs in (the answer is
// always true), each board keeps the best score reported to it, and showing the leaderboard writes
// the boards to the console. No network, no real sign-in.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        class LocalPlayer : ILocalUser
        {
            public bool authenticated { get; set; }
            public void Authenticate(Action<bool> callback) { authenticated = true; callback(true); }
        }

        static LocalPlayer player = new LocalPlayer();

        /// <summary>The best score reported to each board.</summary>
        public static readonly Dictionary<string, long> Boards = new Dictionary<string, long>();

        public static ILocalUser localUser => player;

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!player.authenticated) { callback(false); return; }
            if (!Boards.TryGetValue(board, out long best) || score > best) Boards[board] = score;
            callback(true);
        }

        public static void ShowLeaderboardUI()
        {
            Console.WriteLine("[Game Center] leaderboard");
            foreach (var b in Boards) Console.WriteLine("[Game Center] " + b.Key + ": " + b.Value);
        }

        internal static void Reset() { player = new LocalPlayer(); Boards.Clear(); }
    }
}
