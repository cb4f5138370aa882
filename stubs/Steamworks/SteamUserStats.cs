// Stand-in for Steamworks.NET's SteamUserStats and SteamApps (the Steam client is a service, not rebuilt): stats and
// achievements kept in SteamUserStats.json in the save folder (Application.persistentDataPath), written on StoreStats.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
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
        static string FilePath => Path.Combine(Application.persistentDataPath, "SteamUserStats.json");

        // Application.StandInSetPaths calls it: the stats are read when first used after the host sets the save folder.
        internal static void Reload() { s_Data = null; }
        static Data D
        {
            get
            {
                if (s_Data != null) return s_Data;
                try { s_Data = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Data>(File.ReadAllText(FilePath)) : null; }
                catch (Exception e) { Debug.LogWarning("Steam stats file unreadable: " + e.Message); }
                return s_Data ?? (s_Data = new Data());
            }
        }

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

        public static bool StoreStats()
        {
            try
            {
                Directory.CreateDirectory(Application.persistentDataPath);
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(D, Formatting.Indented));
                return true;
            }
            catch (Exception e) { Debug.LogWarning("Steam stats could not be stored: " + e.Message); return false; }
        }

        // Reads the stored stats again, dropping what was set and not stored.
        public static bool RequestCurrentStats() { Reload(); return true; }
    }

    public static class SteamApps
    {
        public static string GetCurrentGameLanguage() { return "english"; }
    }
}
