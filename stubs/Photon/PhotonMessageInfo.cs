// Stand-in for Photon PUN 1.x's PhotonMessageInfo: when an RPC or instantiation was sent (PhotonNetwork.time).
public struct PhotonMessageInfo
{
    readonly double m_Timestamp;

    public PhotonMessageInfo(double timestamp)
    {
        m_Timestamp = timestamp;
    }

    public double timestamp { get { return m_Timestamp; } }
}
