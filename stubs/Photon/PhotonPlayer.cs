// Stand-in for Photon PUN 1.x's PhotonPlayer: a player in a room. Here there is only the local one
// (PhotonNetwork.player): its ID is 1 inside an offline room and -1 outside rooms.
public class PhotonPlayer
{
    string m_NickName = string.Empty;

    internal PhotonPlayer(int id)
    {
        ID = id;
    }

    internal int ID { get; set; }

    public string NickName
    {
        get { return m_NickName; }
        set { m_NickName = value ?? string.Empty; }
    }

    public bool IsMasterClient
    {
        get
        {
            Room room = PhotonNetwork.room;
            return room != null && room.MasterClientId == ID;
        }
    }

    public override string ToString()
    {
        return "#" + ID.ToString("00") + " '" + NickName + "'";
    }
}
