// Stand-in for Photon PUN 1.x's PhotonView: the network identity of a GameObject, with its owner and RPCs.
// A view placed in a scene (added while building the scene) gets a scene view ID in Awake, as the editor
// would give it; PhotonNetwork.Instantiate gives the views of what it creates IDs of the local player.
using System;
using System.Collections.Generic;
using UnityEngine;

public class PhotonView : Photon.MonoBehaviour
{
    static int s_LastSceneViewID;

    [NonSerialized] int m_ViewID;
    [NonSerialized] internal int ownerId;
    [NonSerialized] internal int creatorActorNr;
    [NonSerialized] internal int instantiationId;

    public List<Component> ObservedComponents = new List<Component>();

    void Awake()
    {
        if (m_ViewID == 0)
            m_ViewID = ++s_LastSceneViewID;
    }

    public int viewID
    {
        get { return m_ViewID; }
        set { m_ViewID = value; }
    }

    /// <summary>A view that belongs to the room (placed in the scene), not to a player.</summary>
    public bool isSceneView { get { return creatorActorNr == 0; } }

    /// <summary>The player who owns the view; null for scene views.</summary>
    public PhotonPlayer owner { get { return PhotonNetwork.FindPlayer(ownerId); } }

    /// <summary>
    /// True when the local player owns the view, or when the view's owner is not in the room and this
    /// client is the master client (so scene views are the master's).
    /// </summary>
    public bool isMine
    {
        get
        {
            return ownerId == PhotonNetwork.player.ID || (PhotonNetwork.FindPlayer(ownerId) == null && PhotonNetwork.isMasterClient);
        }
    }

    /// <summary>
    /// Asks the owner to hand the view over. No other player is ever in the room here, so no owner
    /// answers and nothing changes.
    /// </summary>
    public void RequestOwnership()
    {
    }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        PhotonNetwork.RPC(this, methodName, target, parameters);
    }

    public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
    {
        PhotonNetwork.RPC(this, methodName, targetPlayer, parameters);
    }

    public static PhotonView Get(Component component)
    {
        return component.GetComponent<PhotonView>();
    }

    public override string ToString()
    {
        return "View " + viewID + " on " + (gameObject != null ? gameObject.name : "(destroyed)");
    }

    internal static void ResetSceneViewIDs()
    {
        s_LastSceneViewID = 0;
    }
}
