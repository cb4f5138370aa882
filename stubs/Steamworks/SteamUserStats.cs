// Stand-in for Steamworks.NET's SteamUserStats and SteamApps (the Steam client is a service, not rebuilt): stats and
// achievements kept in SteamUserStats.json in the save folder (Application.persistentDataPath), written on StoreStats.
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
    public static class SteamUserStats
    {
        sealed class Data
        {
            public Dictionary<string, int> stats = new Dictionary<string, int>();
            public HashSet<string> achievements = new HashSet<string>();
        }
        static Data s_Data;

        // Application.StandInSetPaths calls it: the stats are read when first used after the host sets the save folder.
        internal static void Reload() { s_Data = null; }
        static Data D => s_Data ?? (s_Data = Application.StandInRead<Data>("SteamUserStats.json", "Steam stats") ?? new Data());

        // Every stat counts as defined for the app: one never set reads 0.
        public static bool GetStat(string pchName, out int pData)
        {
            D.stats.TryGetValue(pchName, out pData);
            return true;
        }

        public static bool SetStat(string pchName, int nData) { D.stats[pchName] = nData; return true; }

        public static bool SetAchievement(string pchName) { D.achievements.Add(pchName); return true; }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = D.achievements.Contains(pchName);
            return true;
        }

        public static bool ResetAllStats(bool bAchievementsToo)
        {
            D.stats.Clear();
            if (bAchievementsToo) D.achievements.Clear();
            return true;
        }

        public static bool StoreStats() { return Application.StandInWrite("SteamUserStats.json", D, "Steam stats"); }

        // Reads the stored stats again, dropping what was set and not stored.
        public static bool RequestCurrentStats() { Reload(); return true; }
    }

    public static class SteamApps
    {
        public static string GetCurrentGameLanguage() { return "english"; }
    }
}
