// Stand-in for Photon PUN 1.x's GameObject extensions (GetPhotonViewsInChildren).
using UnityEngine;

public static class PhotonExtensions
{
    /// <summary>Every PhotonView on the object and its children, inactive ones too.</summary>
    public static PhotonView[] GetPhotonViewsInChildren(this GameObject go)
    {
        return go.GetComponentsInChildren<PhotonView>(true);
    }
}
