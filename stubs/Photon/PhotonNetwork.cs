// Stand-in for Photon PUN 1.x's PhotonNetwork: connection, rooms, RPCs and networked Instantiate/Destroy.
// Offline mode works for real: it counts as connected, CreateRoom/JoinRoom enter an offline room with the
// local player as master client, RPCs run locally for the targets that include this client, and the PUN
// callbacks (OnConnectedToMaster, OnCreatedRoom, OnJoinedRoom, OnLeftRoom, ...) are called by name on every
// active MonoBehaviour, as PUN does. Photon's servers cannot be reached: ConnectUsingSettings starts an
// attempt that fails on a later frame with OnFailedToConnectToPhoton(cause) and then OnDisconnectedFromPhoton().
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class PhotonNetwork
{
    const int MaxViewIDs = 1000;

    static bool s_OfflineMode;
    static Room s_OfflineRoom;
    static PhotonPlayer s_Player;
    static ConnectionState s_State;
    static int s_ConnectAttemptFrame;
    static int s_LastUsedViewSubId;
    static string s_PlayerName = string.Empty;
    static NetworkingPeer s_Peer;
    static PhotonHandler s_Handler;

    public static PhotonLogLevel logLevel = PhotonLogLevel.ErrorsOnly;
    public static bool autoJoinLobby = true;
    public static bool autoCleanUpPlayerObjects = true;
    public static bool automaticallySyncScene;
    public static int sendRate = 20;
    public static int sendRateOnSerialize = 10;

    public static NetworkingPeer networkingPeer
    {
        get
        {
            if (s_Peer == null)
                s_Peer = new NetworkingPeer();
            return s_Peer;
        }
    }

    /// <summary>The local player (ID 1 inside a room, -1 outside).</summary>
    public static PhotonPlayer player
    {
        get
        {
            if (s_Player == null)
            {
                s_Player = new PhotonPlayer(-1);
                s_Player.NickName = s_PlayerName;
            }
            return s_Player;
        }
    }

    public static string playerName
    {
        get { return s_PlayerName; }
        set
        {
            s_PlayerName = value ?? string.Empty;
            player.NickName = s_PlayerName;
        }
    }

    public static bool offlineMode
    {
        get { return s_OfflineMode; }
        set
        {
            if (value == s_OfflineMode)
                return;
            if (value && connected)
            {
                Debug.LogError("Can't start OFFLINE mode while connected!");
                return;
            }
            // An attempt to reach Photon's servers still pending is dropped.
            s_State = ConnectionState.Disconnected;
            s_OfflineMode = value;
            player.ID = -1;
            if (value)
                SendMonoMessage("OnConnectedToMaster", null);
            else
                s_OfflineRoom = null;
        }
    }

    public static bool connected
    {
        get { return s_OfflineMode || s_State == ConnectionState.Connected; }
    }

    public static bool connectedAndReady
    {
        get { return connected; }
    }

    public static ConnectionState connectionState
    {
        get { return s_OfflineMode ? ConnectionState.Connected : s_State; }
    }

    public static Room room
    {
        get { return s_OfflineMode ? s_OfflineRoom : null; }
    }

    public static bool inRoom
    {
        get { return room != null; }
    }

    public static bool isMasterClient
    {
        get { return s_OfflineMode || (room != null && room.MasterClientId == player.ID); }
    }

    /// <summary>Players on Photon's servers (from the server's statistics): none are reachable here.</summary>
    public static int countOfPlayers
    {
        get { return 0; }
    }

    /// <summary>The network time in seconds; with no server it is the game's time.</summary>
    public static double time
    {
        get { return Time.time; }
    }

    /// <summary>The round trip time to the server in ms; 0 with no server.</summary>
    public static int GetPing()
    {
        return 0;
    }

    // ---- connection ----

    /// <summary>
    /// Starts connecting to Photon's cloud. Its servers cannot be reached from here, so the attempt
    /// fails on a later frame: OnFailedToConnectToPhoton(DisconnectCause.ExceptionOnConnect), then
    /// OnDisconnectedFromPhoton(), as PUN reports a connection that could not be established.
    /// </summary>
    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (s_State != ConnectionState.Disconnected)
        {
            Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'. Current state: " + s_State);
            return false;
        }
        if (s_OfflineMode)
        {
            offlineMode = false;
            Debug.LogWarning("ConnectUsingSettings() disabled the offline mode. No longer offline.");
        }
        s_State = ConnectionState.Connecting;
        s_ConnectAttemptFrame = Time.frameCount;
        EnsureHandler();
        return true;
    }

    public static void Disconnect()
    {
        if (s_OfflineMode)
        {
            s_OfflineMode = false;
            s_OfflineRoom = null;
            s_State = ConnectionState.Disconnected;
            SendMonoMessage("OnDisconnectedFromPhoton", null);
            return;
        }
        if (s_State == ConnectionState.Connecting)
        {
            s_State = ConnectionState.Disconnected;
            SendMonoMessage("OnDisconnectedFromPhoton", null);
        }
    }

    /// <summary>Each frame (from PhotonHandler): a pending connection attempt fails once a frame has passed.</summary>
    internal static void Service()
    {
        if (s_State != ConnectionState.Connecting || Time.frameCount <= s_ConnectAttemptFrame)
            return;
        s_State = ConnectionState.Disconnected;
        Debug.LogWarning("PhotonNetwork: Photon's servers cannot be reached. Connection failed: " + DisconnectCause.ExceptionOnConnect);
        SendMonoMessage("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
        SendMonoMessage("OnDisconnectedFromPhoton", null);
    }

    static void EnsureHandler()
    {
        if (s_Handler != null)
            return;
        GameObject go = new GameObject("PhotonMono");
        Object.DontDestroyOnLoad(go);
        s_Handler = go.AddComponent<PhotonHandler>();
    }

    // ---- rooms ----

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (s_OfflineMode)
        {
            if (s_OfflineRoom != null)
            {
                Debug.LogError("CreateRoom failed. In offline mode you still have to leave a room to enter another.");
                return false;
            }
            EnterOfflineRoom(roomName, roomOptions, true);
            return true;
        }
        Debug.LogError("CreateRoom failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster.");
        return false;
    }

    public static bool JoinRoom(string roomName)
    {
        if (s_OfflineMode)
        {
            if (s_OfflineRoom != null)
            {
                Debug.LogError("JoinRoom failed. In offline mode you still have to leave a room to enter another.");
                return false;
            }
            EnterOfflineRoom(roomName, null, false);
            return true;
        }
        Debug.LogError("JoinRoom failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster.");
        return false;
    }

    public static bool LeaveRoom()
    {
        if (s_OfflineMode)
        {
            s_OfflineRoom = null;
            SendMonoMessage("OnLeftRoom", null);
            return true;
        }
        Debug.LogWarning("PhotonNetwork.room is null. You don't have to call LeaveRoom() when you're not in one. State: " + s_State);
        return false;
    }

    static void EnterOfflineRoom(string roomName, RoomOptions roomOptions, bool createdRoom)
    {
        s_OfflineRoom = new Room(roomName, roomOptions);
        player.ID = 1;
        s_OfflineRoom.MasterClientId = 1;
        if (createdRoom)
            SendMonoMessage("OnCreatedRoom", null);
        SendMonoMessage("OnJoinedRoom", null);
    }

    /// <summary>The player with this actor ID in the current room (only the local player is ever in one).</summary>
    internal static PhotonPlayer FindPlayer(int id)
    {
        if (room != null && id > 0 && id == player.ID)
            return player;
        return null;
    }

    /// <summary>Calls the method by name on every active MonoBehaviour that has it, as PUN's callbacks are sent.</summary>
    internal static void SendMonoMessage(string methodName, object value)
    {
        HashSet<GameObject> seen = new HashSet<GameObject>();
        foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
        {
            GameObject go = behaviour.gameObject;
            if (go != null && seen.Add(go))
                go.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
        }
    }

    // ---- RPCs ----

    internal static void RPC(PhotonView view, string methodName, PhotonTargets target, object[] parameters)
    {
        if (!VerifyCanUseNetwork())
            return;
        if (room == null)
            Debug.LogWarning("RPCs can only be sent in rooms. Call of \"" + methodName + "\" gets executed locally only, if at all.");
        bool local;
        switch (target)
        {
            case PhotonTargets.All:
            case PhotonTargets.AllBuffered:
            case PhotonTargets.AllViaServer:
            case PhotonTargets.AllBufferedViaServer:
                local = true;
                break;
            case PhotonTargets.MasterClient:
                local = isMasterClient;
                break;
            default:
                // Others and OthersBuffered: no other player is ever in the room.
                local = false;
                break;
        }
        if (local)
            ExecuteRpc(view, methodName, parameters);
    }

    internal static void RPC(PhotonView view, string methodName, PhotonPlayer targetPlayer, object[] parameters)
    {
        if (!VerifyCanUseNetwork())
            return;
        if (room == null)
            Debug.LogWarning("RPCs can only be sent in rooms. Call of \"" + methodName + "\" gets executed locally only, if at all.");
        if (targetPlayer == null)
        {
            Debug.LogError("RPC - Target player is null.");
            return;
        }
        if (targetPlayer == player)
            ExecuteRpc(view, methodName, parameters);
    }

    static bool VerifyCanUseNetwork()
    {
        if (connected)
            return true;
        Debug.LogError("Cannot send messages when not connected. Either connect to Photon OR use offline mode!");
        return false;
    }

    /// <summary>
    /// Calls the [PunRPC] method of that name on each MonoBehaviour of the view's GameObject whose parameters
    /// take the arguments (plus a trailing PhotonMessageInfo if the method declares one). A method returning
    /// IEnumerator is started as a coroutine.
    /// </summary>
    static void ExecuteRpc(PhotonView view, string methodName, object[] parameters)
    {
        if (view == null)
        {
            Debug.LogError("Received RPC \"" + methodName + "\" for a PhotonView that does not exist.");
            return;
        }
        if (parameters == null)
            parameters = new object[0];
        PhotonMessageInfo info = new PhotonMessageInfo(time);
        int received = 0;
        foreach (MonoBehaviour behaviour in view.GetComponents<MonoBehaviour>())
        {
            MethodInfo method;
            object[] args;
            if (!FindRpcMethod(behaviour.GetType(), methodName, parameters, info, out method, out args))
                continue;
            received++;
            object result;
            try
            {
                result = method.Invoke(behaviour, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                continue;
            }
            System.Collections.IEnumerator routine = result as System.Collections.IEnumerator;
            if (routine != null)
                behaviour.StartCoroutine(routine);
        }
        if (received == 0)
            Debug.LogError("PhotonView with ID " + view.viewID + " has no method \"" + methodName + "\" marked with the [PunRPC](C#) property! Args: " + DescribeArgs(parameters));
    }

    static bool FindRpcMethod(Type type, string methodName, object[] parameters, PhotonMessageInfo info, out MethodInfo found, out object[] args)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(flags | BindingFlags.DeclaredOnly))
            {
                if (m.Name != methodName || !m.IsDefined(typeof(PunRPC), true))
                    continue;
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == parameters.Length && ArgumentsFit(ps, parameters))
                {
                    found = m;
                    args = parameters;
                    return true;
                }
                if (ps.Length == parameters.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo) && ArgumentsFit(ps, parameters))
                {
                    found = m;
                    args = new object[parameters.Length + 1];
                    parameters.CopyTo(args, 0);
                    args[parameters.Length] = info;
                    return true;
                }
            }
        }
        found = null;
        args = null;
        return false;
    }

    static bool ArgumentsFit(ParameterInfo[] ps, object[] parameters)
    {
        for (int i = 0; i < parameters.Length; i++)
        {
            Type p = ps[i].ParameterType;
            object a = parameters[i];
            if (a == null)
            {
                if (p.IsValueType)
                    return false;
                continue;
            }
            if (!p.IsInstanceOfType(a) && !(p.IsEnum && Enum.GetUnderlyingType(p) == a.GetType()))
                return false;
        }
        return true;
    }

    static string DescribeArgs(object[] parameters)
    {
        string[] names = new string[parameters.Length];
        for (int i = 0; i < parameters.Length; i++)
            names[i] = parameters[i] == null ? "null" : parameters[i].GetType().Name;
        return string.Join(", ", names);
    }

    // ---- Instantiate / Destroy ----

    /// <summary>
    /// Instantiates the prefab loaded by name from Resources (Assets/Resources) for everyone in the room;
    /// its PhotonViews get new view IDs owned by the local player, and OnPhotonInstantiate(PhotonMessageInfo)
    /// is sent to the new object.
    /// </summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
    {
        if (!connected || !inRoom)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room. Current connectionState: " + connectionState);
            return null;
        }
        GameObject prefab = Resources.Load<GameObject>(prefabName);
        if (prefab == null)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder (and not in a subfolder)");
            return null;
        }
        if (prefab.GetComponent<PhotonView>() == null)
        {
            Debug.LogError("Failed to Instantiate prefab:" + prefabName + ". Prefab must have a PhotonView component.");
            return null;
        }
        GameObject go = Object.Instantiate(prefab, position, rotation);
        PhotonView[] views = go.GetPhotonViewsInChildren();
        int instantiationId = 0;
        for (int i = 0; i < views.Length; i++)
        {
            int id = AllocateViewID();
            if (i == 0)
                instantiationId = id;
            views[i].viewID = id;
            views[i].ownerId = player.ID;
            views[i].creatorActorNr = player.ID;
            views[i].instantiationId = instantiationId;
        }
        go.SendMessage("OnPhotonInstantiate", new PhotonMessageInfo(time), SendMessageOptions.DontRequireReceiver);
        return go;
    }

    static int AllocateViewID()
    {
        s_LastUsedViewSubId++;
        return player.ID * MaxViewIDs + s_LastUsedViewSubId;
    }

    /// <summary>
    /// Destroys a GameObject made by PhotonNetwork.Instantiate, for everyone. Outside a room it is only
    /// destroyed locally. Inside one, only the owner (or the master client for scene views) may do it, and
    /// objects not made by PhotonNetwork.Instantiate are refused, as in PUN.
    /// </summary>
    public static void Destroy(GameObject targetGo)
    {
        if (targetGo == null)
        {
            Debug.LogError("Failed to 'network-remove' GameObject because it's null.");
            return;
        }
        PhotonView[] views = targetGo.GetPhotonViewsInChildren();
        if (views.Length == 0)
        {
            Debug.LogError("Failed to 'network-remove' GameObject because has no PhotonView components: " + targetGo.name);
            return;
        }
        if (inRoom)
        {
            if (!views[0].isMine)
            {
                Debug.LogError("Failed to 'network-remove' GameObject. Client is neither owner nor masterClient taking over for owner who left: " + views[0]);
                return;
            }
            if (views[0].instantiationId < 1)
            {
                Debug.LogError("Failed to 'network-remove' GameObject because it is missing a valid InstantiationId on view: " + views[0] + ". Not Destroying GameObject or PhotonViews!");
                return;
            }
        }
        Object.Destroy(targetGo);
    }

    internal static void Reset()
    {
        s_OfflineMode = false;
        s_OfflineRoom = null;
        s_Player = null;
        s_State = ConnectionState.Disconnected;
        s_ConnectAttemptFrame = 0;
        s_LastUsedViewSubId = 0;
        s_PlayerName = string.Empty;
        s_Peer = null;
        s_Handler = null;
        logLevel = PhotonLogLevel.ErrorsOnly;
        autoJoinLobby = true;
        autoCleanUpPlayerObjects = true;
        automaticallySyncScene = false;
        sendRate = 20;
        sendRateOnSerialize = 10;
        PhotonView.ResetSceneViewIDs();
    }
}
