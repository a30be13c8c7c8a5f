// Stand-in for Photon PUN 1.x's PhotonTargets: who receives an RPC.
public enum PhotonTargets
{
    All,
    Others,
    MasterClient,
    AllBuffered,
    OthersBuffered,
    AllViaServer,
    AllBufferedViaServer
}
