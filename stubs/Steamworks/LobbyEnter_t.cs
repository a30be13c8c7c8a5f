// Stand-in for Steamworks.NET's LobbyEnter_t: the callback sent on entering a lobby.
namespace Steamworks
{
    public struct LobbyEnter_t
    {
        public ulong m_ulSteamIDLobby;
    }
}
