// Stand-in for Photon PUN 1.x's Photon.PunBehaviour: a Photon.MonoBehaviour with the PUN callbacks as
// virtual methods (those the game overrides). PhotonNetwork calls them by name, as it does on any MonoBehaviour.
namespace Photon
{
    public class PunBehaviour : MonoBehaviour
    {
        public virtual void OnConnectedToMaster() { }

        public virtual void OnDisconnectedFromPhoton() { }

        public virtual void OnConnectionFail(DisconnectCause cause) { }

        public virtual void OnCreatedRoom() { }

        public virtual void OnJoinedRoom() { }

        public virtual void OnPhotonCreateRoomFailed(object[] codeAndMsg) { }

        public virtual void OnPhotonJoinRoomFailed(object[] codeAndMsg) { }

        public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg) { }

        public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
    }
}
