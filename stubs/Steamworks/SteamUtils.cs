// Stand-in for Steamworks.NET's SteamUtils: the Steam client's UI language.
namespace Steamworks
{
    public static class SteamUtils
    {
        public static string GetSteamUILanguage()
        {
            SteamAPI.TestIfAvailable();
            return "english";
        }
    }
}
