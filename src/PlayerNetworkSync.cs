using UnityEngine;

/// <summary>
/// Replicates aim and movement of the local character to remote copies and drives those copies from
/// the received values.
/// </summary>
public class PlayerNetworkSync : MonoBehaviour, IPunObservable
{
    #region Private Vars
    private PhotonView m_PhotonView;

    private AnimationManager animManager;
    private AimArcManager aimArcManager;
    private CharMovement charMovement;
    private CharacterAudioManager audioManager;
    #endregion

    #region Replicated Variables
    private bool aiming;

    private float lerpPercentage;

    private float speed;
    private float rotation;
    private Vector3 networkPosition;

    /// <summary>
    /// Photon timestamp of the last received update, used to extrapolate by elapsed time plus ping.
    /// </summary>
    private double timeOfLastMessage;
    #endregion

    #region FixedUpdate Vars
    private float moveX;
    private float moveY;
    private AnimationManager.MoveState moveState;
    #endregion

    private bool playerConnected;

    public struct PlayerMovementData
    {
        public float speed;
        public float rotation;
        public Vector3 networkPosition;
    }

    void Awake()
    {
        animManager = GetComponent<AnimationManager>();
        aimArcManager = GetComponent<AimArcManager>();
        charMovement = GetComponent<CharMovement>();
        audioManager = GetComponent<CharacterAudioManager>();
        m_PhotonView = GetComponent<PhotonView>();
    }

    void GetDataFromLocalPlayer()
    {
        if (charMovement)
        {
            PlayerMovementData pmd = charMovement.GetMovementData();

            speed = pmd.speed;
            rotation = pmd.rotation;
            networkPosition = pmd.networkPosition;
        }

        if (aimArcManager)
        {
            lerpPercentage = aimArcManager.lerpPercentage;
            aiming = aimArcManager.aiming;
        }

    }

    void Update()
    {
        // Runs only on remote copies of players, never on scene-owned views, and only after data
        // arrived with the map started.
        if (!m_PhotonView.isMine && !m_PhotonView.isSceneView && playerConnected)
        {
            UpdateAimArcManagerLerp();

            if (charMovement)
            {
                charMovement.NetworkPositionAdjustment(networkPosition);
            }
        }
    }

    /// <summary>
    /// Called when the local player taunts.  Taunt results are then replicated using an RPC call.
    /// </summary>
    /// <param name="tauntIndex">Taunt that was fired on the local player.</param>
    public void Taunted(int tauntIndex)
    {
        // Only other clients get the RPC; the local client is expected to have played its own
        // taunt already.
        m_PhotonView.RPC("RPC_Taunt", PhotonTargets.Others, tauntIndex);
    }

    /// <summary>
    /// Syncs the taunts of all players so that their on screen animations and audio remain consistent.
    /// </summary>
    /// <param name="tauntIndex">Taunt that was fired on the local player.</param>
    [PunRPC]
    private void RPC_Taunt(int tauntIndex)
    {
        if (audioManager)
            audioManager.PlayTaunt(tauntIndex);
    }

    void FixedUpdate()
    {
        if (!m_PhotonView.isMine && playerConnected)
        {
            // Ping is in milliseconds, so 80 ms ping plus 0.05 s since the last message gives
            // adjustedTime 0.13 s.
            float lag = PhotonNetwork.GetPing() * 0.001f;
            float timeSinceLast = (float)(PhotonNetwork.time - timeOfLastMessage);

            float adjustedTime = lag + timeSinceLast;

            if (charMovement)
            {
                charMovement.FixedNetworkMovementUpdate(adjustedTime, networkPosition, speed, rotation, aiming, ref moveX, ref moveY, ref moveState);

                if (animManager)
                {
                    animManager.NetworkUpdateData(charMovement.dashing, aiming, charMovement.deflecting, moveX, moveY, moveState);
                }
            }
        }
    }

    /// <summary>
    /// Passes the replicated aiming state on to the aim arc manager.
    /// </summary>
    private void UpdateAimArcManagerAiming()
    {
        if (aimArcManager)
        {
            aimArcManager.NetworkUpdateAimStatus(aiming);
        }
    }

    /// <summary>
    /// Updates the aim arc every frame from the replicated lerp percentage, adjusted for lag and the time since the last message.
    /// </summary>
    private void UpdateAimArcManagerLerp()
    {
        if (aimArcManager)
        {
            float lag = PhotonNetwork.GetPing() * 0.001f;
            float timeSinceLast = (float)(PhotonNetwork.time - timeOfLastMessage);

            float adjustedTime = lag + timeSinceLast;

            aimArcManager.NetworkLerpUpdate(lerpPercentage, adjustedTime);
        }
    }

    /// <summary>
    /// Normally OnPhotonSerializeView does not happen until the game map is loaded, but there is an edge case.  When the players are in a room
    /// the network variables will be "alive" as soon as they are in the room, just waiting for the game map to load.  The Scoreboard will
    /// replicate before all the other scene resources are loaded, so there's a chance that the network variables for network players
    /// may contain junk.  This check will filter out that junk as well as make no calls to OnPhotonSerializeView on those players during
    /// that short window of time.
    /// </summary>
    private bool MapStarted()
    {
        return !GameFlow.isMap || GameFlow.mapStarted;
    }

    #region OnPhotonSerializeView
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // The write order aiming, lerp, speed, rotation, position must match the read order below.
        if (stream.isWriting)
        {
            //if the map has started, show what the local player is doing to the other players on the network.
            if (MapStarted())
            {
                GetDataFromLocalPlayer();

                //push the local information out to the other players on the network.
                stream.SendNext(aiming);
                stream.SendNext(lerpPercentage);

                stream.SendNext(speed);
                stream.SendNext(rotation);
                stream.SendNext(networkPosition);
            }
        }


        else
        {
            //receive the information that our player is sending out to the network.
            if (stream.currentItem < stream.Count)
            {
                aiming = (bool)stream.ReceiveNext();
            }

            if (stream.currentItem < stream.Count)
            {
                lerpPercentage = (float)stream.ReceiveNext();
            }

            if (stream.currentItem < stream.Count)
            {
                speed = (float)stream.ReceiveNext();
            }

            if (stream.currentItem < stream.Count)
            {
                rotation = (float)stream.ReceiveNext();
            }

            if (stream.currentItem < stream.Count)
            {
                networkPosition = (Vector3)stream.ReceiveNext();
            }

            // Set even when no values were read, so extrapolation time restarts on empty updates
            // too.
            timeOfLastMessage = info.timestamp;

            //if the map has started, start replicating the values of the network players.
            if (MapStarted())
            {
                UpdateAimArcManagerAiming();
                // Remote updates in Update and FixedUpdate begin only from here.
                playerConnected = true;
            }

            //if the map has not finished loading yet, we don't want to draw arcs on these players and disrupt the
            //transition animations, so we make everything default.
            else
            {
                // Before the map starts, received values are discarded so stale junk cannot draw
                // arcs or move the character.
                playerConnected = false;
                ZeroOutData();
            }
        }
    }

    /// <summary>
    /// Set default values to network player while they haven't loaded this map yet.
    /// </summary>
    private void ZeroOutData()
    {
        aiming = false;
        lerpPercentage = 0.0f;
        speed = 0.0f;
        rotation = 0.0f;
        networkPosition = Vector3.zero;
    }
    #endregion
}
