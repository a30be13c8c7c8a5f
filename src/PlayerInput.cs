/*
 * Reads one player's controls each frame, from a PlayerActions device or, on an arcade machine,
 * from ArcadeMachineCommunication by player number. It feeds these into the base character input's
 * move, aim, jump, dash, taunt and power-up checks. Move and gamepad aim are rotated into the main
 * camera's flattened frame, while keyboard aim comes from the mouse ray hitting a horizontal plane
 * through the player. It also handles spawn effects, power-up pickup, the ground circle marker and
 * networked set-on-fire, which only the setting player's owning client starts, by RPC.
 */
using UnityEngine;

public class PlayerInput : BaseCharacterInput {

	public int playerNumber = 1;
	public Camera cameraForMovement;
	[HideInInspector]
	public PlayerActions actions;

	public ConditionalGameObject hatsObject;
	public Transform playerCircle;
	private float projectorLerpPercent;
	private bool taunted;

	[HideInInspector]
	public DeathManager m_DeathManager;
	[HideInInspector]
	public RagdollManager m_RagdollManager;

	public GameObject spawnEffectPrefab;
	private float spawnInSizeOfProjector = 4.0f;
	private float startSizeOfProjector = 1.2f;
	private float timeToScaleProjector = 1.0f;
	private bool isArcadeMachine = false;

	public ParticleSystem powerUpEffect;

	public Fire firePrefab;

	private AimAssist aimAssist;

	void OnEnable()
	{
		m_PhotonView = GetComponent<PhotonView>();
		m_RagdollManager = GetComponent<RagdollManager>();
		m_DeathManager = GetComponent<DeathManager>();
	}

	// Use this for initialization
	void Start ()
	{
		// The arcade flag is read once here; later input paths use it to choose between actions
		// and ArcadeMachineCommunication.
		isArcadeMachine = GameFlow.animator.GetBool("isArcadeMachine");

		aimAssist = new AimAssist(transform);

		if (GameFlow.isPlayerLobby || GameFlow.isArcadeMode)
		{
			SpawnSpawnEffect(0.1f);
		}
	}

	void Update()
	{
		base.Update();
		PositionPlayerCircle();
	}

	protected override void SetUp()
	{
		base.SetUp();
		cameraForMovement = Camera.main;
	}

	public void PlayPowerUpEffect()
	{
		if (powerUpEffect != null)
			powerUpEffect.Play();
	}

	protected override void GetInput()
	{
		if (canMove && canReceiveInput)
		{
			if (actions != null)
			{
				// actions takes precedence over the arcade feed when both are available.
				moveInput = actions.Move;
			}
			else if (isArcadeMachine)
			{
				moveInput = ArcadeMachineCommunication.instance.playerInput[playerNumber - 1].MoveInput;
			}
		}
		else
		{
			moveInput = Vector2.zero;
		}

		if (aimArcManager) // only needed for players
		{
			if (canAim && canReceiveInput)
			{
				GetAimInput();
			}
			else
			{
				aimInput = Vector2.zero;
			}
		}

		if (isArcadeMachine)
		{
			arcadeShootButtonDown = ArcadeMachineCommunication.instance.playerInput[playerNumber - 1].Shoot;
		}

		// AimAndShootCheck runs before the camera conversion below, so it sees aim as read this
		// frame.
		AimAndShootCheck();

		moveInput = InputToCameraLocal(moveInput);

		// Keyboard aim is already a world direction from the mouse ray, so only gamepad aim is
		// rotated by the camera.
		if ((actions != null && !actions.IsKeyboard()))
		{
			aimInput = InputToCameraLocal(aimInput);
		}

		if (aimAssist != null && actions!= null && !actions.IsKeyboard())
		{
			aimInput = aimAssist.CaluclateAimAssist(aimInput);
		}

		if (canJump)
		{
			bool jumpKey = false;
			if (actions != null)
			{
				jumpKey = (bool) actions.Jump;
			}
			else if (isArcadeMachine)
			{
				jumpKey = ArcadeMachineCommunication.instance.playerInput[playerNumber - 1].Jump;
			}

			// jumping still holds last frame's key state here, so jumped is true only on the first
			// frame of a press; a three-frame hold gives true, false, false.
			if (jumpKey && !jumping && canMove && canReceiveInput)
			{
				jumped = true;
			}
			else
			{
				jumped = false;
				
			}
			if (jumpKey)
			{
				jumping = true;
			}
			else
			{
				jumping = false;
			}
		}
		else
		{
			jumping = false;
			jumped = false;
		}
		TauntCheck();
		PowerPebbleCheck();
		if (actions != null)
		{
			DashCheck((bool) actions.Dash);
		}
		else if (isArcadeMachine)
		{
			DashCheck(ArcadeMachineCommunication.instance.playerInput[playerNumber - 1].Dash);
		}
	}

	void GetAimInput()
	{
		if (actions != null)
		{
			if (actions.IsKeyboard())
			{
				Plane playerPlane = new Plane(Vector3.up, transform.position);
				Ray ray = cameraForMovement.ScreenPointToRay(Input.mousePosition);
				float hitdist = 0.0f;
				playerPlane.Raycast(ray, out hitdist);
				Vector3 targetPoint = ray.GetPoint(hitdist);
				// bool.GetHashCode gives 1 for true and 0 for false, so the aim is zeroed unless
				// the left mouse button is held.
				aimInput = (targetPoint - transform.position) * (Input.GetMouseButton(0).GetHashCode());
				if (aimInput != Vector3.zero)
				{
					aimInput.Normalize();	
				}
			}
			else
			{
				aimInput = actions.Aim;
			}
		}
		else if (isArcadeMachine)
		{
			aimInput = ArcadeMachineCommunication.instance.playerInput[playerNumber - 1].AimInput;
		}
	}

	private void PowerPebbleCheck()
	{
		if (GameFlow.animator && GameFlow.isArcadeMode && PowerPebbleManager.instance && canReceiveInput)
		{
			if (actions != null && actions.Interact)
			{
				PowerPebbleManager.instance.PebblePowerUpCheck();
			}
		}
	}

	public void SpawnSpawnEffect(float delay)
	{
		if (GameFlow.isArenaMode && GameFlow.isMap)
		{
			// In arena map mode each player's effect is staggered by 0.2 s per player number:
			// delay 0.1 for player 3 waits 0.7 s. The coroutine waits in Unity's scaled time,
			// while the other path waits on the timeline.
			StartCoroutine(SpawnSpawnEffectEnumerator(delay + 0.2f * playerNumber));
		}
		else
		{
			timeline.Plan(delay, SpawnSpawnEffect);
		}
	}

	System.Collections.IEnumerator SpawnSpawnEffectEnumerator(float delay)
	{
		yield return new WaitForSeconds (delay);
		SpawnSpawnEffect();
	}

	void SpawnSpawnEffect()
	{
		// Nothing spawns if the object was disabled during the wait.
		if (gameObject.activeInHierarchy && spawnEffectPrefab)
		{
			Instantiate(spawnEffectPrefab, transform.position, spawnEffectPrefab.transform.localRotation);
		}
	}

	void TauntCheck()
	{
		if (canReceiveInput && audioManager && actions != null)
		{
			if (actions.Taunt)
			{
				// taunted latches after one taunt and resets only when no taunt button is held, so
				// a held button plays one taunt; Taunt wins over Taunt2, and so on down the chain.
				if (!taunted)
				{
					audioManager.PlayTaunt(0);
					taunted = true;
				}
			}
			else if (actions.Taunt2)
			{
				if (!taunted)
				{
					audioManager.PlayTaunt(1);
					taunted = true;
				}
			}
			else if (actions.Taunt3)
			{
				if (!taunted)
				{
					audioManager.PlayTaunt(2);
					taunted = true;
				}
			}
			else if (actions.Taunt4)
			{
				if (!taunted)
				{
					audioManager.PlayTaunt(3);
					taunted = true;
				}
			}
			else
			{
				taunted = false;
			}
		}
	}

	public void GivePowerUp(PowerUpType powerUpType)
	{
		if (audioManager)
		{
			audioManager.GotPowerUp();
		}

		if (ArcadeScoreKeeper.instance != null)
		{
			ArcadeScoreKeeper.instance.GotPowerUp(playerNumber, powerUpType);
		}

		if (powerUpType != PowerUpType.Armor)
		{
			if (hatsObject)
			{
				// The hat index is the power-up's enum value minus one, and the same numeric value
				// is cast to ArrowType.
				hatsObject.objectIndex = (int) powerUpType - 1;
			}
			
			if (shootArrow)
			{
				shootArrow.arrowType = (ArrowType) powerUpType;
			}
		}
		else
		{
			// Armor gives armour instead of changing the hat or arrow.
			if (deathManager)
				deathManager.GiveArmour();
		}	
		
		if (GameFlow.isArenaMode)
		{
			AnalyticsCall.PowerUpPickedUp(powerUpType.ToString());
		}

		PlayPowerUpEffect();
	}

	public void PositionPlayerCircle()
	{
		RaycastHit hit;
		// The ray starts one unit above the player and has no length limit or layer mask; the
		// circle sits 0.2 above whatever it hits first.
		if (playerCircle && Physics.Raycast(transform.position + Vector3.up, Vector3.down, out hit))
		{			
			playerCircle.transform.position = hit.point + Vector3.up * 0.2f;
		}
	}

	public void RemoveHat()
	{
		if (hatsObject)
		{
			hatsObject.DisableAll();
		}
	}

	public override void ShootArrow(bool doubleSpeed)
	{
		base.ShootArrow(doubleSpeed);
		Vibrate(0.6f, 0.1f);
	}

	public void Vibrate(float intensity, float time)
	{
		if (actions != null)
		{
			// Only players with PlayerActions get vibration, so arcade input never vibrates.
			PlayerInputManager.VibratePlayer(playerNumber, intensity, time);
		}
	}

	public PlayerActions ReturnActions()
	{
		return actions;
	}

	/// <summary>
	/// Same camera-flattening conversion as in the flop controller: zero input stays zero, and the
	/// result is not renormalized.
	/// </summary>
	public Vector3 InputToCameraLocal(Vector3 inputVector)
	{
		if ((inputVector.x == 0.0f && inputVector.y == 0.0f && inputVector.z == 0.0f))
		{
			// We don't have an input vector.
			return Vector3.zero;
		}
		
		if (cameraForMovement)
		{
			inputVector = cameraForMovement.transform.TransformDirection(inputVector);
			inputVector.y = 0;
		}

		return inputVector;
	}

	public bool HasArmour()
	{
		return deathManager.HasArmour();
	}

	public void SetPlayerOnFire(int playerSetBy)
	{
		// Only the client owning the player who lit the fire sends the RPC, so the fire is created
		// once on every client via the server; playerSetBy is a 1-based slot number.
		if (playerSetBy > 0 && PlayerManager.instance.PlayerSlots[playerSetBy - 1].m_ArrowHeadsPlayer != null &&
			PlayerManager.instance.PlayerSlots[playerSetBy - 1].m_ArrowHeadsPlayer.m_PhotonView.isMine)
		{
			m_PhotonView.RPC("RPC_SetPlayerOnFire", PhotonTargets.AllViaServer, playerSetBy);
			AchievementDataTracker.ActivateAchievement(playerSetBy, "There Are Some Who Call Me…Tim");
		}
	}

	[PunRPC]
	void RPC_SetPlayerOnFire(int playerSetBy)
	{
		// The fire is parented to this player so it follows them, then given unit local scale and
		// claimed for playerSetBy before SetFire.
		Fire fireToPlayer = (Fire) Instantiate(firePrefab, transform.position + Vector3.up, transform.rotation, transform);
		fireToPlayer.transform.localScale = Vector3.one;
		fireToPlayer.Claim(playerSetBy);
		fireToPlayer.charInput = this;
		fireToPlayer.SetFire();
	}
	
}
