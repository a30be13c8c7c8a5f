// Stand-in for Photon PUN 1.x's ConnectionState: the state of the connection to Photon.
public enum ConnectionState
{
    Disconnected,
    Connecting,
    Connected
}
