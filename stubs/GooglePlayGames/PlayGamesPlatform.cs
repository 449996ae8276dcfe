// Stand-in for the Google Play Games plugin (GooglePlayGames): a sign-in stand-in that reaches no
// server. Authenticate always succeeds; achievements and scores are kept here and answered true
// while signed in, false after SignOut.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static bool DebugLogEnabled;
        public static PlayGamesPlatform Instance { get; internal set; }

        public readonly Dictionary<string, double> Achievements = new Dictionary<string, double>();
        public readonly Dictionary<string, long> Scores = new Dictionary<string, long>();
        public bool SignedIn { get; private set; }

        /// <summary>Makes the platform Social's active one.</summary>
        public static PlayGamesPlatform Activate()
        {
            if (Instance == null) Instance = new PlayGamesPlatform();
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser => this;

        public void Authenticate(Action<bool> callback)
        {
            SignedIn = true;
            Log("signed in");
            callback(true);
        }

        public void SignOut()
        {
            SignedIn = false;
            Log("signed out");
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (SignedIn) Achievements[achievementID] = Math.Max(progress, Achievements.TryGetValue(achievementID, out double p) ? p : 0);
            Log("achievement " + achievementID + " at " + progress + "%" + (SignedIn ? " reported" : " refused, signed out"));
            callback(SignedIn);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (SignedIn) Scores[board] = score;
            Log("score " + score + " on " + board + (SignedIn ? " reported" : " refused, signed out"));
            callback(SignedIn);
        }

        /// <summary>
        /// Writes each kept achievement to the log, whereas the real plugin opens its achievements
        /// screen.
        /// </summary>
        public void ShowAchievementsUI()
        {
            foreach (var a in Achievements) Debug.Log("Achievement " + a.Key + ": " + a.Value + "%");
        }

        /// <summary>
        /// Writes each kept score to the log, whereas the real plugin opens its leaderboard screen.
        /// </summary>
        public void ShowLeaderboardUI()
        {
            foreach (var s in Scores) Debug.Log("Leaderboard " + s.Key + ": " + s.Value);
        }

        static void Log(string what)
        {
            if (DebugLogEnabled) Debug.Log("Play Games: " + what);
        }
    }
}
