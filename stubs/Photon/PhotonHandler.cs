// Stand-in for Photon PUN 1.x's PhotonHandler: the hidden "PhotonMono" object that services the
// connection each frame (here: lets a pending connection attempt fail).
using UnityEngine;

internal sealed class PhotonHandler : Component
{
    internal override void OnEngineUpdate()
    {
        PhotonNetwork.Service();
    }
}
