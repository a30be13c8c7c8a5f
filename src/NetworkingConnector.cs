using System.Collections;
using System.Collections.Generic;
using Steamworks;
using UnityEngine;

		
/// <summary>
/// Logs the player into Photon and SteamWorks servers with a username and allow matching making and Steam invites.
/// </summary>
public class NetworkingConnector : Photon.PunBehaviour
{
		
	
	// Used for getting a reference to this class from other classes.
	public static NetworkingConnector instance;

	/// <summary>
	/// Sent to Photon as the app version and stored as Steam lobby data, so only clients with the
	/// same string are matched or listed.
	/// </summary>
	[HideInInspector]
	public string gameVersion = "STEAM-006";

	public PhotonLogLevel logLevel = PhotonLogLevel.Informational;

	private RoomOptions PrivateRoomOptions;

	/// <summary>
	/// Photon disconnect causes in this list send the player back to the Player Lobby state; any
	/// other cause goes to the main menu.
	/// </summary>
	private List<DisconnectCause> reasonsToGoToPlayerLobby = new List<DisconnectCause>
	{
		DisconnectCause.DisconnectByServerLogic, DisconnectCause.DisconnectByServerTimeout,
		DisconnectCause.DisconnectByClientTimeout, DisconnectCause.Exception, DisconnectCause.InternalReceiveException,
		DisconnectCause.SecurityExceptionOnConnect
	};

	// Room Properties (custom properties that need to be available after entering a matching making room)
	private ExitGames.Client.Photon.Hashtable ExpectedRoomProperties;
	// For custom property usage, see: http://doc.exitgames.com/photon-server/Photon-Cloud-Web-Services#Operations
	private const string RP_PLATFORM = "PLATFORM";
	private const string RP_PLATFORM_PC = "PC";
	private const string RP_PLATFORM_STEAM = "STEAM";
	private const string RP_PLATFORM_XBOXONE = "XBOX ONE";
	private const string RP_PLATFORM_PS4 = "PS4";
	private const string RP_OPENSLOTS = "OPEN SLOTS";
	
	
	/// <summary>
	/// Default nicknames; Awake adds a number from 0 to 98, e.g. "Sam 42", so names can repeat
	/// across clients.
	/// </summary>
	private string[] tempPlayerNames = { "Alex", "Robin", "Sam", "Jordan", "Casey", "Taylor" };
	
	public string playerName = "Morgan";
	
	
	// Called first.
	void Awake()
	{
		// Only the first instance is kept as the static reference; a second one logs an error but
		// still runs Awake and its coroutines.
		if (instance == null)
		{
			instance = this;
		}
		else
		{
			Debug.LogError("A NetworkingConnector already exists!", gameObject);
		}
		
		
		PhotonNetwork.logLevel = logLevel;
		// The lobby is not needed, because matchmaking goes through Steam lobbies and rooms are
		// joined by name.
		PhotonNetwork.autoJoinLobby = false;
		PhotonNetwork.autoCleanUpPlayerObjects = true;
		PhotonNetwork.automaticallySyncScene = false;
		PhotonNetwork.sendRate = 60;
		PhotonNetwork.sendRateOnSerialize = 60;
		PhotonNetwork.playerName = tempPlayerNames[Random.Range(0, tempPlayerNames.Length)] + " " + Random.Range(0, 99);

		playerName = PhotonNetwork.playerName;
		
		ExpectedRoomProperties = new ExitGames.Client.Photon.Hashtable();
		ExpectedRoomProperties.Add(RP_PLATFORM, RP_PLATFORM_STEAM);

		PrivateRoomOptions = new RoomOptions();

		PrivateRoomOptions.CleanupCacheOnLeave = true;
		PrivateRoomOptions.MaxPlayers = 4;
		// Rooms stay hidden from Photon's room list; other clients can only reach them through the
		// room name stored in the Steam lobby.
		PrivateRoomOptions.IsVisible = false;
		// The same hashtable is shared by every room created with these options.
		PrivateRoomOptions.CustomRoomProperties = ExpectedRoomProperties;
		
		// The game begins offline; each Steam callback registration coroutine waits until Steam is
		// initialized.
		StartCoroutine(PlayOffline());
		StartCoroutine(InitializeJoinLobbyRequestedCallback());
		StartCoroutine(InitializeLobbyMatchListCallResult());
		StartCoroutine(InitializeLobbyCreatedCallResult());
	}
	
	public bool searching { get; private set; }
	
	private void Update ()
	{
		if (SteamManager.Initialized)
		{
			// Only the lobby owner can write lobby data, so the player count is published only
			// while this client owns the lobby. It is rewritten every frame.
			if (m_SteamIDLobby.m_SteamID != 0 && SteamMatchmaking.GetLobbyOwner(m_SteamIDLobby) == SteamUser.GetSteamID())
			{
				// Search filters compare on this value, so it must stay a plain integer string.
				SteamMatchmaking.SetLobbyData(m_SteamIDLobby, STEAMLOBBY_NUMBEROFPLAYERSPLAYING, PlayerManager.numberOfPlayersPlaying.ToString());	
			}
		}
	}

	private bool search = false;
	
	public IEnumerator PlayOffline()
	{
		Debug.Log("Starting PlayOffline coroutine... (Time: " + Time.time + "s)");

		// Clearing both flags ends any FindMeARoom loop and allows a new match list request later.
		search = false;
		searching = false;
		
		if (MessageDisplayer.CurrentMessage != null)
		{
			// Closes any message still waiting for a result before the state changes.
			MessageDisplayer.CurrentMessage.result = "forced result";
		}

		
		if (SteamManager.Initialized)
		{
			if (m_SteamIDLobby.m_SteamID != 0)
			{
				// The Steam lobby is left, but the stored lobby ID is not reset here.
				SteamMatchmaking.LeaveLobby(m_SteamIDLobby);		
			}	
		}

		
		if (PhotonNetwork.inRoom)
		{
			Debug.Log("In a room, leaving it now...");			
			PhotonNetwork.LeaveRoom();
			
			// The room must be fully left before disconnecting; otherwise the offline room could
			// be created while still inside an online room.
			yield return new WaitUntil(() => !PhotonNetwork.inRoom);
		}
		
		if (PhotonNetwork.connected)
		{
			Debug.Log("Connected to PUN, disconnecting now...");			
			PhotonNetwork.Disconnect();
			
			yield return new WaitUntil(() => PhotonNetwork.connectionState == ConnectionState.Disconnected);
		}
	
		// Offline mode can be turned on only while disconnected, which is why it waits for
		// Disconnected first.
		PhotonNetwork.offlineMode = true;
		
		yield return new WaitUntil(() => PhotonNetwork.connectedAndReady == true);
		
		// Even offline play runs inside a room, so networked objects work the same way in both
		// modes.
		PhotonNetwork.CreateRoom("Offline room", PrivateRoomOptions, null);
		
		yield return new WaitUntil(() => PhotonNetwork.inRoom == true);

		Debug.Log("Finished PlayOffline coroutine. (Time: " + Time.time + "s)");
		
		MatchmakingNotification.HideAll();
	}

	public IEnumerator PlayOnline()
	{
		Debug.Log("Starting PlayOnline coroutine... (Time: " + Time.time + "s)");
		
		MatchmakingNotification.ShowNotification();
		MatchmakingNotification.UpdateConnectionStatus(LocalizationDictionary.GetTextFromKey("connectingSteam"));

		if (!SteamManager.Initialized)
		{
			OnConnectionToSteamFailed();
			yield break;
		}
		else
		{
			MatchmakingNotification.UpdateConnectionStatus(LocalizationDictionary.GetTextFromKey("connectedSteam"));
		}
		
		// Create the STEAM lobby so we can setup a room name (if we are located in the Player Lobby)
		yield return StartCoroutine(CreateSteamLobby(ELobbyType.k_ELobbyTypePrivate));

		if (PhotonNetwork.inRoom)
		{
			Debug.Log("In a room, leaving it now...");			
			PhotonNetwork.LeaveRoom();
			
			yield return new WaitUntil(() => !PhotonNetwork.inRoom);
		}
		
		PhotonNetwork.offlineMode = false;
		
		MatchmakingNotification.UpdateConnectionStatus(LocalizationDictionary.GetTextFromKey("connectingServers"));
		PhotonNetwork.ConnectUsingSettings(gameVersion);

		yield return new WaitUntil(() => PhotonNetwork.connectedAndReady == true);

		// Adding Time.time makes names unique per call, e.g. "Sam 42 12.5's room".
		PhotonNetwork.CreateRoom(playerName + " " + Time.time + "'s room", PrivateRoomOptions, null);
		
		yield return new WaitUntil(() => PhotonNetwork.inRoom == true);
		
		// Wait until the steam lobby has been created (if we are located in the Player Lobby)
		yield return new WaitUntil(() => !(m_SteamIDLobby.m_SteamID == 0));

		// This is the link that invited or matched players read to find the Photon room.
		SteamMatchmaking.SetLobbyData(m_SteamIDLobby, STEAMLOBBY_PHOTONROOMNAME, PhotonNetwork.room.Name);
		
		MatchmakingNotification.UpdateConnectionStatus(LocalizationDictionary.GetTextFromKey("connectedServers"));
		// Leaves the "connected" status on screen for two seconds.
		yield return new WaitForSeconds(2);
		
		Debug.Log("Finished PlayOnline coroutine. (Time: " + Time.time + "s)");
	}

	public IEnumerator InviteFriends()
	{
		if (PhotonNetwork.offlineMode)
		{
			yield return StartCoroutine(PlayOnline());
		}

		if (m_SteamIDLobby.m_SteamID != 0)
		{
			SteamFriends.ActivateGameOverlayInviteDialog(m_SteamIDLobby);			
		}
		else
		{
			MessageDisplayer.QueueMessage(new Message(LocalizationDictionary.GetTextFromKey("steamInviteFail"), Message.Location.Middle, Message.Duration.One));
		}
	}
	

	public IEnumerator FindMeARoom()
	{		
		Debug.Log("Started FindMeARoom coroutine. (Time: " + Time.time + "s)");

		if (PhotonNetwork.offlineMode)
		{
			yield return StartCoroutine(PlayOnline());
		}

		// This value is never read below.
		int playerCount = PhotonNetwork.countOfPlayers;
		if (playerCount > 0)
			playerCount = playerCount - 1;
		
		MatchmakingNotification.ShowNotification();
		MatchmakingNotification.UpdateConnectionStatus(LocalizationDictionary.GetTextFromKey("searchingGames"));
		
		search = true;

		if (m_SteamIDLobby.m_SteamID != 0)
		{
			// Making the lobby public lets other searchers find it while this client searches too.
			SteamMatchmaking.SetLobbyType(m_SteamIDLobby, ELobbyType.k_ELobbyTypePublic);			
		}
		
		// The search continues while no remote player has joined, and stops once one does or
		// search is cleared.
		while (PlayerManager.numberOfPlayersPlaying == PlayerManager.numberOfLocalArrowHeadsPlayers && search)
		{
			if (!searching)
			{
				searching = true;
				StartCoroutine(RequestLobbyMatchList());
				// Waits five seconds between match list requests; OnLobbyMatchList clears
				// searching when nothing usable is found.
				yield return new WaitForSeconds(5.0f);
			}

			yield return null;
		}
		
		search = false;
		
		Debug.Log("Finished FindMeARoom coroutine. (Time: " + Time.time + "s)");
	}

	public IEnumerator FillMyRoom()
	{
		Debug.Log("Started FillMyRoom coroutine. (Time: " + Time.time + "s)");

		if (PhotonNetwork.offlineMode)
		{
			yield return StartCoroutine(PlayOnline());
		}
	
		MatchmakingNotification.ShowNotification();
		MatchmakingNotification.UpdateConnectionStatus(LocalizationDictionary.GetTextFromKey("makePublic"));

		if (m_SteamIDLobby.m_SteamID != 0)
		{
			SteamMatchmaking.SetLobbyType(m_SteamIDLobby, ELobbyType.k_ELobbyTypePublic);	
		}

		MatchmakingNotification.UpdateConnectionStatus(LocalizationDictionary.GetTextFromKey("isPublic"));
		MatchmakingNotification.UpdateConnectionStatus(LocalizationDictionary.GetTextFromKey("searchingHostStart"));
		
		Debug.Log("Completed FillMyRoom coroutine. (Time: " + Time.time + "s)");
	}
	
	public override void OnConnectedToMaster()
	{		
		Debug.Log("OnConnectedToMaster() was called by PUN.");
	}
	
	public override void OnDisconnectedFromPhoton()
	{
		Debug.LogWarning("OnDisconnectedFromPhoton() was called by PUN.");
		
		// Stops any connect or join coroutine in progress so it cannot compete with the fallback
		// to offline play.
		StopAllCoroutines();
		
		search = false;
		searching = false;
		
		MessageDisplayer.QueueMessage(new Message(LocalizationDictionary.GetTextFromKey("lostConnection"), Message.Location.Middle, Message.Duration.Two));

		StartCoroutine(PlayOffline());
	}
	

	public override void OnPhotonRandomJoinFailed(object[] codeAndMsg)
	{
		Debug.Log("OnPhotonRandomJoinFailed() was called by PUN. No random room available, so we create one.\nCalling: PhotonNetwork.JoinOrCreateRoom( null, PublicRoomOptions, null );");
	}
	
	
	public override void OnJoinedRoom()
	{
		Debug.Log("OnJoinedRoom() called by PUN. Now this client is in a room.");
		
		ArrowTracker.ResetTrackingIDs();
	}
	
	public override void OnPhotonJoinRoomFailed(object[] codeAndMsg)
	{
		Debug.LogWarning("OnPhotonJoinRoomFailed() called by PUN!");

		MessageDisplayer.QueueMessage(new Message(LocalizationDictionary.GetTextFromKey("gameConnectFail"), Message.Location.Middle, Message.Duration.Two));

		StopAllCoroutines();
		
		search = false;
		searching = false;
	
		StartCoroutine(PlayOffline());
	}
	
	
	public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
	{
		Debug.Log(newPlayer.NickName + " has joined!");
		
		MatchmakingNotification.UpdateConnectionStatus(LocalizationDictionary.GetTextFromKey("searchingHostStart"));
		
		// Four is the room and lobby capacity, so at this count the matchmaking notification is
		// hidden.
		if (PlayerManager.numberOfPlayersPlaying == 4)
		{
			MatchmakingNotification.HideAll();
		}

		// Tracking IDs are reset whenever the set of players in the room changes.
		ArrowTracker.ResetTrackingIDs();
	}
	

	public override void OnCreatedRoom()
	{
		Debug.Log("OnCreatedRoom() called by PUN. Now this client is in a room.");
	}
	
	
	public override void OnPhotonCreateRoomFailed(object[] codeAndMsg)
	{
		Debug.Log("OnPhotonCreateRoomFailed() called by PUN.  Going to try again.");
		
		// We try again until we get a private and offline room.
		PhotonNetwork.CreateRoom(playerName + " " + Time.time + "'s room", PrivateRoomOptions, null);
	}
	
	
	public override void OnConnectionFail(DisconnectCause cause)
	{
		Debug.Log("OnConnectionFail() was called by PUN. Connection to Photon failed after it was established.");
	
		// Both branches stop coroutines and clear the search flags; they differ only in which
		// animator state they play.
		if (reasonsToGoToPlayerLobby.Contains(cause))
		{
			StopAllCoroutines();

			search = false;
			searching = false;
		
			Debug.Log("Going back to Player Lobby.");
			GameFlow.animator.Play("Testing Arena Mode");		
		}
		else
		{
			StopAllCoroutines();

			search = false;
			searching = false;
		
			Debug.Log("Going back to Main Menu.");
			GameFlow.animator.Play("To Choose Game Mode");
		}
	}
	
	private void OnConnectionToSteamFailed() // OnConnectionFailed was taken already; used the same name and found this out the hard way...
	{
		Debug.LogWarning("OnConnectionToSteamFailed() called!");
		
		StopAllCoroutines();
		
		MessageDisplayer.QueueMessage(new Message(LocalizationDictionary.GetTextFromKey("steamConnectFail") + System.Environment.NewLine + LocalizationDictionary.GetTextFromKey("onlineUnavailable"), Message.Location.Middle, Message.Duration.Three));
		
		StartCoroutine(PlayOffline());
	}


		
	/// <summary>
	/// STEAMWORKS CODE
	/// </summary>
	

	// SteamMatchmaking Lobby variables
	private const string STEAMLOBBY_PHOTONROOMNAME = "Photon Room Name";
	private const string STEAMLOBBY_NUMBEROFPLAYERSPLAYING = "Number of Players Playing";
	private const string STEAMLOBBY_GAMEVERSION = "Game Version";

	private CallResult<LobbyCreated_t> m_LobbyCreated;
	protected Callback<GameLobbyJoinRequested_t> m_JoinLobbyRequested; // Another Steam user tries to join this lobby
	protected Callback<LobbyEnter_t> m_LobbyEntered; // Triggered when we join a lobby
	private CallResult<LobbyMatchList_t> m_LobbyMatchList; // Called when we get a list of SteamMatchmaking lobby's
	public CSteamID m_SteamIDLobby { get; private set; } // The lobby we are connected to.
	
	/// <summary>
	/// Registered only by JoinSteamLobbyAndPUNRoom; an ID of 0 or an unsuccessful response means
	/// the enter failed, the stored lobby is left unset and play returns offline.
	/// </summary>
	private void OnLobbyEntered(LobbyEnter_t pResult)
	{
        // pResult.SteamIDLobby - the new lobby.
		// pResult.ChatPermissions - permissions of the current user
		// pResult.EChatRoomEnterResponse - response for this lobby join.

		if (pResult.m_ulSteamIDLobby == 0 || pResult.m_EChatRoomEnterResponse != (uint)EChatRoomEnterResponse.k_EChatRoomEnterResponseSuccess)
		{
			Debug.LogError("There was an error entering a Steam Lobby.");
			StopAllCoroutines();
			MessageDisplayer.QueueMessage(new Message(LocalizationDictionary.GetTextFromKey("gameConnectFail"), Message.Location.Middle, Message.Duration.Two));
			StartCoroutine(PlayOffline());
			return;
		}

		m_SteamIDLobby = new CSteamID(pResult.m_ulSteamIDLobby);

		Debug.Log("Entered a Steam Lobby.");
	}
	
	
	
	public void SetSteamLobbyJoinable(bool joinable)
	{
		if (m_SteamIDLobby.m_SteamID != 0 && SteamMatchmaking.GetLobbyOwner(m_SteamIDLobby) == SteamUser.GetSteamID())
		{
			SteamMatchmaking.SetLobbyJoinable(m_SteamIDLobby, joinable);
		}
	}


	IEnumerator InitializeLobbyCreatedCallResult()
	{
		yield return new WaitUntil(() => SteamManager.Initialized);
		
		m_LobbyCreated = CallResult<LobbyCreated_t>.Create(OnLobbyCreated);
	}
	
	private void OnLobbyCreated(LobbyCreated_t pResult, bool bIOFailure)
	{
		// pResult.m_eResult - check for k_EResultOK.
		// pResult.m_ulSteamIDLobby - the new lobby (if EResult is OK).
		
		if (pResult.m_ulSteamIDLobby == 0 || bIOFailure) // Extra debugging check.
		{
			Debug.LogError("There was an error creating the Steam Lobby.");
			return;
		}
		
		m_SteamIDLobby = new CSteamID(pResult.m_ulSteamIDLobby);
	
		// Searches filter on this key, so this lobby is found only by clients using the same
		// gameVersion.
		SteamMatchmaking.SetLobbyData(m_SteamIDLobby, STEAMLOBBY_GAMEVERSION, gameVersion);


		Debug.Log("Steam Lobby ID is " + m_SteamIDLobby.m_SteamID);
	}
	
	
	IEnumerator CreateSteamLobby(ELobbyType lobbyType)
	{
		if (m_LobbyCreated == null)
		{	
			yield return StartCoroutine(InitializeLobbyCreatedCallResult());
		}
		
		// Lobbies are created with room for four players.
		SteamAPICall_t handle = SteamMatchmaking.CreateLobby(lobbyType, 4);
		// The result arrives through OnLobbyCreated; this coroutine does not wait for it.
		m_LobbyCreated.Set(handle);
	}


	IEnumerator InitializeJoinLobbyRequestedCallback()
	{
		yield return new WaitUntil(() => SteamManager.Initialized);
		
		m_JoinLobbyRequested = Callback<GameLobbyJoinRequested_t>.Create(OnGameLobbyJoinRequested);
	}
	
	private void OnGameLobbyJoinRequested(GameLobbyJoinRequested_t pCallback)
	{
		// pLobbyEntered.m_CSteamIDLobby - Lobby id
		// You have the option to match the steamID of the invitee [pCallback.m_steamIDFriend] to a lobby name
		// to determine the appropriate lobby to join with your game.
		
		if (pCallback.m_steamIDLobby.m_SteamID == 0)
		{
			Debug.LogError("Error recieving the Steam Lobby ID from the invite.");
			return;
		}
		
		Debug.Log("Recieved invite to Steam Lobby ID: " + pCallback.m_steamIDLobby.m_SteamID + ". Going to try joining it.");
		
		StartCoroutine(JoinSteamLobbyAndPUNRoom(pCallback.m_steamIDLobby));
	}	
	
	public IEnumerator JoinSteamLobbyAndPUNRoom(CSteamID steamLobby)
	{
		if (PhotonNetwork.offlineMode)
		{
			yield return StartCoroutine(PlayOnline());
		}
		
		if (m_SteamIDLobby.m_SteamID != 0)
		{
			SteamMatchmaking.LeaveLobby(m_SteamIDLobby);		
		}
		
		// The ID is reset so the wait below ends only when OnLobbyEntered stores the new lobby.
		m_SteamIDLobby = new CSteamID();

		m_LobbyEntered = Callback<LobbyEnter_t>.Create(OnLobbyEntered);
		
		// Try to join the lobby from the values we passed into steam via the invite.
		SteamMatchmaking.JoinLobby(steamLobby);
		
		// Wait until we actually join the lobby.
		yield return new WaitUntil(() => !(m_SteamIDLobby.m_SteamID == 0));
		
		// Set us to the Player Lobby.
		// (NOTE: If we are already in, like returning from a game, this just makes sure we play the animation.)
		if (!GameFlow.animator.GetCurrentAnimatorStateInfo(0).IsName("Player Lobby"))
		{
			GameFlow.animator.Play("Testing Arena Mode");
		}
		
		// The host writes the room name only after its Photon room exists, so this polls every
		// frame until it appears.
		while (SteamMatchmaking.GetLobbyData(m_SteamIDLobby, STEAMLOBBY_PHOTONROOMNAME) == string.Empty)
		{
			Debug.Log("Retrieving Photon Room Name from Steam Lobby...");
			yield return null;
		}
		
		string photonRoomName = SteamMatchmaking.GetLobbyData(m_SteamIDLobby, STEAMLOBBY_PHOTONROOMNAME);
		
		
		Debug.Log("Got Photon Room Name of " + photonRoomName + ". Waiting to be in the Player Lobby state.");
		
		// Wait until we get updated to the Player Lobby, so we aren't already loading the battlefield when we try to join matchmaking room.
		yield return new WaitUntil(() => GameFlow.animator.GetCurrentAnimatorStateInfo(0).IsName("Player Lobby"));

		MessageDisplayer.QueueMessage(new Message(LocalizationDictionary.GetTextFromKey("steamJoin"), Message.Location.Middle, Message.Duration.UntilNext, true));
		
		if (PhotonNetwork.inRoom)
		{
			Debug.Log("In a room, leaving it now...");			
			PhotonNetwork.LeaveRoom();
			
			yield return new WaitUntil(() => !PhotonNetwork.inRoom);
		}
		
		PhotonNetwork.offlineMode = false;
		
		// After PlayOnline this client is already connected, so it reconnects only when needed.
		if (!PhotonNetwork.connected)
		{
			PhotonNetwork.ConnectUsingSettings(gameVersion);	
		}

		yield return new WaitUntil(() => PhotonNetwork.connectedAndReady == true);
		
		Debug.Log("Connected to Photon, joining Photon room.");
		PhotonNetwork.JoinRoom(photonRoomName);

		yield return new WaitUntil(() => PhotonNetwork.inRoom == true);

		MessageDisplayer.QueueMessage(new Message(LocalizationDictionary.GetTextFromKey("gameJoined"), Message.Location.Top, Message.Duration.Two));
		
		Debug.Log("Completed joining Photon Room from Steam Lobby functionality.");
	}
	
	
	IEnumerator InitializeLobbyMatchListCallResult()
	{
		yield return new WaitUntil(() => SteamManager.Initialized);
		
		m_LobbyMatchList = CallResult<LobbyMatchList_t>.Create(OnLobbyMatchList);
	}

	private void OnLobbyMatchList(LobbyMatchList_t pResult, bool bIOFailure)
	{
		// pResult.m_nLobbiesMatching - Number of SteamMatchmaking lobbies found.
		
		if (bIOFailure)
		{
			Debug.LogError("There was an error getting the Steam Lobby match list.");
			return;
		}
		
		for (int i = 0; i < pResult.m_nLobbiesMatching; i++)
        {
			// GetLobbyByIndex( desired lobby ) to get the retrieved lobby.
			CSteamID steamLobby = SteamMatchmaking.GetLobbyByIndex(i);

			// Skips this client's own lobby, which is public while searching.
			if (steamLobby.IsValid() && steamLobby.IsLobby() && steamLobby != m_SteamIDLobby)
			{	
				string lobbyName = SteamMatchmaking.GetLobbyData(steamLobby, STEAMLOBBY_PHOTONROOMNAME);
				string numberPlayingString = SteamMatchmaking.GetLobbyData(steamLobby, STEAMLOBBY_NUMBEROFPLAYERSPLAYING);
				int numberPlaying = 0;
				if (numberPlayingString != string.Empty)
				{
					// Throws if the lobby holds a non-numeric value.
					numberPlaying = int.Parse(numberPlayingString);
				}
				
				// Joins the first lobby that has a room name and at least one player, then stops
				// the search and clears searching.
				if (lobbyName != string.Empty && numberPlaying != 0)
				{
					StartCoroutine(JoinSteamLobbyAndPUNRoom(steamLobby));
					search = false;
					searching = false;
					return;
				}
			}
        }
		
		// Clearing this allows FindMeARoom to send the next request.
		searching = false;
	}
	
	
	IEnumerator RequestLobbyMatchList()
	{
		searching = true;
		
		// Use Steam's default lobby distance.
		SteamMatchmaking.AddRequestLobbyListDistanceFilter(ELobbyDistanceFilter.k_ELobbyDistanceFilterDefault);

		// Search For available human player slots for the player and the players they are coming into the match with.
		SteamMatchmaking.AddRequestLobbyListNumericalFilter(STEAMLOBBY_NUMBEROFPLAYERSPLAYING, 4 - PlayerManager.instance.LocalPlayers.Count, ELobbyComparison.k_ELobbyComparisonEqualToOrLessThan);
		
		// Only want this game.
		SteamMatchmaking.AddRequestLobbyListStringFilter(STEAMLOBBY_GAMEVERSION, gameVersion, ELobbyComparison.k_ELobbyComparisonEqual);
		
		// Limit the number of results.
		SteamMatchmaking.AddRequestLobbyListResultCountFilter(50);
		
		// Filters are added before this wait, and Steam applies them to the next RequestLobbyList
		// call.
		if (m_LobbyMatchList == null)
		{	
			yield return StartCoroutine(InitializeLobbyMatchListCallResult());
		}
		
		SteamAPICall_t handle = SteamMatchmaking.RequestLobbyList();
		m_LobbyMatchList.Set(handle);
	}
}
