// Stand-in for Steamworks.NET's SteamFriends: the user's persona and the overlay (which is never shown here).
using System;

namespace Steamworks
{
    public static class SteamFriends
    {
        /// <summary>The signed-in user's display name: the local account's user name.</summary>
        public static string GetPersonaName()
        {
            SteamAPI.TestIfAvailable();
            string name = Environment.UserName;
            return string.IsNullOrEmpty(name) ? "Player" : name;
        }

        /// <summary>Opens the overlay's invite dialog. There is no overlay here, so nothing is shown.</summary>
        public static void ActivateGameOverlayInviteDialog(CSteamID steamIDLobby)
        {
            SteamAPI.TestIfAvailable();
        }
    }
}
