// Stand-in for Steamworks.NET's GameLobbyJoinRequested_t: the callback sent when the user accepts a lobby invite in the overlay.
namespace Steamworks
{
    public struct GameLobbyJoinRequested_t
    {
        public CSteamID m_steamIDLobby;
    }
}
