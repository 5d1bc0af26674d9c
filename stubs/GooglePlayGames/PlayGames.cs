// Stand-in for the sign-in and leaderboard service's Unity plug-in (GooglePlayGames): sign-in
// answers with a setting, and the leaderboards are kept in memory.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        static readonly PlayGamesPlatform instance = new PlayGamesPlatform();
        readonly Dictionary<string, long> best = new Dictionary<string, long>();

        public ILocalUser localUser { get; } = new LocalUser();

        public static void Activate()
        {
            Social.Active = instance;
        }

        // Keeps each leaderboard's best score.
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            best[board] = Math.Max(score, best.TryGetValue(board, out long old) ? old : 0);
            callback(true);
        }

        public void ShowLeaderboardUI()
        {
            foreach (KeyValuePair<string, long> board in best)
            {
                Console.WriteLine("Leaderboard " + board.Key + ": best " + board.Value);
            }
            Console.WriteLine("Leaderboard shown");
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class LocalUser : ILocalUser
    {
        // Stand-in setting: the player's answer to every sign-in request.
        public static bool signsIn = true;

        public void Authenticate(Action<bool> callback)
        {
            Console.WriteLine("Sign-in asked: " + (signsIn ? "signed in" : "declined"));
            callback(signsIn);
        }
    }
}
