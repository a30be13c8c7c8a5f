// Stand-in for Steamworks.NET's SteamMatchmaking: Steam lobbies. Lobbies live on Steam's servers, which
// cannot be reached here: CreateLobby, JoinLobby and RequestLobbyList answer with an I/O failure
// (bIOFailure = true, no lobby ID) on a later SteamAPI.RunCallbacks, this client is in no lobby, and the
// lobby getters answer nothing (no owner, empty data, no lobbies).
namespace Steamworks
{
    public static class SteamMatchmaking
    {
        public static SteamAPICall_t CreateLobby(ELobbyType eLobbyType, int cMaxMembers)
        {
            SteamAPI.TestIfAvailable();
            return SteamAPI.PostCallResult(new LobbyCreated_t(), true);
        }

        public static SteamAPICall_t JoinLobby(CSteamID steamIDLobby)
        {
            SteamAPI.TestIfAvailable();
            return SteamAPI.PostCallResult(new LobbyEnter_t(), true);
        }

        public static void LeaveLobby(CSteamID steamIDLobby)
        {
            SteamAPI.TestIfAvailable();
        }

        public static SteamAPICall_t RequestLobbyList()
        {
            SteamAPI.TestIfAvailable();
            return SteamAPI.PostCallResult(new LobbyMatchList_t(), true);
        }

        public static void AddRequestLobbyListDistanceFilter(ELobbyDistanceFilter eLobbyDistanceFilter)
        {
            SteamAPI.TestIfAvailable();
        }

        public static void AddRequestLobbyListNumericalFilter(string pchKeyToMatch, int nValueToMatch, ELobbyComparison eComparisonType)
        {
            SteamAPI.TestIfAvailable();
        }

        public static void AddRequestLobbyListStringFilter(string pchKeyToMatch, string pchValueToMatch, ELobbyComparison eComparisonType)
        {
            SteamAPI.TestIfAvailable();
        }

        public static void AddRequestLobbyListResultCountFilter(int cMaxResults)
        {
            SteamAPI.TestIfAvailable();
        }

        /// <summary>The lobby at that index of the last lobby list: there never is one.</summary>
        public static CSteamID GetLobbyByIndex(int iLobby)
        {
            SteamAPI.TestIfAvailable();
            return new CSteamID();
        }

        /// <summary>The lobby's owner, known only for a lobby this client is in: none here.</summary>
        public static CSteamID GetLobbyOwner(CSteamID steamIDLobby)
        {
            SteamAPI.TestIfAvailable();
            return new CSteamID();
        }

        public static string GetLobbyData(CSteamID steamIDLobby, string pchKey)
        {
            SteamAPI.TestIfAvailable();
            return string.Empty;
        }

        /// <summary>Only the owner of a lobby it is in may set its data: this client is in none.</summary>
        public static bool SetLobbyData(CSteamID steamIDLobby, string pchKey, string pchValue)
        {
            SteamAPI.TestIfAvailable();
            return false;
        }

        public static bool SetLobbyType(CSteamID steamIDLobby, ELobbyType eLobbyType)
        {
            SteamAPI.TestIfAvailable();
            return false;
        }

        public static bool SetLobbyJoinable(CSteamID steamIDLobby, bool bLobbyJoinable)
        {
            SteamAPI.TestIfAvailable();
            return false;
        }
    }
}
