/*
 * Decides what happens when a character is hit or killed: deflection, armour loss, death, scoring
 * and ragdoll. Arrow hits come in through ArrowHit, either directly or through an RPC that
 * ArrowHit_Network buffers to every client. A hit is then deflected, or it goes to the arrow
 * overload of Die. That overload strips an armour layer while one remains. Otherwise it records
 * the hit for the ragdoll and calls Die(int), which credits the killer before the parameterless
 * Die runs the death itself, clears canDie and destroys this component. While enabled with a
 * positive player number, the instance keeps itself in StatsManager.instance.players.
 */
using System.Collections.Generic;
using UnityEngine;
using Photon;

public class DeathManager : ChronosEffectedBehaviour, IArrowHitable, IArrowNeworkHitable {

    #region properties
    /// <summary>
    /// Fetched in Start. Die uses it to release all constraints when no RagdollManager is present.
    /// </summary>
    private Rigidbody physics;
    [HideInInspector]
    public PlayerInput playerInput;
    public CharacterAudioManager audioManager;
    private RagdollManager ragdollManager;

    /// <summary>
    /// Set by the Die overloads that take a direction, before they reach Die(); it stays at
    /// Vector3.zero otherwise, so the Ragdoll overloads then skip adding force.
    /// </summary>
    private Vector3 ragdollHit;
    /// <summary>
    /// When set, Die() picks the Ragdoll overload that pins this arrow to the ragdoll.
    /// </summary>
    private ArrowMovement ragdollArrow;

    public OnKillEvent onKill;
    public ParticleSystem onKillImage;
    public OnDeathEvent onDeath;
    public OnArmourLossEvent onArmourLoss;

    /// <summary>
    /// Count of active armour layers. UpdateArmourStatus recomputes it, so it stays between 0 and
    /// armourLayers.Length.
    /// </summary>
    private int currentArmourLayer;
    /// <summary>
    /// Applied in Start without firing onArmourLoss or spawning loss objects.
    /// </summary>
    public int startingArmourLayer;
    public ArmourLayer[] armourLayers;
    /// <summary>
    /// When true, any armour blocks both Die() and the crediting in Die(int). Arrow hits use up
    /// armour separately in the arrow overload of Die.
    /// </summary>
    public bool armourProtectsAgainstPowerUps;

    [HideInInspector]
    public int playerRespawnerNumber;

    /// <summary>
    /// Set only by ActivatePlayerRespawnerPrompt. It gates both PromptPlayerRespawner and
    /// GivePlayerExtraLife.
    /// </summary>
    private bool respawnPlayer;
    /// <summary>
    /// Points given to the killer in arcade mode. ArcadeBackendScoreCalculate may overwrite this in
    /// Awake.
    /// </summary>
    public float arcadeKillScore;
    public enum ArcadeMachineDeathScoreType { None, BombBear, ShieldBear, LongRange, ShortRange, Grunt }
    public ArcadeMachineDeathScoreType ArcadeMachineScoreType;

	PhotonView m_PhotonView = null;

    /// <summary>
    /// Written on the killer by Die(int). It is compared on this character's own later death to
    /// detect a revenge kill.
    /// </summary>
    private int lastPlayerKilled;

	[System.Serializable]
    public struct ArmourLayer
    {
        public GameObject gameObject;
        public SpawnMultiple spawnOnLoss;
    }

    //Track Special things here
    public delegate void SpecialTrackingAction(int playerKilled, int playerKilledBy);
    /// <summary>
    /// Raised from Die(int) with the victim and killer numbers, and only when StatsManager finds
    /// the victim by number.
    /// </summary>
    public event SpecialTrackingAction OnSpecialTrackingDeath;
    #endregion

    #region Player Number Things
    [HideInInspector]
    public int playerNumber {
        // Fetches PlayerInput lazily, because Awake reads this before Start caches it. If none is
        // found, isPlayer is cleared so later reads return 0 without another lookup.
        get {
            if (playerInput) {
                return playerInput.playerNumber;
            } else if (isPlayer) {
                playerInput = GetComponent<PlayerInput>();
                if (playerInput) {
                    return playerInput.playerNumber;
                } else {
                    isPlayer = false;
                    return 0;
                }
            } else {
                return 0;
            }
        }
        // Always writes through PlayerInput, fetching it first when the cached reference is unset.
        set {
            if (playerInput) {
                playerInput.playerNumber = value;
            } else {
                playerInput = GetComponent<PlayerInput>();
                playerInput.playerNumber = value;
            }
        }
    }

    #endregion

    #region Awake and Start
    /// <summary>
    /// Only characters with a positive player number are registered as players. Non-players read 0
    /// here.
    /// </summary>
    public void Awake()
    {
		m_PhotonView = GetComponent<PhotonView> ();

        if (StatsManager.instance && playerNumber > 0 && !StatsManager.instance.players.Contains(this))
        {
            StatsManager.instance.players.Add(this);
        }

        ArcadeBackendScoreCalculate();
    }

    /// <summary>
    /// Registers again after the object is reactivated. The Contains check stops a duplicate entry
    /// when Awake has already added this instance.
    /// </summary>
    private void OnEnable()
    {
        if (StatsManager.instance && playerNumber > 0 && !StatsManager.instance.players.Contains(this))
        {
            StatsManager.instance.players.Add(this);
        }
    }

    /// <summary>
    /// Removing on disable keeps players.Count to the enabled players, which CheckForFinalKillCam
    /// compares against 0 and 1.
    /// </summary>
    private void OnDisable()
    {
        if (StatsManager.instance && playerNumber > 0)
        {
            StatsManager.instance.players.Remove(this);
        }
    }

    private void Start()
    {
        physics = GetComponent<Rigidbody>();
        playerInput = GetComponent<PlayerInput>();
        ragdollManager = GetComponent<RagdollManager>();
        audioManager = GetComponent<CharacterAudioManager>();
        // triggerEvents is false, so setting up the starting armour does not count as losing
        // armour.
        UpdateArmourStatus(startingArmourLayer, false);


        if (ArcadeScoreKeeper.instance != null && onKillImage != null) 
        {        
           // Icons are stored by zero-based slot: player 1 goes to index 0.
           ArcadeScoreKeeper.instance.playerKillIcons[playerNumber - 1] = onKillImage.GetComponent<Renderer>(); 
        }
    }
    #endregion

    #region Netowrk Hits
    /// <summary>
    /// The RPC is sent only by the client that owns the shooter's linked PhotonView, so one hit is
    /// broadcast once. AllBuffered also replays it to clients that join later. playerHitBy is
    /// 1-based.
    /// </summary>
    public void ArrowHit_Network(int arrowId, Vector3 hitDirection, int playerHitBy)
	{

		if(PlayerManager.instance.PlayerSlots[playerHitBy - 1].m_ArrowHeadsPlayerLink != null && PlayerManager.instance.PlayerSlots[playerHitBy - 1].m_ArrowHeadsPlayerLink.m_PhotonView.isMine)
			m_PhotonView.RPC ("RPCArrowHit", PhotonTargets.AllBuffered, arrowId, hitDirection, playerHitBy);
	}

	[PunRPC]
	void RPCArrowHit(int arrowId, Vector3 hitDirection, int playerHitBy)
	{
		ArrowMovement l_ArrowMovement = ArrowTracker.GetArrow (arrowId);

		if (l_ArrowMovement != null)
			ArrowHit (ArrowTracker.GetArrow (arrowId), hitDirection, playerHitBy);
		else
			Debug.LogWarning ("ARROW HIT WAS LOST ON NETWORK");
	}
	#endregion
	#region Death Functions
	/// <summary>
	/// Deflecting wins over damage when the arrow allows it. Otherwise an arrow never harms the
	/// player who shot it, and nothing happens once canDie is false.
	/// </summary>
	public void ArrowHit(ArrowMovement arrow, Vector3 hitDirection, int playerHitBy) {
        var charMovement = GetComponent<CharMovement>();
        if (charMovement && arrow.deflectable && charMovement.deflecting) {
            DeflectArrow(arrow, playerHitBy, charMovement);
        } else if (arrow.playerThatShotArrow != playerNumber && canDie) {
            if (JuiceEffects.instance) {
                JuiceEffects.instance.Playerkilled(hitDirection.magnitude);
            }
            // Parenting the arrow to the character keeps it stuck in the body as it falls.
            arrow.transform.SetParent(transform);
            Die(arrow, hitDirection, playerHitBy);
        }
    }

    /// <summary>
    /// Undoes the parenting from a hit, reactivates the arrow and hands DeflectPath this transform
    /// and player number. The shooter is credited with an arrow hit and this player with a deflect.
    /// </summary>
    private void DeflectArrow(ArrowMovement arrow, int playerHitBy, CharMovement deflectedBy) {
        arrow.transform.SetParent(null);
        arrow.gameObject.SetActive(true);
        arrow.DeflectPath(transform, playerNumber);
        if (JuiceEffects.instance) {
            JuiceEffects.instance.CameraShake(1, 0.2f);
            JuiceEffects.instance.SlowMo(0.5f, 0.1f);
        }
        if (arrow.onShot != null) {
            arrow.onShot.Invoke();
        }
        // Sets this transform as the arrow's ignoreTarget.
        arrow.ignoreTarget = transform;
        if (deflectedBy.onDeflect != null) {
            deflectedBy.onDeflect.Invoke();
        }
        StatsManager.instance.GivePlayerArrowHit(playerHitBy);
        StatsManager.instance.GivePlayerDeflect(playerNumber);
    }

    /// <summary>
    /// Runs the death itself. It is skipped while armour protects, and canDie makes it run at most
    /// once.
    /// </summary>
    public void Die() {
        if (!HasArmour() || !armourProtectsAgainstPowerUps) {
            if (canDie) {
                PromptPlayerRespawner();
                if (playerInput) {
                    playerInput.Vibrate(0.8f, 0.1f);
                }
                if (audioManager) {
                    audioManager.PlayDeath();
                }
                if (ArcadeScoreKeeper.instance != null) {
                    // Players 1 to 4 report to the arcade keeper. Any other number, such as 0 for
                    // a non-player, instead spawns a pebble if a PowerPebbleSpawner is attached.
                    if (playerNumber > 0 && playerNumber < 5) {
                        ArcadeScoreKeeper.instance.PlayerDied(playerNumber);
                    }
                    else {
                        PowerPebbleSpawner pps = GetComponent<PowerPebbleSpawner>();
                        if (pps) {
                            pps.SpawnPebble();
                        }
                    }

                }

                if (ragdollManager) {
                    if (ragdollArrow != null) {
                        Ragdoll(ragdollHit, ragdollArrow);
                    }
                    else {
                        Ragdoll(ragdollHit);
                    }
                }
                else {
                    // Used when there is no ragdoll. Random.Range with int arguments returns 300
                    // to 499, and insideUnitSphere has a length of at most 1, so the spin torque
                    // is under 500.
                    timeline.rigidbody.useGravity = true;
                    physics.constraints = RigidbodyConstraints.None;
                    timeline.rigidbody.AddTorque(Random.insideUnitSphere * Random.Range(300, 500));
                }

                // Removes the control components before the untagging and bookkeeping below.
                DestroyCharacterComponents();
                // Clearing the tag means tag checks, such as the "Player" comparison in
                // ModifyMovementInTrigger, no longer match this object.
                gameObject.tag = "Untagged";
                if (StatsManager.instance != null) {
                    StatsManager.instance.GivePlayerDeath(playerNumber);
                }
				// Only the owning client reports the death to analytics. Nothing is reported
				// without a PhotonView.
				if (m_PhotonView && m_PhotonView.isMine)
					AnalyticsCall.PlayerDied (transform.position);
                if (StatsManager.instance != null) {
                    StatsManager.instance.RemoveDeathManager(this);
                }
                if (onDeath != null) {
                    onDeath.Invoke();
                }
                // Destroy is deferred to the end of the frame, so this flag is what blocks another
                // death call later in the same frame.
                canDie = false;
                Destroy(this);
            }
        }
    }

    /// <summary>
    /// Outside arcade mode, or with no GameFlow animator, every call goes through. In arcade mode
    /// only cross-side kills do: a player killed by a non-player, or the reverse. For example,
    /// player 2 hit by player 3 in arcade mode does nothing at all, not even Die().
    /// </summary>
    public void Die(int playerHitBy) {
        if (GameFlow.animator == null || !GameFlow.isArcadeMode || ((playerNumber < 1 && playerHitBy > 0) || (playerNumber > 0 && playerHitBy < 1))) {
            // A self-hit skips all crediting but still reaches Die() below.
            if (playerHitBy != playerNumber) {
                if (!HasArmour() || !armourProtectsAgainstPowerUps) {
                    StatsManager.instance.GivePlayerKill(playerHitBy);
                    if (StatsManager.instance && StatsManager.instance.GetPlayerByNumber(playerNumber) != null) {
                        StatsManager.instance.GivePlayerDeathmatchScore(playerHitBy);

                        if (OnSpecialTrackingDeath != null)
                        {
                            OnSpecialTrackingDeath(playerNumber, playerHitBy);
                        }
                    }
                    // Arcade points go only to a positive killer number. Enemy achievement
                    // tracking runs only when the victim is a non-player, number 0.
                    if (ArcadeScoreKeeper.instance != null && playerHitBy > 0) {
                        ArcadeScoreKeeper.instance.AddPoints(playerHitBy, arcadeKillScore, transform.position, true);
                        if (EnemyManager.instance && playerNumber == 0) {
                            EnemyManager.instance.EnemyKilled_AchievementStatTrack(playerHitBy);
                        }
                    }
                    // The killer's kill icon plays at the victim's position, and the killer
                    // remembers this victim.
                    DeathManager killerPlayer = StatsManager.instance.GetPlayerByNumber(playerHitBy);
                    if (killerPlayer != null) {
                        killerPlayer.DisplayKillIcon(transform);
                        killerPlayer.lastPlayerKilled = playerNumber;

                        if (killerPlayer.onKill != null) {
                            killerPlayer.onKill.Invoke();
                        }

                    }
                    // Revenge kill. If player 1 earlier killed player 2, then
                    // player1.lastPlayerKilled is 2. When player 2 now kills player 1, the two
                    // match and both players get the achievement.
                    if (lastPlayerKilled > 0 && lastPlayerKilled == playerHitBy) {
                        AchievementDataTracker.ActivateAchievement(playerNumber, "<Insert Tragic Shakespeare Quote>");
                        AchievementDataTracker.ActivateAchievement(playerHitBy, "<Insert Tragic Shakespeare Quote>");
                    }
                }
            }
            Die();
            // Runs after Die(), whatever the armour outcome.
            CheckForFinalKillCam();
        }
    }

    public void Die(Vector3 hitDirection) {
		// Non-owning network clients ignore this overload. The impulse is the direction scaled by
		// 40, and no killer is credited.
		if (m_PhotonView != null && !m_PhotonView.isMine)
			return;
        timeline.rigidbody.AddForce(hitDirection * 40, ForceMode.Impulse);
        ragdollHit = hitDirection;
        Die();
    }

    /// <summary>
    /// Same impulse as the overload above, but with no ownership check and with the killer credited
    /// through Die(int).
    /// </summary>
    public void Die(Vector3 hitDirection, int playerHitBy) {
        timeline.rigidbody.AddForce(hitDirection * 40, ForceMode.Impulse);
        ragdollHit = hitDirection;
        Die(playerHitBy);
    }

    /// <summary>
    /// While armour remains, the arrow is stopped and hidden, one layer is removed and arcade
    /// points are given, and the character survives. Otherwise the arrow is kept so the ragdoll can
    /// carry it.
    /// </summary>
    public void Die(ArrowMovement arrow, Vector3 hitDirection, int playerHitBy) {
        if (currentArmourLayer <= 0) {
            arrow.DisableMovement();
            timeline.rigidbody.AddForce(hitDirection * 40, ForceMode.Impulse);
            ragdollHit = hitDirection;
            ragdollArrow = arrow;
            Die(playerHitBy);
        } else {
            arrow.DisableMovement();
            arrow.gameObject.SetActive(false);
            TakeAwayArmour();
            AddArcadePointsForArmourLoss(playerHitBy);
        }
    }

    /// <summary>
    /// Clearing ragdollManager forces Die() onto the torque branch before the object is hidden.
    /// Die() still skips when armour protects or canDie is false.
    /// </summary>
    public void DieAndDeactivate() {
        ragdollManager = null;
        Die();
        gameObject.SetActive(false);
    }

    private void DestroyCharacterComponents() {
        var p = GetComponentInChildren<Projector>();
        if(p) {
            p.enabled = false;
        }
        var curveDrawer = GetComponent<CurveDrawer>();
        if(curveDrawer && curveDrawer.lineDisplay) {
            // The line is emptied before the CurveDrawer itself is destroyed further down.
            curveDrawer.lineDisplay.SetVertexCount(0);
        }
        if(curveDrawer && curveDrawer.reticleIndicator) {
            curveDrawer.reticleIndicator.SetActive(false);
        }
        var input = GetComponent<BaseCharacterInput>();
        if (input) {
            Destroy(input);
        }
        var charMovement = GetComponent<CharMovement>();
        if (charMovement) {
            Destroy(charMovement);
        }
        var dashManager = GetComponent<DashManager>();
        if (dashManager) {
            Destroy(dashManager);
        }
		var aimArc = GetComponent<AimArcManager>();
		if (aimArc) {
			// The aim component is taken off the PhotonView's observed list before it is
			// destroyed, so the view stops observing it.
			if (m_PhotonView != null && m_PhotonView.ObservedComponents.Contains(aimArc)) {
				m_PhotonView.ObservedComponents.Remove(aimArc);
			}
            Destroy(aimArc);
        }
		var curve = GetComponent<CurveDrawer>();
		if (curve) {
            Destroy(curve);
        }
		var shoot = GetComponent<ShootArrow>();
		if (shoot) {
            Destroy(shoot);
        }
    }

    /// <summary>
    /// ArrowHit and Die() do nothing while this is false. Die() clears it.
    /// </summary>
    public bool canDie = true;
    /// <summary>
    /// Cleared by the playerNumber getter when no PlayerInput exists.
    /// </summary>
    private bool isPlayer = true;
    #endregion

    #region Final KillCam
    /// <summary>
    /// In arcade mode the zoom plays only when no players are registered and the respawner, if any,
    /// has no lives left. Elsewhere it plays when exactly one player remains. It aims 2 units above
    /// this character.
    /// </summary>
    private void CheckForFinalKillCam() {
        if (StatsManager.instance != null) {
            if (GameFlow.animator != null && GameFlow.animator.GetBool("isArcadeMode")) {
                if (StatsManager.instance.players.Count == 0 && playerNumber > 0 && JuiceEffects.instance != null) {
                    if (PlayerRespawner.instance == null || !PlayerRespawner.instance.AreThereLivesRemaining()) {
                        JuiceEffects.instance.CameraZoomAndSlow(transform.position + Vector3.up * 2);
                    }
                }
            }
            else if (StatsManager.instance.players.Count == 1 && playerNumber > 0 && JuiceEffects.instance != null) {
                JuiceEffects.instance.CameraZoomAndSlow(transform.position + Vector3.up * 2);
            }
        }
    }
    #endregion

    #region Kill Icons
    /// <summary>
    /// Moves the killer's particle effect to the target and plays it.
    /// </summary>
    public void DisplayKillIcon(Transform target) {
        if (onKillImage) {
            onKillImage.transform.position = target.position;
            onKillImage.Play();
        }
    }
    #endregion

    #region Low FPS Overrides
    /// <summary>
    /// Arcade mode only: breaking armour gives the shooter 1 point and shows their kill icon.
    /// </summary>
    private void AddArcadePointsForArmourLoss(int playerHitBy) {
        if (GameFlow.animator != null && GameFlow.animator.GetBool("isArcadeMode")) {
            DeathManager deathMan = StatsManager.instance.GetPlayerByNumber(playerHitBy);
            if (deathMan) {
                deathMan.DisplayKillIcon(transform);
            }
            ArcadeScoreKeeper.instance.AddPoints(playerHitBy, 1.0f, transform.position, false);
        }
    }

    private void Ragdoll() {
        if (ragdollManager) {
            PhotonView photonView = PhotonView.Get(this);
			// Activates the ragdoll on every client through the server.
			photonView.RPC ("ActivateRagdoll", PhotonTargets.AllViaServer);
        }
    }

    /// <summary>
    /// Online, ragdoll activation goes to every client by RPC. Offline it is called directly. The
    /// force, scaled by 100, is applied only locally and only for a non-zero direction.
    /// </summary>
    private void Ragdoll(Vector3 hitDirection) {
        if (ragdollManager) {
			if (!PhotonNetwork.offlineMode) {
                PhotonView photonView = PhotonView.Get(this);
                photonView.RPC ("ActivateRagdoll", PhotonTargets.AllViaServer);
            } else {
                ragdollManager.ActivateRagdoll();
            }
            if (hitDirection.magnitude > 0) {
                ragdollManager.AddForce(hitDirection * 100);
            }
        }
    }

    private void Ragdoll(Vector3 hitDirection, ArrowMovement arrow) {
        if (ragdollManager) {
            if (!PhotonNetwork.offlineMode) {
                PhotonView photonView = PhotonView.Get(this);
                photonView.RPC ("ActivateRagdoll", PhotonTargets.AllViaServer);
            } else {
                ragdollManager.ActivateRagdoll();
            }
            // Pins the killing arrow to the ragdoll so it moves with the body.
            ragdollManager.AttachObjectToRagdoll(arrow.transform);
            if (hitDirection.magnitude > 0) {
                ragdollManager.AddForce(hitDirection * 100);
            }
        }
    }
    #endregion

    #region Armour
    public bool HasArmour() {
        return (currentArmourLayer > 0);
    }

    public void GiveArmour() {
        GiveArmour(1);
    }

    /// <summary>
    /// Adds to the current count. UpdateArmourStatus caps the result, so with 3 layers in the
    /// array, 1 active plus 5 gives 3.
    /// </summary>
    public void GiveArmour(int numberOfLayers) {
        numberOfLayers += currentArmourLayer;
        UpdateArmourStatus(numberOfLayers);
        if (ArcadeScoreKeeper.instance != null) {
            ArcadeScoreKeeper.instance.GotPowerUp(playerNumber, PowerUpType.Armor);
        }
    }

    /// <summary>
    /// The arcade power-up is removed only once the last layer is gone.
    /// </summary>
    public void TakeAwayArmour() {
        TakeAwayArmour(1);
        if (ArcadeScoreKeeper.instance != null && !HasArmour()) {
            ArcadeScoreKeeper.instance.RemovePowerUp(playerNumber, PowerUpType.Armor);
        }
    }

    /// <summary>
    /// A count below zero activates no layers, so the result is 0. The break sound plays even when
    /// no layer was active.
    /// </summary>
    public void TakeAwayArmour(int numberOfLayers) {
        numberOfLayers = -numberOfLayers + currentArmourLayer;
        UpdateArmourStatus(numberOfLayers);
        FMODUnity.RuntimeManager.PlayOneShot("event:/Power Ups/Armour_Break", Vector3.zero);
    }

    /// <summary>
    /// Re-applies the current count without firing loss events.
    /// </summary>
    public void UpdateArmourStatus() {
        UpdateArmourStatus(currentArmourLayer, false);
    }

    /// <summary>
    /// Turns on the first numberOfLayers entries and turns off the rest. currentArmourLayer ends as
    /// the number turned on.
    /// </summary>
    private void UpdateArmourStatus(int numberOfLayers, bool triggerEvents) {
        int oldLayers = currentArmourLayer;
        currentArmourLayer = 0;
        for (int i = 0; i < armourLayers.Length; i++) {
            if (i < numberOfLayers) {
                armourLayers[i].gameObject.SetActive(true);
                currentArmourLayer = i + 1;
            } else {
                // This fires for every index past the new count, not only the ones just lost. For
                // example, going from 2 to 1 of 3 layers fires for indices 1 and 2. Loss objects
                // spawn only when onArmourLoss is set.
                if (triggerEvents && onArmourLoss != null && oldLayers != 0) {
                    onArmourLoss.Invoke();
                    if (armourLayers[i].spawnOnLoss != null) {
                        armourLayers[i].spawnOnLoss.SpawnObject();
                    }
                }
                if (armourLayers[i].gameObject != null) {
                    armourLayers[i].gameObject.SetActive(false);
                }
            }
        }
    }

    private void UpdateArmourStatus(int numberOfLayers) {
        UpdateArmourStatus(numberOfLayers, true);
    }
    #endregion

    #region Lives
    public void GivePlayerExtraLife() {
        // Acts only when the entry is above 1. It lowers the entry by one; for example, 3 becomes
        // 2, never below 1.
        if (PlayerRespawner.instance != null && respawnPlayer && PlayerRespawner.instance.currentLife[playerRespawnerNumber] > 1) {
            PlayerRespawner.instance.currentLife[playerRespawnerNumber] = Mathf.Clamp(PlayerRespawner.instance.currentLife[playerRespawnerNumber] - 1, 1, PlayerRespawner.instance.maxNumberOfLives + 1);
        }
    }

    /// <summary>
    /// Records which respawner slot this character uses and turns on respawner reporting in Die().
    /// </summary>
    public void ActivatePlayerRespawnerPrompt(int num) {
        playerRespawnerNumber = num;
        respawnPlayer = true;
    }

    private void PromptPlayerRespawner() {
        if (respawnPlayer && PlayerRespawner.instance != null) {
            PlayerRespawner.instance.PlayerDied(playerRespawnerNumber, transform.position);
        }
    }
    #endregion

    void ArcadeBackendScoreCalculate()
    {
        // Acts only on an arcade machine with Custom payout. The None type, or any other setting,
        // keeps the inspector value.
        if (GameFlow.animator.GetBool("isArcadeMachine"))
        {
            if (ArcadeBackendSettings.payoutSettings.payoutOptionsType == ArcadeMachinePayoutOptionsType.Custom)
            {
                switch (ArcadeMachineScoreType)
                {
                    case ArcadeMachineDeathScoreType.BombBear:
                        arcadeKillScore = ArcadeBackendSettings.payoutSettings.scoreBombBear;
                        break;
                    case ArcadeMachineDeathScoreType.Grunt:
                        arcadeKillScore = ArcadeBackendSettings.payoutSettings.scoreGrunt;
                        break;
                    case ArcadeMachineDeathScoreType.LongRange:
                        arcadeKillScore = ArcadeBackendSettings.payoutSettings.scoreLongRange;
                        break;
                    case ArcadeMachineDeathScoreType.ShieldBear:
                        arcadeKillScore = ArcadeBackendSettings.payoutSettings.scoreShieldBear;
                        break;
                    case ArcadeMachineDeathScoreType.ShortRange:
                        arcadeKillScore = ArcadeBackendSettings.payoutSettings.scoreShortRange;
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
