// Stand-in for Steamworks.NET's SteamApps: the app's licence and language. The licence check always
// answers no: no licence can be had here. The language is the one the host sets (SetLanguage, no
// Steamworks.NET counterpart), "english" until then.
namespace Steamworks
{
    public static class SteamApps
    {
        internal static string s_Language = "english";

        /// <summary>Host side: the language the Steam client answers for the game and its UI.</summary>
        public static void SetLanguage(string language)
        {
            s_Language = language;
        }

        /// <summary>Whether the user owns the app. Always false.</summary>
        public static bool BIsSubscribed()
        {
            SteamAPI.TestIfAvailable();
            return false;
        }

        /// <summary>The language the user picked for the game in the Steam client: the host's.</summary>
        public static string GetCurrentGameLanguage()
        {
            SteamAPI.TestIfAvailable();
            return s_Language;
        }
    }
}
