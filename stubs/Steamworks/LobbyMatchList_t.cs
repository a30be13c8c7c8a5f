// Stand-in for Steamworks.NET's LobbyMatchList_t: the result of SteamMatchmaking.RequestLobbyList.
namespace Steamworks
{
    public struct LobbyMatchList_t
    {
        public uint m_nLobbiesMatching;
    }
}
