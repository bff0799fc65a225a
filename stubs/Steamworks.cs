// Stand-in for Steamworks.NET (namespace Steamworks): achievements, stats and leaderboard scores
// kept in memory for this run; it answers only from what was set.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamUserStats
    {
        private static readonly HashSet<string> s_achievements = new HashSet<string>();
        private static readonly Dictionary<string, int> s_stats = new Dictionary<string, int>();
        private static readonly Dictionary<string, int> s_scores = new Dictionary<string, int>();

        public static bool SetAchievement(string name)
        {
            s_achievements.Add(name);
            return true;
        }

        /// <summary>Always answers; achieved is whether it was set.</summary>
        public static bool GetAchievement(string name, out bool achieved)
        {
            achieved = s_achievements.Contains(name);
            return true;
        }

        public static bool SetStat(string name, int data)
        {
            s_stats[name] = data;
            return true;
        }

        /// <summary>False (data 0) for a stat never set.</summary>
        public static bool GetStat(string name, out int data) => s_stats.TryGetValue(name, out data);

        public static bool StoreStats() => true;

        /// <summary>Keeps the last score uploaded.</summary>
        public static bool UploadLeaderboardScore(string leaderboardName, int score)
        {
            s_scores[leaderboardName] = score;
            return true;
        }

        /// <summary>Forgets everything (for tests).</summary>
        public static void ResetAll()
        {
            s_achievements.Clear();
            s_stats.Clear();
            s_scores.Clear();
        }
    }
}
