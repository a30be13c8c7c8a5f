// Stand-in for Photon PUN 1.x's NetworkingPeer (PhotonNetwork.networkingPeer): the connection's send queue.
public class NetworkingPeer
{
    /// <summary>Sends what is queued. Nothing ever is: offline mode sends nothing and no server can be reached.</summary>
    public bool SendOutgoingCommands()
    {
        return false;
    }
}
