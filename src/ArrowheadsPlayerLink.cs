/*
 * Local-side counterpart of ArrowHeadsPlayer, one for each local player. Awake
 * network-instantiates the networked player object and Start asks the master for a slot. Start
 * then loads persistent data and the customization profile, raising OnLocalPlayerJoinedAndLoaded
 * once the data is ready. On joining a room it rebuilds the networked object and re-requests its
 * previous slot, waiting until earlier local players have slots.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ArrowHeadsPlayerLink : Photon.PunBehaviour
{
    public ArrowHeadsPlayer m_ArrowHeadsPlayer;
    /// <summary>
    /// Reads the view from the networked player, fetching and caching it there if it is not yet
    /// set. Returns null when there is no networked player or no view.
    /// </summary>
    [HideInInspector]
    public PhotonView m_PhotonView
    {
        get
        {
            if (m_ArrowHeadsPlayer == null)
                return null;

            if (m_ArrowHeadsPlayer.m_PhotonView == null)
                m_ArrowHeadsPlayer.m_PhotonView = m_ArrowHeadsPlayer.GetComponent<PhotonView>();

            if (m_ArrowHeadsPlayer.m_PhotonView == null)
                return null;

            return m_ArrowHeadsPlayer.m_PhotonView;
        }
    }

    public PlayerSlot m_PlayerSlot;
    public PlayerActions m_PlayerActions;

    public PlayerInput m_Character
    {
        get
        {
            return m_PlayerSlot.m_Character;
        }
    }

    string p_PlayerName;

    /// <summary>
    /// Setting the name also renames this GameObject and copies the name to the networked player,
    /// which serializes it to other clients.
    /// </summary>
    public string m_PlayerName
    {
        get
        {
            return p_PlayerName;
        }
        set
        {
            p_PlayerName = value;
            gameObject.name = value;
            if (m_ArrowHeadsPlayer != null)
            {
                m_ArrowHeadsPlayer.m_PlayerName = value;
            }
        }
    }

    int custCode;
    /// <summary>
    /// The setter copies the code to the networked player so the next serialization sends it.
    /// </summary>
    public int customizationCode
    {
        get
        {
            return custCode;
        }
        set
        {
            custCode = value;
            if (m_ArrowHeadsPlayer != null)
            {
                m_ArrowHeadsPlayer.CustomizationCode = custCode;
            }
        }
    }

    [HideInInspector]
    public bool isPlaying;
    [HideInInspector]
    public bool playerPaid;
    [HideInInspector]
    public int m_UserId;

    bool playerDataLoaded = false;
    public bool customizationProfileLoaded = false;
    public bool initialCustomizationApplied = false;

    public delegate void ArrowHeadsPlayerAction(ArrowHeadsPlayerLink _player);
    public static event ArrowHeadsPlayerAction OnLocalPlayerJoinedAndLoaded;

    void Awake()
    {
        if (m_ArrowHeadsPlayer == null)
        {
            CreateArrowHeadsPlayer();
        }
    }

    /// <summary>
    /// m_UserId is taken from the slot index only if a slot is already assigned. It then selects
    /// both the platform profile name and the persistent data to load.
    /// </summary>
    void Start()
    {
        RPC_RequestPlayerSlot();

        if (m_PlayerSlot != null)
        {
            m_UserId = m_PlayerSlot.m_PlayerSlotIndex;
        }

        m_PlayerName = PlatformManager.instance.PlayerProfiles[m_UserId].m_Name;
        LoadPlayerData();

        UnityEngine.SceneManagement.SceneManager.activeSceneChanged += SceneManager_activeSceneChanged;
    }

    void Update()
    {
    }

    void OnDestroy()
    {
        UnityEngine.SceneManagement.SceneManager.activeSceneChanged -= SceneManager_activeSceneChanged;
        if (m_PlayerSlot != null)
        {
            m_PlayerSlot.ArrowHeadsPlayerLinkDestroyed();
        }
    }

    /// <summary>
    /// Entering the player lobby reconnects the character. Every scene change resets the ready
    /// flag, so players must ready up again.
    /// </summary>
    void SceneManager_activeSceneChanged(UnityEngine.SceneManagement.Scene arg0, UnityEngine.SceneManagement.Scene arg1)
    {
        if (GameFlow.isPlayerLobby)
        {
            RequestConnectToCharacter();
        }
        m_ArrowHeadsPlayer.m_Ready = false;
    }

    public void DestroyPlayer()
    {
        PlayerManager.instance.LocalPlayers.Remove(this);
        PhotonNetwork.Destroy(m_ArrowHeadsPlayer.gameObject);
        Destroy(gameObject);
    }

    #region Photon

    public override void OnJoinedRoom()
    {
        StartCoroutine(OnJoinedRoomCoroutine());

        
    }

    /// <summary>
    /// The slot index is captured before DisconnectPlayer. The WaitUntil checks rely on Unity's
    /// null comparison for destroyed objects, so the new object is created only after the old one
    /// is gone, and the index is set only once the new one exists.
    /// </summary>
    IEnumerator OnJoinedRoomCoroutine()
    {
        int preferredPlayerSlot = m_PlayerSlot.m_PlayerSlotIndex;
        m_PlayerSlot.DisconnectPlayer();

        if (m_ArrowHeadsPlayer != null)
        {
            Debug.LogWarning("Already have an ArrowHeadsPlayer!  Destroying it...", gameObject);
            PhotonNetwork.Destroy(m_ArrowHeadsPlayer.gameObject);
        }
        yield return new WaitUntil(() => m_ArrowHeadsPlayer == null);
        CreateArrowHeadsPlayer();
        yield return new WaitUntil(() => m_ArrowHeadsPlayer != null);
        m_ArrowHeadsPlayer.m_PlayerSlotIdx = preferredPlayerSlot;

        yield return new WaitWhile(NotMyTurn);
        RPC_RequestPlayerSlot();
    }

    /// <summary>
    /// Returns true while any local player listed before this one has no slot, so local players
    /// request slots one at a time in list order.
    /// </summary>
    bool NotMyTurn()
    {
        bool result = false;
        for (int i = 0; i < PlayerManager.instance.LocalPlayers.Count && PlayerManager.instance.LocalPlayers[i] != this; ++i)
        {
            if (PlayerManager.instance.LocalPlayers[i].m_PlayerSlot == null)
            {
                return true;
            }
        }
        return result;
    }

    void CreateArrowHeadsPlayer()
    {
        GameObject arrowHeadsPlayerObject;
        // Created through Photon so every client gets the networked object; the prefab is loaded
        // by this resource name.
        arrowHeadsPlayerObject = PhotonNetwork.Instantiate("Arrow Heads Player", Vector3.zero, Quaternion.identity, 0);
        m_ArrowHeadsPlayer = arrowHeadsPlayerObject.GetComponent<ArrowHeadsPlayer>();
        m_ArrowHeadsPlayer.m_ArrowHeadsPlayerLink = this;
        m_ArrowHeadsPlayer.m_PlayerName = m_PlayerName;
    }

    void RPC_RequestPlayerSlot()
    {
        if (m_PhotonView != null)
        {
            // Passes the local Photon player so the master can reply to this client alone.
            m_PhotonView.RPC("RequestPlayerSlot", PhotonTargets.MasterClient, PhotonNetwork.player);
        }
        else
        {
            Debug.LogError("Could not request a PlayerSlot, missing PhotonView.", gameObject);
        }
    }

    #endregion

    #region Persistant Data

    void LoadPlayerData()
    {
        PersistantData.NewPlayerJoined(m_UserId, PlayerDataLoaded);
    }

    /// <summary>
    /// The event fires after playerDataLoaded is set, so handlers already see DataLoaded() as true.
    /// </summary>
    void PlayerDataLoaded()
    {
        AchievementDataTracker.LoadStats(m_UserId);
        GetCustomizationCode();
        playerDataLoaded = true;
        if (OnLocalPlayerJoinedAndLoaded != null)
            OnLocalPlayerJoinedAndLoaded(this);
    }

    public bool DataLoaded()
    {
        return playerDataLoaded;
    }

    void GetCustomizationCode()
    {
        CustomizationProfileManager.GetProfile(m_UserId, CustomizationProfileLoaded);
    }

    /// <summary>
    /// If a slot already exists, customization is applied now; otherwise SetPlayerSlot applies it
    /// once the slot arrives. Either arrival order ends with customization applied.
    /// </summary>
    void CustomizationProfileLoaded(int ID, CustomizationProfile profile)
    {
        customizationCode = profile.GetLastSelectedLoadout();
        customizationProfileLoaded = true;
        if(m_PlayerSlot != null)
        {
            if(m_PlayerSlot.m_ArrowHeadsPlayer)
                m_PlayerSlot.m_ArrowHeadsPlayer.CustomizationCode = customizationCode;
            ApplyCustomization();
        }
    }

    /// <summary>
    /// initialCustomizationApplied is set whenever the slot has a character, even if that character
    /// has no CustomizationApplication.
    /// </summary>
    public void ApplyCustomization()
    {
        if (m_PlayerSlot.m_Character != null)
        {
            var custApp = m_PlayerSlot.m_Character.GetComponent<CustomizationApplication>();
            if (custApp)
            {
                custApp.ApplyCustomization();
            }
            initialCustomizationApplied = true;
        }
    }

    #endregion
    /// <summary>
    /// Connects only when this link has a slot and the game is in a map or the player lobby;
    /// otherwise it logs a message and does nothing.
    /// </summary>
    public void RequestConnectToCharacter()
    {
        Debug.Log(m_PlayerName + " requesting connection to a character...", gameObject);
        if (m_PlayerSlot != null)
        {
            Debug.Log(m_PlayerName + " has a PlayerSlot...", gameObject);
            if (GameFlow.isMap || GameFlow.isPlayerLobby)
            {
                Debug.Log("We're in a map or player lobby...");
                m_PlayerSlot.ConnectPlayerToCharacter();
            }
            else
            {
                Debug.LogWarning("We're not in a map or player lobby.  Request cancelled.");
            }
        }
        else
        {
            Debug.LogError(m_PlayerName + " does not have a PlayerSlot.  Request cancelled.", gameObject);
        }
    }
}
