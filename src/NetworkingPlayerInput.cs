/*
 * Gates a PlayerInput on Photon ownership and a synced control flag: the owning client writes
 * isControlled into the serialized stream, other clients read it back, and Update allows input
 * only on the owner while connected and controlled.
 */
using UnityEngine;

public class NetworkingPlayerInput : Photon.PunBehaviour, IPunObservable
{
    // These are filled in at Start();
    [HideInInspector] public PhotonView m_photonView;
	
	[HideInInspector] public bool isControlled = false;
	
    private PlayerInput playerInput;

    void Start()
    {
        m_photonView = GetComponent<PhotonView>();
        playerInput = GetComponent<PlayerInput>();
    }

    void Update()
    {
        if (m_photonView.isMine && isControlled && PhotonNetwork.connected)
        {
            playerInput.canReceiveInput = true;
        }
        else
        {
            playerInput.canReceiveInput = false;
        }
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            stream.SendNext(isControlled);
        }
        else
        {
            // The cast relies on the writer having sent exactly one bool, matching the single
            // SendNext above.
            isControlled = (bool)stream.ReceiveNext();
        }
    }
}
