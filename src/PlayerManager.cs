/*
 * Keeps the four player slots for a session and exposes them through a static instance, so other
 * code can read player objects and playing state by number. Awake numbers the slots and starts
 * loading the customization dictionary, and OnEnable registers the instance and a scene-change
 * handler that turns character death on or off. LateUpdate recounts linked, ready and local
 * players every frame and, in a networked room, caps room size by the local player count. On maps,
 * the master client builds one random int and sends it by RPC so every client shuffles the four
 * spawn positions the same way.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class PlayerManager : MonoBehaviour {
    public List<ArrowHeadsPlayerLink> LocalPlayers;
    /// <summary>
    /// Exactly four slots are created here; the accessors, the positions shuffle and the 1 to 4
    /// player numbers all assume this count.
    /// </summary>
    public PlayerSlot[] PlayerSlots = new PlayerSlot[] {
        new PlayerSlot(),
        new PlayerSlot(),
        new PlayerSlot(),
        new PlayerSlot() };

    /// <summary>
    /// Written each LateUpdate and read statically, so the value reflects the previous LateUpdate
    /// until the next one runs.
    /// </summary>
    public static int numberOfPlayersPlaying = 0;
    public static int numberOfLocalArrowHeadsPlayers = 0;

    // Debug Variables
    public int debugNumberOfPlayersPlaying = 0;
    /// <summary>
    /// Counts slots whose link's player has m_Ready set, recomputed every LateUpdate.
    /// </summary>
    public int numberOfPlayersReady = 0;

    [HideInInspector]
    public PhotonView m_PhotonView;

    /// <summary>
    /// Set only by the first PlayerManager to be enabled; a later one leaves this pointing at the
    /// first.
    /// </summary>
    public static PlayerManager instance = null;

    #region Player Accessors
    /// <summary>
    /// Each accessor reads the static instance, so it only works after some PlayerManager has run
    /// OnEnable.
    /// </summary>
    public static GameObject player1 { get { return instance.PlayerSlots[0].m_Character.gameObject; } }
    public static GameObject player2 { get { return instance.PlayerSlots[1].m_Character.gameObject; } }
    public static GameObject player3 { get { return instance.PlayerSlots[2].m_Character.gameObject; } }
    public static GameObject player4 { get { return instance.PlayerSlots[3].m_Character.gameObject; } }

    /// <summary>
    /// A slot counts as playing when it holds an ArrowHeadsPlayer, not merely a link.
    /// </summary>
    public static bool player1IsPlaying { get { return instance.PlayerSlots[0].m_ArrowHeadsPlayer != null; } }
    public static bool player2IsPlaying { get { return instance.PlayerSlots[1].m_ArrowHeadsPlayer != null; } }
    public static bool player3IsPlaying { get { return instance.PlayerSlots[2].m_ArrowHeadsPlayer != null; } }
    public static bool player4IsPlaying { get { return instance.PlayerSlots[3].m_ArrowHeadsPlayer != null; } }
    #endregion

    private void Awake()
    {
        m_PhotonView = GetComponent<PhotonView>();

        // Set player slot indices.
        for (int i = 0; i < PlayerSlots.Length; ++i)
        {
            // Gives each slot its own array index, 0 to 3, before anything else uses the slots.
            PlayerSlots[i].SetPlayerSlotIndex(i);
        }

        StartCoroutine(CustomizationDictionaryLoad());
    }

    private void OnEnable () {
	    if (instance == null) {
		    instance = this;
	    }

        // Removing before adding keeps the handler registered once even if OnEnable runs
        // repeatedly.
        UnityEngine.SceneManagement.SceneManager.activeSceneChanged -= OnSceneChanged;
	    UnityEngine.SceneManagement.SceneManager.activeSceneChanged += OnSceneChanged;
        }

	private void OnDisable() {
		UnityEngine.SceneManagement.SceneManager.activeSceneChanged -= OnSceneChanged;
	}

	private void OnSceneChanged(UnityEngine.SceneManagement.Scene scene1, UnityEngine.SceneManagement.Scene scene2)
	{
		// Any other kind of scene leaves the current canDie settings unchanged.
		if (GameFlow.isPlayerLobby|| GameFlow.isMap)
		{
			DealWithPlayers();
		}
	}

    public void SetPlayerPositions()
    {
        if (GameFlow.isMap)
        {
            if (PhotonNetwork.isMasterClient)
            {
                // Each byte is drawn from 0 to 3, so each one is a valid slot index for the swap
                // in RandomizePlayerPositions.
                byte[] bytes = new byte[4];
                for (int i = 0; i < bytes.Length; i++)
                {
                    // We don't need a perfectly even random, so Unity's Random is enough for our bytes.
                    bytes[i] = (byte)UnityEngine.Random.Range(0, bytes.Length);
                }

                // Packs the four bytes into one int so a single RPC argument carries the whole
                // shuffle.
                int randomSet = BitConverter.ToInt32(bytes, 0);
                // AllViaServer also delivers the call back to the master, so every client, sender
                // included, applies the same shuffle.
                m_PhotonView.RPC("RandomizePlayerPositions", PhotonTargets.AllViaServer, randomSet);
            }
        }
    }

    void Update() {
	    debugNumberOfPlayersPlaying = numberOfPlayersPlaying;
    }

    void LateUpdate() {
	    int readyArrowHeadsPlayers = 0;
	    int numberOfArrowHeadsPlayers = 0;
	    int localArrowHeadsPlayers = 0;

	    foreach (PlayerSlot playerSlot in PlayerSlots) {
		    if (playerSlot.m_ArrowHeadsPlayerLink != null) {
			    numberOfArrowHeadsPlayers++;
			    if (playerSlot.m_ArrowHeadsPlayerLink.m_ArrowHeadsPlayer != null && playerSlot.m_ArrowHeadsPlayerLink.m_ArrowHeadsPlayer.m_Ready) {
				    readyArrowHeadsPlayers++;
			    }
			    if (playerSlot.m_ArrowHeadsPlayerLink.m_PhotonView != null && playerSlot.m_ArrowHeadsPlayerLink.m_PhotonView.isMine) {
				    localArrowHeadsPlayers++;
			    }
		    }
	    }

	    // A bool's hash code is 1 for true and 0 for false, so the sum is the number of playing
	    // slots, from 0 to 4.
	    numberOfPlayersPlaying = player1IsPlaying.GetHashCode() + player2IsPlaying.GetHashCode() + player3IsPlaying.GetHashCode() + player4IsPlaying.GetHashCode();
	    numberOfPlayersReady = readyArrowHeadsPlayers;
	    numberOfLocalArrowHeadsPlayers = localArrowHeadsPlayers;

	    // Only with more than one local player; with 2 local players MaxPlayers becomes 4 - 1 = 3,
	    // with 3 it becomes 2.
	    if (!PhotonNetwork.offlineMode && PhotonNetwork.inRoom && numberOfLocalArrowHeadsPlayers > 1) {
		    PhotonNetwork.room.MaxPlayers = 4 - (numberOfLocalArrowHeadsPlayers-1);
	    }
	}

	public void DealWithPlayers()
	{
		// Lobby characters are made unkillable and map characters killable, for player numbers 1
		// through 4.
		if (GameFlow.isPlayerLobby)
		{
			SetPlayerCanDie(1, false);
			SetPlayerCanDie(2, false);
			SetPlayerCanDie(3, false);
			SetPlayerCanDie(4, false);
		}
		else if (GameFlow.isMap)
		{
			SetPlayerCanDie(1, true);
			SetPlayerCanDie(2, true);
			SetPlayerCanDie(3, true);
			SetPlayerCanDie(4, true);
		}
	}

    #region Reset Players

    public void ResetPlayers()
    {
        // Iterates over a copy so the loop is not affected if LocalPlayers changes while
        // DestroyPlayer runs.
        List<ArrowHeadsPlayerLink> toDestroy = new List<ArrowHeadsPlayerLink>(LocalPlayers);
        foreach(ArrowHeadsPlayerLink player in toDestroy)
        {
            player.DestroyPlayer();
        }

        // Second, destroy player slot links manually.
        // Both of these should never trigger, but we'll check just to be sure.
        foreach(PlayerSlot slot in PlayerSlots)
        {
            if(slot.m_ArrowHeadsPlayerLink != null)
            {
                // Unity's Destroy takes effect at the end of the frame, so the slot still
                // references the link until then.
                Destroy(slot.m_ArrowHeadsPlayerLink.gameObject);
            }
        }
        Debug.Log("Ran ResetPlayers().", this);
    }
    #endregion

    #region Character Toggles
    public void SetPlayerCanDie(int _playerNumber, bool _canDie)
    {
        // Player numbers are 1-based, so 1 maps to slot 0; slots without a character are skipped.
        if (PlayerSlots[_playerNumber - 1].m_Character != null)
        {
            PlayerSlots[_playerNumber - 1].m_Character.GetComponent<DeathManager>().canDie = _canDie;
        }
    }

    [PunRPC]
    public void RandomizePlayerPositions(int randomSet)
    {
        Debug.Log("SET PLAYER POSITIONS");
        // Turns the int back into the four bytes the master drew, each one a swap target from 0 to
        // 3.
        byte[] bytes = BitConverter.GetBytes(randomSet);
        Vector3[] initialPositions = new Vector3[] {
            PlayerSlots[0].m_Character.transform.position,
            PlayerSlots[1].m_Character.transform.position,
            PlayerSlots[2].m_Character.transform.position,
            PlayerSlots[3].m_Character.transform.position
        };

        // Swaps entry i with entry bytes[i] in order; with positions A,B,C,D and bytes 2,0,3,1 the
        // result is B,A,D,C.
        for (int i = 0; i < initialPositions.Length; i++)
        {
            // Swap the positions
            Vector3 temp = initialPositions[i];
            int randomIndex = bytes[i];
            initialPositions[i] = initialPositions[randomIndex];
            initialPositions[randomIndex] = temp;
        }

        PlayerSlots[0].m_Character.transform.position = initialPositions[0];
        PlayerSlots[1].m_Character.transform.position = initialPositions[1];
        PlayerSlots[2].m_Character.transform.position = initialPositions[2];
        PlayerSlots[3].m_Character.transform.position = initialPositions[3];
    }
    #endregion

    #region Static GetPlayer Functions
    /// <summary>
    /// Matches the character's own playerNumber, not the slot index, and returns null when no
    /// character has that number.
    /// </summary>
    public PlayerSlot GetSlotByPlayerNumber(int playerNumber)
    {
        for (int i = 0; i < PlayerSlots.Length; ++i)
        {
            if (PlayerSlots[i].m_Character != null &&
                PlayerSlots[i].m_Character.playerNumber == playerNumber)
            {
                return PlayerSlots[i];
            }
        }
        return null;
    }
    public static bool PlayerIsPlaying(int playerNumber)
    {
        switch (playerNumber)
        {
            case 1:
                return player1IsPlaying;
            case 2:
                return player2IsPlaying;
            case 3:
                return player3IsPlaying;
            case 4:
                return player4IsPlaying;
            // Out-of-range numbers log an error and fall through to return false.
            default:
                Debug.LogError("Invalid Player Number");
                break;
        }
        return false;
    }

    public static GameObject GetPlayerByNumber(int playerNumber)
    {
        switch (playerNumber)
        {
            case 1:
                return player1;
            case 2:
                return player2;
            case 3:
                return player3;
            case 4:
                return player4;
            default:
                Debug.LogError("No Player by number " + playerNumber);
                break;
        }
        return null;
    }
    #endregion

    IEnumerator CustomizationDictionaryLoad()
    {
        // With a null request nothing is loaded and the coroutine ends at once.
        var request = CustomizationDictionary.LoadCustomizationDictionaryAsync();
        if (request != null)
        {
            // Polls once per frame until the async load finishes, then hands the finished request
            // to the dictionary.
            while (!request.isDone)
            {
                yield return null;
            }
            CustomizationDictionary.CustomizationDictionaryLoaded(request);
        }
    }
}
