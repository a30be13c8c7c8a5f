/*
 * Networked player object that carries each player's ready flag, scene-loaded flag, name, slot
 * index and customization code, kept in sync through Photon serialization. Slots are handed out by
 * the master client: the local link sends RequestPlayerSlot to the master, which reserves an open
 * slot and replies with SetPlayerSlot, after which slot, link and player refer to each other.
 * Later slot changes travel in the serialized stream, where the master and the other clients apply
 * different acceptance rules. The same object relays flop moves and power-up spawns to all clients
 * through server-routed RPCs.
 */
using UnityEngine;


public class ArrowHeadsPlayer : Photon.MonoBehaviour, IPunObservable
{
    [HideInInspector]
    public PhotonView m_PhotonView;
    public ArrowHeadsPlayerLink m_ArrowHeadsPlayerLink;
    /// <summary>
    /// -1 means no slot, and the m_PlayerSlot getter returns null for any negative index.
    /// </summary>
    public int m_PlayerSlotIdx = -1;
    public string m_PlayerName;
    /// <summary>
    /// Holds the last code applied or sent, and is compared against incoming codes so customization
    /// is reapplied only when the code changes.
    /// </summary>
    public int CustomizationCode = -1;
    public bool m_Ready;
    public bool m_SceneLoaded;
    [HideInInspector]
    public PlayerFlopController currentFlopController;

    public PlayerSlot m_PlayerSlot
    {
        get
        {
            if (m_PlayerSlotIdx < 0)
            {
                return null;
            }
            return PlayerManager.instance.PlayerSlots[m_PlayerSlotIdx];
        }
    }

    void Awake()
    {
        m_PhotonView = GetComponent<PhotonView>();
    }

    /// <summary>
    /// Frees the slot when this object goes away, hiding the slot's character and clearing the
    /// slot's reference to this player.
    /// </summary>
    void OnDestroy()
    {
        if (m_PlayerSlot != null)
        {
            m_PlayerSlot.SetCharacterActive(false);
            m_PlayerSlot.SetArrowHeadsPlayer(null);
        }
    }

    /// <summary>
    /// Writes five values in a fixed order that the read branch consumes in the same order, so
    /// adding a field means changing both branches. Each read is guarded by currentItem &lt; Count,
    /// so a shorter stream leaves the remaining fields at their old values.
    /// </summary>
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            stream.SendNext(m_Ready);
            stream.SendNext(m_SceneLoaded);
            stream.SendNext(m_PlayerName);
            // An open slot is sent as -1, the same value used for having no slot.
            if (m_PlayerSlot != null && !m_PlayerSlot.m_Open)
            {
                stream.SendNext(m_PlayerSlot.m_PlayerSlotIndex);
            }
            else
            {
                stream.SendNext(-1);
            }
            if (m_ArrowHeadsPlayerLink != null)
            {
                stream.SendNext(m_ArrowHeadsPlayerLink.customizationCode);
                // Keeps the local copy equal to what was sent, so later comparisons in
                // UpdateNetworkedCustomization match on the owner.
                CustomizationCode = m_ArrowHeadsPlayerLink.customizationCode;
            }
            else
            {
                stream.SendNext(0);
            }
        }
        else
        {
            if (stream.currentItem < stream.Count)
            {
                m_Ready = (bool)stream.ReceiveNext();
            }
            if (stream.currentItem < stream.Count)
            {
                m_SceneLoaded = (bool)stream.ReceiveNext();
            }
            if (stream.currentItem < stream.Count)
            {
                m_PlayerName = (string)stream.ReceiveNext();
            }
            if (stream.currentItem < stream.Count)
            {
                int playerSlotIdx = (int)stream.ReceiveNext();
                if (playerSlotIdx != -1)
                {
                    // The master takes a client's index only if it differs from the current one,
                    // the slot is not open, and the slot has no player assigned. Other clients
                    // take the master's index only when that slot is still open locally.
                    if (PhotonNetwork.isMasterClient)
                    {
                        //We are master, accept requests from the client to switch a player slot.
                        if (playerSlotIdx != m_PlayerSlotIdx && !PlayerManager.instance.PlayerSlots[playerSlotIdx].m_Open && PlayerManager.instance.PlayerSlots[playerSlotIdx].m_ArrowHeadsPlayer == null)
                        {
                            //New slot
                            m_PlayerSlotIdx = playerSlotIdx;
                            PlayerManager.instance.PlayerSlots[m_PlayerSlotIdx].SetArrowHeadsPlayer(this);
                            PlayerManager.instance.PlayerSlots[m_PlayerSlotIdx].SetCharacterActive(true);
                        }
                    }
                    else
                    {
                        //We are not the master, accept commands from the master client to switch a player slot
                        if (playerSlotIdx != m_PlayerSlotIdx && PlayerManager.instance.PlayerSlots[playerSlotIdx].m_Open)
                        {
                            //New slot
                            m_PlayerSlotIdx = playerSlotIdx;
                            PlayerManager.instance.PlayerSlots[m_PlayerSlotIdx].SetArrowHeadsPlayer(this);
                            PlayerManager.instance.PlayerSlots[m_PlayerSlotIdx].SetCharacterActive(true);
                        }
                    }

                }
                else
                {
                    // -1 clears the index but leaves the previous slot's links untouched.
                    m_PlayerSlotIdx = playerSlotIdx;
                }
            }
            if (stream.currentItem < stream.Count)
            {
                int networkedCustCode = (int)stream.ReceiveNext();
                UpdateNetworkedCustomization(networkedCustCode);
            }
        }
    }

    /// <summary>
    /// Acts only when the slot has a character and the code differs from the stored one. The stored
    /// code is updated before applying, so repeated identical codes do nothing.
    /// </summary>
    private void UpdateNetworkedCustomization(int networkedPlayerCustCode)
    {
        if (m_PlayerSlot != null && m_PlayerSlot.m_Character != null)
        {
            if (networkedPlayerCustCode != CustomizationCode)
            {
                CustomizationCode = networkedPlayerCustCode;
                var custApp = m_PlayerSlot.m_Character.GetComponent<CustomizationApplication>();
                if (custApp)
                {
                    custApp.ApplyCustomization (CustomizationCode, m_PlayerSlot.m_Character.playerNumber);
                }
            }
        }
    }

    [PunRPC]
    void RequestPlayerSlot(PhotonPlayer requester)
    {
        Debug.Log(requester.NickName + " is requesting a PlayerSlot...");
        if (PhotonNetwork.isMasterClient)
        {
            Debug.Log("I'm MasterClient, searching for an open PlayerSlot...");
            //First look for an open agent slot
            int openPlayerSlot = -1;
            {
                if (m_PlayerSlotIdx >= 0 && PlayerManager.instance.PlayerSlots[m_PlayerSlotIdx].m_Open)
                {
                    openPlayerSlot = m_PlayerSlotIdx;
                }
                else
                {
                    for (int i = 0; i < PlayerManager.instance.PlayerSlots.Length; ++i)
                    {
                        if (PlayerManager.instance.PlayerSlots[i].m_Open)
                        {
                            openPlayerSlot = i;
                            break;
                        }
                    }
                }
            }
            if (openPlayerSlot != -1)
            {
                Debug.Log("Found an open PlayerSlot.  Finished request.");
                if (m_PhotonView == null)
                {
                    m_PhotonView = GetComponent<PhotonView>();
                }
                //Remove this slot from consideration for the next player that we add to this game
                PlayerManager.instance.PlayerSlots[openPlayerSlot].SetReserved(true);
                // The slot was reserved just before this call, so a following request does not
                // pick it again; the reply goes only to the requesting player.
                m_PhotonView.RPC("SetPlayerSlot", requester, openPlayerSlot);
            }
            else
            {
                Debug.LogWarning("Did not find an open PlayerSlot.  Request declined.");
            }
        }
    }

    [PunRPC]
    void SetPlayerSlot(int playerSlotIdx)
    {
        m_PlayerSlotIdx = playerSlotIdx;

        m_ArrowHeadsPlayerLink.m_PlayerSlot = PlayerManager.instance.PlayerSlots[playerSlotIdx];
        m_ArrowHeadsPlayerLink.m_PlayerSlot.SetArrowHeadsPlayer(this);
        m_PlayerSlot.SetArrowHeadsPlayerLink(m_ArrowHeadsPlayerLink);
        CustomizationCode = m_ArrowHeadsPlayerLink.customizationCode;
        //Load character
        m_ArrowHeadsPlayerLink.RequestConnectToCharacter();

        if(photonView.isMine && m_ArrowHeadsPlayerLink.customizationProfileLoaded)
            m_ArrowHeadsPlayerLink.ApplyCustomization();
    }

    #region FLOP

    /// <summary>
    /// Send networked flop message, only do so if photonView is mine
    /// </summary>
    public void SendFlopMessage(Vector3 start, Vector3 force, float chargePercentage)
    {
        // Only the owner sends. AllViaServer routes the message back to the sender too, so every
        // client, including the owner, applies the flop from the same RPC.
        if (m_PhotonView.isMine)
        {
            m_PhotonView.RPC("RPC_FlopMessage", PhotonTargets.AllViaServer, start, force, chargePercentage);
        }
    }

    [PunRPC]
    void RPC_FlopMessage(Vector3 start, Vector3 force, float chargePercentage)
    {
        // Flops that arrive while no controller is attached are dropped.
        if (currentFlopController)
        {
            currentFlopController.ReceiveFlopMessage(start, force, chargePercentage);
        }
    }

    #endregion

    //Thats the spawning hook for the power ups!
    public void SpawnPowerUpPrefab(PowerUpPrefabType powerUpPrefab, Vector3 targetPos)
    {
        // The enum is sent as an int and cast back on receipt. Every client receives it and spawns
        // its own local copy.
        m_PhotonView.RPC("RPC_SpawnPrefab", PhotonTargets.AllViaServer, (int)powerUpPrefab, targetPos);
    }

    [PunRPC]
    void RPC_SpawnPrefab(int prefabType, Vector3 targetPos)
    {
        PowerUpPrefabType powerUpPrefab = (PowerUpPrefabType)prefabType;
        GameObject prefab = PowerUpPrefabTracker.GetPrefab(powerUpPrefab);

        if (prefab)
        {
            GameObject instance = Instantiate(prefab, targetPos, Quaternion.identity);
            IClaimable claimObj = instance.GetComponent<IClaimable>();
            if (claimObj != null)
            {
                // Claims with the slot index plus one, so slot 0 claims as 1 and a player with no
                // slot (-1) claims as 0.
                claimObj.Claim(m_PlayerSlotIdx + 1);
            }

            ISpawnEffect[] spawnEffects = instance.GetComponents<ISpawnEffect>();
            // Every ISpawnEffect on the instance gets OnSpawn once, after the claim.
            if(spawnEffects.Length > 0)
            {
                for (int i = 0; i < spawnEffects.Length; i++)
                {
                    spawnEffects[i].OnSpawn();
                }
            }
        }
    }
}
