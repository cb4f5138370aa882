// Stand-in for Steamworks.NET's SteamUserStats and SteamApps (the Steam client is a service, not rebuilt): stats and achievements kept in memory.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamUserStats
    {
        static readonly Dictionary<string, int> stats = new Dictionary<string, int>();
        static readonly HashSet<string> achievements = new HashSet<string>();

        // Every stat counts as defined for the app: one never set reads 0.
        public static bool GetStat(string pchName, out int pData)
        {
            stats.TryGetValue(pchName, out pData);
            return true;
        }

        public static bool SetStat(string pchName, int nData) { stats[pchName] = nData; return true; }

        public static bool SetAchievement(string pchName) { achievements.Add(pchName); return true; }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = achievements.Contains(pchName);
            return true;
        }

        public static bool ResetAllStats(bool bAchievementsToo)
        {
            stats.Clear();
            if (bAchievementsToo) achievements.Clear();
            return true;
        }

        public static bool StoreStats() { return true; }

        public static bool RequestCurrentStats() { return true; }
    }

    public static class SteamApps
    {
        public static string GetCurrentGameLanguage() { return "english"; }
    }
}
