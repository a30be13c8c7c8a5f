/*
 * Holds the match-flow animator in a static field and keeps static mode flags in step with it. On
 * each active scene change, it copies four animator bools into the flags and resets the arrow
 * tracking IDs. The master client drives match start and scene activation by sending Photon RPCs
 * through the server to all clients, and each client then sets the animator parameter locally. The
 * last GameFlow to wake becomes the instance that the static methods use.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameFlow : MonoBehaviour {

    public static Animator animator;
    public static bool isArenaMode;
    public static bool isArcadeMode;
    public static bool isPlayerLobby;
    public static bool isMap;

    static GameFlowState currentGameFlowState;

    public static bool mapStarted;
    private PhotonView m_PhotonView;

    private static GameFlow instance;

    private void Awake()
    {
        instance = this;
        animator = GetComponent<Animator>();
        m_PhotonView = GetComponent<PhotonView>();

        SceneManager.activeSceneChanged += SceneManager_activeSceneChanged;
    }

    private void SceneManager_activeSceneChanged(Scene arg0, Scene arg1)
    {
        isArenaMode = animator.GetBool("isArenaMode");
        isArcadeMode = animator.GetBool("isArcadeMode");
        isPlayerLobby = animator.GetBool("isPlayerLobby");
        isMap = animator.GetBool("isMap");

        ArrowTracker.ResetTrackingIDs();
    }

    public static GameFlowState GetCurrentGameFlowState()
    {
        return currentGameFlowState;
    }

    public static void SetCurrentGameFlowState(GameFlowState value)
    {
        currentGameFlowState = value;
    }

    public static void SetStartMatch(bool state)
    {
        if (PhotonNetwork.isMasterClient)
        {
            // Calls from clients that are not the master do nothing. AllViaServer also delivers
            // the RPC back to the sender.
            instance.m_PhotonView.RPC("RPC_SetStartMatch", PhotonTargets.AllViaServer, state);
        }
    }

    [PunRPC]
    void RPC_SetStartMatch(bool state)
    {
        animator.SetBool("StartMatch", state);
    }

    public static void SceneActivate()
    {
        if (PhotonNetwork.isMasterClient)
        {
            instance.m_PhotonView.RPC("RPC_SceneActivate", PhotonTargets.AllViaServer);
        }
    }

    [PunRPC]
    void RPC_SceneActivate()
    {
        animator.SetTrigger("SceneActivated");
    }
}
