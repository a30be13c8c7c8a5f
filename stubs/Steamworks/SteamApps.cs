// Stand-in for Steamworks.NET's SteamApps: the app's licence and language. The licence check always
// answers no: no licence can be had here.
namespace Steamworks
{
    public static class SteamApps
    {
        /// <summary>Whether the user owns the app. Always false.</summary>
        public static bool BIsSubscribed()
        {
            SteamAPI.TestIfAvailable();
            return false;
        }

        /// <summary>The language the user picked for the game in the Steam client (the client's default).</summary>
        public static string GetCurrentGameLanguage()
        {
            SteamAPI.TestIfAvailable();
            return "english";
        }
    }
}
