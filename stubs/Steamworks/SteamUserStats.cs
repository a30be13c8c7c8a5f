// Stand-in for Steamworks.NET's SteamUserStats: the user's stats and achievements, kept in memory
// (there is no Steam backend or stats schema here). A stat takes the type of its first SetStat; reading
// or writing it as the other type fails, as in Steam.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamUserStats
    {
        static readonly Dictionary<string, int> s_IntStats = new Dictionary<string, int>();
        static readonly Dictionary<string, float> s_FloatStats = new Dictionary<string, float>();
        static readonly HashSet<string> s_Achieved = new HashSet<string>();

        /// <summary>Asks for a user's stats; the local ones are already at hand.</summary>
        public static SteamAPICall_t RequestUserStats(CSteamID steamIDUser)
        {
            SteamAPI.TestIfAvailable();
            return new SteamAPICall_t();
        }

        /// <summary>Sends the changed stats and achievements to Steam: they are kept here.</summary>
        public static bool StoreStats()
        {
            SteamAPI.TestIfAvailable();
            return true;
        }

        public static bool GetUserStat(CSteamID steamIDUser, string pchName, out int pData)
        {
            SteamAPI.TestIfAvailable();
            pData = 0;
            return !string.IsNullOrEmpty(pchName) && s_IntStats.TryGetValue(pchName, out pData);
        }

        public static bool GetUserStat(CSteamID steamIDUser, string pchName, out float pData)
        {
            SteamAPI.TestIfAvailable();
            pData = 0f;
            return !string.IsNullOrEmpty(pchName) && s_FloatStats.TryGetValue(pchName, out pData);
        }

        public static bool SetStat(string pchName, int nData)
        {
            SteamAPI.TestIfAvailable();
            if (string.IsNullOrEmpty(pchName) || s_FloatStats.ContainsKey(pchName))
                return false;
            s_IntStats[pchName] = nData;
            return true;
        }

        public static bool SetStat(string pchName, float fData)
        {
            SteamAPI.TestIfAvailable();
            if (string.IsNullOrEmpty(pchName) || s_IntStats.ContainsKey(pchName))
                return false;
            s_FloatStats[pchName] = fData;
            return true;
        }

        public static bool SetAchievement(string pchName)
        {
            SteamAPI.TestIfAvailable();
            if (string.IsNullOrEmpty(pchName))
                return false;
            s_Achieved.Add(pchName);
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            SteamAPI.TestIfAvailable();
            pbAchieved = !string.IsNullOrEmpty(pchName) && s_Achieved.Contains(pchName);
            return !string.IsNullOrEmpty(pchName);
        }

        public static bool ResetAllStats(bool bAchievementsToo)
        {
            SteamAPI.TestIfAvailable();
            s_IntStats.Clear();
            s_FloatStats.Clear();
            if (bAchievementsToo)
                s_Achieved.Clear();
            return true;
        }

        internal static void Reset()
        {
            s_IntStats.Clear();
            s_FloatStats.Clear();
            s_Achieved.Clear();
        }
    }
}
