// Part of the Steamworks stand-in (no Steamworks.NET counterpart): clears its statics when the engine resets.
namespace UnityEngine
{
    internal static partial class PlayerLoop
    {
        static partial void ResetSteam()
        {
            Steamworks.SteamAPI.Reset();
            Steamworks.SteamUserStats.Reset();
            SteamManager.ResetInstance();
            Steamworks.SteamApps.s_Language = "english";
        }
    }
}
