/*
 * Drives a ragdoll player's charged hop ("flop") on a Chronos timeline. Each Update, while active,
 * it refreshes grounded from downward raycasts, reads input, then advances the jump. FixedUpdate
 * writes the resulting vertical and horizontal speeds straight into the rigidbody velocity.
 * Holding the flop button charges a percentage that sets jump height, speed and duration.
 * Releasing while grounded hands the position, direction and charge to the linked
 * ArrowHeadsPlayer, and the jump itself begins only when ReceiveFlopMessage is called with those
 * values. Activate must run first: it links the player slot and turns on active after
 * activationDelay.
 */
using UnityEngine;
using Chronos;

public class PlayerFlopController : ChronosEffectedBehaviour {

	private PlayerActions actions;
	private ArrowHeadsPlayer arrowHeadsPlayer;

	public GameObject playerMeshObject;
	public GameObject disappearEffect;
	private float disappearTime = 1.5f;
	public float jumpForce = 50.0f;
	public float coolDownBetweenJumps = 1.0f;
	public float activationDelay = 2.0f;
	/// <summary>
	/// Timeline time of the last flop sent or landed; GetInput compares it with
	/// coolDownBetweenJumps before allowing another.
	/// </summary>
	private float timeAtLastJumped;
	public float chargeTime = 2.0f;
	
	private Transform cameraForMovement;
	
	public Transform[] groundCheckPoints;

	public Transform[] followPlayer;
	public OnFlopEvent onFlop;

	private float timeToNextUpdate;                 
	/// <summary>
	/// Gates Update and FixedUpdate. It is set by a planned SetActiveToTrue after Activate, and
	/// AddForce clears it for a while.
	/// </summary>
	private bool active = false;
	public bool canFlop = false;
	public bool grounded = false;
	private LayerMask groundCheckLayerMask;
	private const float groundCheckRayLength = 0.7f;

	private float jumpTime;
	public float minJumpHeight;
	public float maxJumpHeight;
	public float minMovementSpeed;
	public float maxMovementSpeed;
	public float minJumpTime;
	public float maxJumpTime;

	private float chargePercentage = 0.0f;
	private bool charging = false;

	private float timeOfLastStun;

	public ParticleSystem chargeParticles;

	private bool chargeRelease = false;
	/// <summary>
	/// jumpVelocity and moveVelocity are recomputed each frame in JumpUpdate and applied in
	/// FixedUpdate.
	/// </summary>
	public float jumpPercentage;
	public float jumpVelocity;
	private float moveVelocity;

	public AnimationCurve movementSpeedCurve;
	public AnimationCurve jumpCurve;

	private float jumpHeight = 3.0f;
	private float movementSpeed = 3.0f;

	public float fallSpeedModifier = 0.5f;
	private float fallSpeed = -20.0f;

	private bool buttonHeld;
	private bool buttonDown;

	/// <summary>
	/// Horizontal direction of the current flop, taken from the force passed to ReceiveFlopMessage;
	/// it starts as up until the first flop.
	/// </summary>
	private Vector3 moveVector;

	[HideInInspector]
	public Vector3 moveInput;

	public bool jumping = false;

	/// <summary>
	/// Mirrors whether limb colliders are on, so JumpUpdate re-enables them only once per flop.
	/// </summary>
	private bool childrenCollision = true;

	private bool arcadeMachine;

	private int playerNumber = 0;

	private Rigidbody hipRigidBody;
	private Rigidbody[] childRigidBodies;
	/// <summary>
	/// Each rigidbody's rest localPosition, index-matched to childRigidBodies, used by SetPosition
	/// to rebuild the pose.
	/// </summary>
	private Vector3[] childLocalPositions;

	// Use this for initialization
	void Start ()
	{
		// Ground rays hit every layer except Rig and Ignore Raycast, so the player's own ragdoll
		// parts never count as ground.
		groundCheckLayerMask = ~((1 << LayerMask.NameToLayer("Rig")) | (1 << LayerMask.NameToLayer("Ignore Raycast")));
		moveVector = Vector3.up;
		hipRigidBody = GetComponent<Rigidbody>();
		// GetComponentsInChildren also returns the hip's own rigidbody, which is why later loops
		// skip it.
		childRigidBodies = GetComponentsInChildren<Rigidbody>();
		childLocalPositions = new Vector3[childRigidBodies.Length];
		for (int i = 0; i < childLocalPositions.Length; i++)
		{
			childLocalPositions[i] = childRigidBodies[i].transform.localPosition;
		}
	}

	public void Activate(int _playerNumber)
	{
		PlayerActions tempActions = null;
		// Only player numbers 1 to 4 with a filled slot and an ArrowHeadsPlayer are accepted, and
		// the slot index is the number minus one; anything else leaves this controller untouched.
		if (_playerNumber > 0 && _playerNumber < 5 && PlayerManager.instance.PlayerSlots[_playerNumber - 1] != null && PlayerManager.instance.PlayerSlots[_playerNumber - 1].m_ArrowHeadsPlayer != null)
		{
			tempActions = PlayerManager.instance.PlayerSlots[_playerNumber - 1].m_Character.actions;
			arrowHeadsPlayer = PlayerManager.instance.PlayerSlots[_playerNumber - 1].m_ArrowHeadsPlayer;
			arrowHeadsPlayer.currentFlopController = this;
			playerNumber = _playerNumber;
			// active stays false for activationDelay seconds of timeline time, so input handling
			// and velocity writes start late.
			timeline.Plan(activationDelay, SetActiveToTrue);
		}
		if (tempActions != null)
		{
			if(tempActions != null)
				actions = tempActions;
			cameraForMovement = Camera.main.transform;
			canFlop = true; 			
			gameObject.SetActive(true);
		}
	}
	
	public int GetPlayerNumber()
	{
		return playerNumber;
	}

	public void ArcadeMachine_Activate(int _playerNumber)
	{

	}

	public void Disappear()
	{
		timeline.Plan(disappearTime, DisappearSelf);
	}

	private void DisappearSelf() {
		if (disappearEffect) {
			Instantiate(disappearEffect, transform.position, Quaternion.identity);
		}

		if (playerMeshObject) {
			playerMeshObject.SetActive(false);
		}

		gameObject.SetActive(false);
	}
	
	public void SetActiveToTrue()
	{
		active = true;	
	}

	void Update()
	{
		if (followPlayer.Length > 0)
		{
			for (int i = 0; i < followPlayer.Length; i++)
			{
				followPlayer[i].position = transform.position;
			}
		}

		if (active)
		{
			// Order matters: grounded must be fresh before GetInput decides whether a release may
			// flop, and JumpUpdate then uses the same value to end a descent.
			CheckGrounded();
			GetInput();
			JumpUpdate();
		}
	}

	void GetInput()
	{
		chargeRelease = false;

		if (actions != null)
		{
			moveInput = new Vector3(actions.Move.X, 0, actions.Move.Y);
		}
		
		moveInput = InputToCameraLocal(moveInput);

		if (canFlop)
		{
			// buttonDown marks only the first frame of a press, and only once the cooldown has run
			// out.
			if (FlopButton() && !buttonHeld && (timeline.time - timeAtLastJumped > coolDownBetweenJumps))
			{
				buttonDown = true;
			}
			else
			{
				buttonDown = false;
			}

			if (FlopButton())
			{
				if (active)
				{
					ChargeUpdate();
				}

				buttonHeld = true;
			}
			else
			{                       
				// A flop fires on release, not on press, so the charge built up while holding is
				// what gets sent.
				if (buttonHeld && grounded && !jumping && (timeline.time - timeAtLastJumped > coolDownBetweenJumps))
				{                       
					SendFlopMessage();                    
				}

				buttonHeld = false;
			}
		}
		else
		{
			buttonHeld = false;
			buttonDown = false;
		}		
	}

	void SendFlopMessage() {
		// Stamping the time here starts the cooldown before the jump itself begins in
		// ReceiveFlopMessage.
		timeAtLastJumped = timeline.time;
		if (arrowHeadsPlayer) {
			// moveInput, already flattened into camera space, is sent as the flop direction.
			arrowHeadsPlayer.SendFlopMessage(transform.position, moveInput, chargePercentage);
		}
	}

	/// <summary>
	/// Starts a flop from a given start point, direction and charge, filling the rigidbody caches
	/// here if Start has not filled them yet.
	/// </summary>
	public void ReceiveFlopMessage(Vector3 start, Vector3 force, float _chargePercentage) {
		if (hipRigidBody == null)
		{
			hipRigidBody = GetComponent<Rigidbody>();
		}
		if (childRigidBodies == null)
		{
			childRigidBodies = GetComponentsInChildren<Rigidbody>();
			childLocalPositions = new Vector3[childRigidBodies.Length];
			for (int i = 0; i < childLocalPositions.Length; i++)
			{
				childLocalPositions[i] = childRigidBodies[i].transform.localPosition;
			}
		}

		// Jump height, speed and time are set from the sent charge before ChargeStop zeroes
		// chargePercentage, so that reset does not affect this flop.
		SetChargedVariables(_chargePercentage);
		SetPosition(start);
		chargeRelease = true;
		ChargeStop();
		jumping = true;
		jumpPercentage = 0.0f;
		if (onFlop != null)
		{
			onFlop();
		}

		// moveVector keeps the input's length, so a partial stick tilt gives a slower horizontal
		// move in FixedUpdate.
		moveVector = force;
	}

	void SetPosition(Vector3 position)
	{
		if (hipRigidBody != null && childRigidBodies != null && childRigidBodies.Length > 0)
		{
			// The hip is moved first; each limb is then placed from its parent's transform using its
			// stored rest offset.
			hipRigidBody.position = position;
			for (int i = 0; i < childRigidBodies.Length; i++)
			{
				childRigidBodies[i].ResetInertiaTensor();
				if (childRigidBodies[i]!= hipRigidBody)
				{
					childRigidBodies[i].position = childRigidBodies[i].transform.parent.TransformPoint(childLocalPositions[i]);
					childRigidBodies[i].detectCollisions = false;
				}
			}
			// Limb collisions stay off until JumpUpdate passes a quarter of the jump.
			SetCollisionDetectionOnChildRigidBodies(false);
		}
	}

	void SetCollisionDetectionOnChildRigidBodies(bool state)
	{
		if (hipRigidBody != null && childRigidBodies != null && childRigidBodies.Length > 0)
		{
			childrenCollision = state;
			for (int i = 0; i < childRigidBodies.Length; i++)
			{
				if (childRigidBodies[i]!= hipRigidBody)
					childRigidBodies[i].detectCollisions = state;
			}
		}
	}

	bool FlopButton()
	{
		if (!arcadeMachine && actions != null)
		{
			// Jump, Interact and Dash all count as the flop button.
			return ((bool) actions.Jump || (bool) actions.Interact || (bool) actions.Dash);
		}
		else if (arcadeMachine)
		{
			if (ArcadeMachineCommunication.instance && playerNumber > 0 && playerNumber < 5)
				return (ArcadeMachineCommunication.instance.playerInput[playerNumber - 1].Jump || ArcadeMachineCommunication.instance.playerInput[playerNumber - 1].Dash || ArcadeMachineCommunication.instance.playerInput[playerNumber - 1].Shoot);
		}

		return false;
	}

	void ChargeStart()
	{
		chargePercentage = 0.0f;
		charging = true;
		if (chargeParticles)
		{
			chargeParticles.Play();
		}
	}

	void ChargeUpdate()
	{
		if (!charging)
		{
			if (!jumping)
			{
				if (grounded)
				{
					ChargeStart();
				}
			}
		}
		else
		{
			if (chargePercentage < 1.0f)
			{
				// Each second adds 1/chargeTime: with chargeTime 2, a one-second hold gives 0.5
				// and full charge takes two seconds. The last step can pass 1, but Mathf.Lerp
				// clamps it in SetChargedVariables.
				chargePercentage += 1.0f / chargeTime * timeline.deltaTime;
				SetChargedVariables(chargePercentage);
			}
			else if (chargeParticles && chargeParticles.isPlaying)
			{
				chargeParticles.Stop();
			}
		}
	}

	void SetChargedVariables(float percentage)
	{
		// Lerp clamps percentage to 0–1; for example min 2, max 4 and 0.5 give a height of 3.
		jumpHeight = Mathf.Lerp(minJumpHeight, maxJumpHeight, percentage);
		movementSpeed = Mathf.Lerp(minMovementSpeed, maxMovementSpeed, percentage);
		jumpTime = Mathf.Lerp(minJumpTime, maxJumpTime, percentage);
	}

	void ChargeStop()
	{
		chargePercentage = 0.0f;
		charging = false;
		if (chargeParticles)
		{
			chargeParticles.Stop();
		}
		chargeRelease = false;		
	}

	void FixedUpdate()
	{
		if (active)
		{
			// Velocity is overwritten every physics step, so other forces on the hip have no
			// lasting effect while active.
			timeline.rigidbody.velocity = jumpVelocity * Vector3.up + moveVector * moveVelocity;
		}

	}

	void JumpUpdate()
	{
		if (jumping)
		{
			float oldPercentage = jumpPercentage;
			// Progress advances by deltaTime/jumpTime; with jumpTime 0.5 the jump reaches 0.9 and
			// ends after 0.45 seconds.
			jumpPercentage += 1.0f / jumpTime * timeline.deltaTime;
			
			// The height difference between the curve at this frame's and last frame's progress is
			// this frame's displacement; jumpHeight 3 with the curve going from 0.50 to 0.53 gives
			// 0.09.
			jumpVelocity = Mathf.Lerp(0.0f, jumpHeight, jumpCurve.Evaluate(jumpPercentage)) - Mathf.Lerp(0.0f, jumpHeight, jumpCurve.Evaluate(oldPercentage));            
			float testJumpVelocity = jumpVelocity / timeline.deltaTime;
			// Both branches divide by deltaTime to turn displacement into speed (0.09 over 0.02 s
			// gives 4.5); the division is skipped only when it would not grow the magnitude, such
			// as zero displacement or a deltaTime of 1 or more.
			if (testJumpVelocity > jumpVelocity)
			{
				jumpVelocity = jumpVelocity / timeline.deltaTime;
			}
			else if (Mathf.Abs(testJumpVelocity) > Mathf.Abs(jumpVelocity))
			{
				jumpVelocity = jumpVelocity / timeline.deltaTime;
			}

			if (jumpPercentage > 0.25f && !childrenCollision)
			{
				SetCollisionDetectionOnChildRigidBodies(true);
			}
			// The jump ends at 90% progress or on touching ground while descending, and either
			// ending restarts the cooldown.
			if (jumpPercentage >= 0.9)
			{
				jumping = false;
				timeAtLastJumped = timeline.time;
			}
			else if (grounded && jumpVelocity < 0)
			{
				jumping = false;
				timeAtLastJumped = timeline.time;
			}
			
			moveVelocity = Mathf.Lerp(0.0f, movementSpeed, movementSpeedCurve.Evaluate(jumpPercentage));
		}
		else
		{     
			// Between jumps both speeds ease toward rest and fallSpeed; with fallSpeedModifier 0.5
			// and deltaTime 0.02, each frame closes 1% of the gap.
			moveVelocity = Mathf.Lerp(moveVelocity, 0, timeline.deltaTime * fallSpeedModifier);
			jumpVelocity = Mathf.Lerp(jumpVelocity, fallSpeed, timeline.deltaTime * fallSpeedModifier);
		}
	}

	/// <summary>
	/// Turns stick input into a camera-relative world direction on the ground plane. The result is
	/// not renormalized, so with a camera pitched 45° down, input (0,0,1) comes out with a length
	/// of about 0.71.
	/// </summary>
	private Vector3 InputToCameraLocal(Vector3 inputVector)
	{
		if ((inputVector.x == 0.0f && inputVector.y == 0.0f && inputVector.z == 0.0f))
		{
			// We don't have an input vector.
			return Vector3.zero;
		}
		
		if (cameraForMovement)
		{
			inputVector = cameraForMovement.TransformDirection(inputVector);
			inputVector.y = 0;
		}

		return inputVector;
	}	
	
	Vector3 MovementForce(Vector3 input)
	{
		return input * jumpForce + Vector3.up * jumpHeight;
	}           

	void OnCollisionEnter(Collision target)
	{		
		RecieveCollision(target);
	}

	public void RecieveCollision(Collision target)
	{
		// Collisions only matter mid-flop. Player and Hit Effect objects qualify, except that in
		// arcade mode with a GameFlow animator only Hit Effect objects do, and a one-second
		// cooldown limits stuns.
		if (jumping)
		{			
			if (target.gameObject.tag == "Player" || target.gameObject.tag == "Hit Effect")
			{
				if (GameFlow.animator == null || !GameFlow.isArcadeMode || target.gameObject.tag != "Player")
				{
					if (timeline.time - timeOfLastStun > 1.0f)
					{
						DashManager targetStun = target.gameObject.GetComponent<DashManager>();
						if (targetStun)
						{
							if (arrowHeadsPlayer != null)
							{
								// In a networked game only the owning client sends the stun RPC,
								// to all clients via the server; a copy owned elsewhere stuns
								// nobody. Without an ArrowHeadsPlayer the stun is applied
								// directly.
								if (arrowHeadsPlayer.m_PhotonView != null && arrowHeadsPlayer.m_PhotonView.isMine)
								{
									// We are the local player so send the RPC to the target
									PhotonView targetPhotonView = targetStun.gameObject.GetComponent<PhotonView>();
									if (targetPhotonView != null)
									{
										targetPhotonView.RPC("RPCStunPlayer", PhotonTargets.AllViaServer, 1.0f);
										timeOfLastStun = timeline.time;
									}
								}
							}
							else
							{
								targetStun.StunPlayer(1.0f);
								timeOfLastStun = timeline.time;
							}
						}

						// FlopHit runs inside the same cooldown check but does not restart the
						// cooldown.
						IFlopHitable flopHitable = target.gameObject.GetComponent<IFlopHitable>();
						if (flopHitable != null)
						{
							flopHitable.FlopHit(this);
						}
					}
				}
			}
		}
	}

	public void AddForce(Vector3 force, float timeToDeactivate)
	{
		// Clearing active stops FixedUpdate from overwriting the impulse's velocity until
		// SetActiveToTrue runs after timeToDeactivate.
		active = false;
		timeline.rigidbody.AddForce(force, ForceMode.Impulse);			
		timeline.Plan(timeToDeactivate, SetActiveToTrue);
		ChargeStop();
	}

	void CheckGrounded()
	{
		// Ground is probed only when falling or not jumping; on the way up grounded stays false,
		// so JumpUpdate cannot end the jump at takeoff.
		if (Vector3.Dot(timeline.rigidbody.velocity, Vector3.down) > 0.0f || !jumping)
		{
			if (groundCheckPoints.Length > 0)
			{
				for (int i = 0; i < groundCheckPoints.Length; i++)
				{
					Debug.DrawRay(groundCheckPoints[i].position, Vector3.down * groundCheckRayLength, Color.black);
					RaycastHit hit;
					if (Physics.Raycast(groundCheckPoints[i].position, Vector3.down, out hit, groundCheckRayLength, groundCheckLayerMask))
					{
						// One hit from any probe point is enough; when no ray hits, grounded is
						// set false.
						grounded = true;
						return;
					}
				}
			}
			grounded = false;
		}
		else
		{
			grounded = false;
		}
	}
}
