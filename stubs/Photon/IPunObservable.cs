// Stand-in for Photon PUN 1.x's IPunObservable: a component whose state a PhotonView streams.
public interface IPunObservable
{
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}
