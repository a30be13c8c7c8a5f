// Stand-in for Photon PUN 1.x's RoomOptions: the settings a room is created with.
using ExitGames.Client.Photon;

public class RoomOptions
{
    public bool IsVisible = true;
    public byte MaxPlayers;
    public bool CleanupCacheOnLeave = true;
    public Hashtable CustomRoomProperties;
}
