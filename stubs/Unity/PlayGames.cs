// Stand-in for the sign-in service (GooglePlayGames): a local player that signs in and out; reported
// achievements and scores are recorded, and the achievements and leaderboard screens, which the host
// shows, list what was recorded. Also the plugin types that src/GooglePlayGames uses.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesLocalUser
    {
        public bool authenticated { get; internal set; }
    }

    public class PlayGamesPlatform
    {
        static PlayGamesPlatform instance;

        public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }
        internal static void Reset() { instance = null; }

        public readonly PlayGamesLocalUser localUser = new PlayGamesLocalUser();
        public readonly Dictionary<string, double> Achievements = new Dictionary<string, double>();
        public readonly Dictionary<string, long> Scores = new Dictionary<string, long>();

        /// <summary>
        /// Sign-in always succeeds here, and the callback runs before Authenticate returns; the
        /// real plugin goes through a sign-in flow that can fail.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            localUser.authenticated = true;
            callback(true);
        }

        public void SignOut() { localUser.authenticated = false; }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Achievements[achievementID] = progress;
            Engine.Events.Add("Google Play: achievement " + achievementID + " reported at " + progress + "%");
            callback(true);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Scores[board] = score;
            callback(true);
        }

        public void ShowAchievementsUI()
        {
            Engine.Events.Add("Google Play achievements screen: " + List(Achievements.Select(a => a.Key + " " + a.Value + "%")));
        }

        public void ShowLeaderboardUI()
        {
            Engine.Events.Add("Google Play leaderboards screen: " + List(Scores.Select(s => s.Key + " " + s.Value)));
        }

        static string List(IEnumerable<string> items) { return items.Any() ? string.Join(", ", items) : "(none)"; }
    }
}

namespace GooglePlayGames.BasicApi
{
    public interface OnStateLoadedListener { }

    public interface AppStateClient
    {
        void LoadState(int slot, OnStateLoadedListener listener);
        void UpdateState(int slot, byte[] data, OnStateLoadedListener listener);
    }
}

namespace GooglePlayGames.OurUtils
{
    public static class Misc
    {
        public static T CheckNotNull<T>(T value)
        {
            if (value == null) throw new ArgumentNullException();
            return value;
        }
    }
}
