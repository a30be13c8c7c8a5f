// Stand-in for Photon PUN 1.x's TypedLobby: the lobby a room is listed in. The game only passes null
// (PhotonNetwork.CreateRoom(name, options, null)), so it has no members here.
public class TypedLobby
{
}
