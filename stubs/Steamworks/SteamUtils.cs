// Stand-in for Steamworks.NET's SteamUtils: the Steam client's UI language, the one the host set (SteamApps.SetLanguage).
namespace Steamworks
{
    public static class SteamUtils
    {
        public static string GetSteamUILanguage()
        {
            SteamAPI.TestIfAvailable();
            return SteamApps.s_Language;
        }
    }
}
