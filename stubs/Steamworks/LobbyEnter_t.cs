// Stand-in for Steamworks.NET's LobbyEnter_t: the callback sent on entering a lobby, with the enter response
// (an EChatRoomEnterResponse value).
namespace Steamworks
{
    public struct LobbyEnter_t
    {
        public ulong m_ulSteamIDLobby;
        public uint m_EChatRoomEnterResponse;
    }

    public enum EChatRoomEnterResponse
    {
        k_EChatRoomEnterResponseSuccess = 1,
    }
}
