using UnityEngine;

/// <summary>
/// Drives the local player's run, turn, jump and deflect; remote copies skip input and are steered
/// by FixedNetworkMovementUpdate instead.
/// </summary>
public class CharMovement : ChronosEffectedBehaviour
{
    public float movementSpeed = 10;            //The max movement speed of the character, not accounting for slopes. 
    public float turningSpeed = 10;             //How fast can the character turn from one euler angle to another.

    public float aimingSpeedMultiplier = 0.5f;  //Reduces the movement speed if the character is aiming their bow.
    public float aimingTurningSpeedMultiplier = 1.5f; //Increases the turning speed if the character is aiming their bow.

    public float acceleration = 10;             //How fast can the character accelerate to their movement speed. Shown as Speed per Second.
    public float deceleration = 10;             //How fast can the character decelerate to zero from their current speed. Shown as Speed per Second.

    public float jumpHeight;                    //The height of the bird's jump in Pixels. 
    public float jumpTime;                      //The time in seconds the jump lasts for.
    public AnimationCurve jumpCurve;            //Curve used to evaluate the jump arc.
    public float fallSpeedModifier = 0.5f;

    [HideInInspector] public bool dashing;

    float timeDeflecting;

    [HideInInspector] public bool deflecting;
    public float deflectTime = 0.5f;
    public float deflectCoolDownTime = 1f;

    [HideInInspector] public bool deflectCoolingDown;

    [HideInInspector] public float currentSpeed;

    [HideInInspector] public bool moving;       //Is the player moving?

    float speedMultiplier;                      //The multiplier on the player's speed. (Stops the player from moving faster when aiming while holding down the reverse direction.)

    float turningSpeedPercentage;               //Percent of the aiming turning speed.

    [HideInInspector] public bool jumping;      //Is the player jumping.
    [HideInInspector] public bool jumped;       //Is the player jumping.
    [HideInInspector] public bool grounded;     //Is the player on the ground.
    [HideInInspector] public float jumpVelocity;//The velocity at which the player jumps at.
    [HideInInspector] public float jumpPercentage;

    public bool disableJumpForce;               //If the player is to fall even when grounded. (used by penguin)

    [HideInInspector] public bool hanging;      //Is the player hanging from somethng.
    [HideInInspector] public bool grabbingLedge; //Is the player grabbing onto a ledge.
    [HideInInspector] public Vector3 hangingRotateTarget; //What direction should the player face.

    [HideInInspector] public bool aiming;

    Vector3 groundcheckVector;                  //A vector containing the difference in height between the character and the ground beneath him.

    LayerMask groundCheckLayerMask;             //Layers that count as ste able

    Ray[] raysTocheck;                          //Ray needed to check if in the air

    [HideInInspector] public Vector3 localMoveDirection; //Which direction is the player facing.

    Quaternion targetRotation;                  //The desired euler angle rotation for the character.
    Quaternion thisFrameRotation;               //The target rotation for this frame

    Collider colliderSelf;                      //stores our collider here

    Vector3 colliderSize;

    Rigidbody physics;                          //Store the character rigidbody code here.

    public OnDeflectEvent onDeflect;            //This event is called when the player deflects
    public UnityEngine.Events.UnityEvent onLand; //This event is called when the player touches the ground for the first time in their jump

    public CharacterAudioManager audioManager;  //Stores our audio manager

    PhotonView m_PhotonView;                    //photon view

    Vector3 lastMoveInput;                      //The last frame's move input when performing movement.

    Vector3 lastAimInput;

    void Awake()
    {
        m_PhotonView = GetComponent<PhotonView>();

        audioManager = GetComponent<CharacterAudioManager>();


        if (jumpTime == 0)
        {
            Debug.LogWarning("Jump Time = 0 on " + gameObject.name);
        }

        physics = GetComponent<Rigidbody>();
        //Make it so that only the controllers can affect the rigidbody's velocity.
        EnableYVelocityOverride();
        //Grab a reference to the colliders size
        colliderSelf = GetComponent<Collider>();
        // Size is read once here, so later ground rays assume the collider never changes size.
        colliderSize = colliderSelf.bounds.size;
        // Half the collider height downward; CheckGrounded casts this length plus 0.1 from the
        // collider centre.
        groundcheckVector = -Vector3.up * colliderSelf.bounds.size.y / 2; //Create a vector describing the act of the character being on the ground.

        //Make the ground check layer mask based off of layers that count as ground and dont count as ground.
        groundCheckLayerMask = ~((1 << LayerMask.NameToLayer("NoCollisionWithPlayer"))
                                    | (1 << LayerMask.NameToLayer("Ignore Raycast"))
                                    | (1 << LayerMask.NameToLayer("PickUp")));

        jumpVelocity = 0.0f;

        raysTocheck = new Ray[4];
        InitializeGroundCheckRays();

    }

    private void Update()
    {
        if (deflecting || deflectCoolingDown)
        {
            DeflectUpdate();
        }
    }

    /// <summary>
    /// Handles the player movement update each frame. It determines how to rotate the actual character
    /// depending on if the character is aiming, dashing or neither. 
    /// </summary>
    /// <param name="moveInput">The Vector 3 input that moves the character.</param>
    public void MoveUpdate(Vector3 moveInput)
    {
        MoveUpdate(moveInput, Vector3.zero);
    }
    /// <summary>
    /// Inputs are stored before the ownership check so remote copies still record the last values
    /// passed in.
    /// </summary>
    public void MoveUpdate(Vector3 moveInput, Vector3 aimInput)
    {
        //The last frame's move input when performing movement.

        lastMoveInput = moveInput;
        lastAimInput = aimInput;

        // Only the owning client turns input into movement; remote copies return here.
        if (m_PhotonView != null && !m_PhotonView.isMine)
        {
            return;
        }

        Vector3 rotateTarget = Vector3.zero;

        if (moveInput.magnitude > 0)
        {
            moving = true;
        }
        else
        {
            moving = false;
        }
        //we are performing an action and need to take over character rotation
        if ((deflecting || deflectCoolingDown))
        {
            // While deflecting or cooling down, move input is dropped so speed decays to zero and
            // the last target rotation is kept.
            moveInput = Vector3.zero;
        }
        //We're not aiming and not deflecting or deflect cooling down, lerp rotation to direction player is facing
        else if (!aiming)
        {
            // Not aiming, the character always runs along its own forward and steers by turning
            // toward the input.
            localMoveDirection = transform.TransformDirection(Vector3.forward);
            //We're grabing a ledge and try to rotate the correct orientation
            if (grabbingLedge)
            {
                rotateTarget = hangingRotateTarget;
            }
            else
            {
                rotateTarget = moveInput;
            }

            speedMultiplier = 1;
        }
        //We're aiming, rotate our character towards the reticle
        else
        {
            // Aiming, movement follows the raw input while the body faces the aim, allowing
            // strafing at reduced speed.
            localMoveDirection = moveInput;
            rotateTarget = aimInput;
            speedMultiplier = aimingSpeedMultiplier;
        }

        Movement(rotateTarget, moveInput);
    }

    /// <summary>
    /// What happens when the player decides the deflect?
    /// </summary>
    public void Deflect()
    {
        if (!deflecting && !deflectCoolingDown)
        {
            FMODUnity.RuntimeManager.PlayOneShot(
            "event:/Player/Deflect",
            default(Vector3));

            deflecting = true;
        }
    }


    /// <summary>
    /// What happens when the player is deflecting or cooling down a deflect?
    /// </summary>
    void DeflectUpdate()
    {
        //keep track of time
        timeDeflecting += timeline.deltaTime;

        //This is the deflect action
        if (deflecting)
        {
            // Each phase resets the timer to zero so the cooldown is timed from the end of the
            // deflect.
            if(timeDeflecting >= deflectTime)
            {
                deflecting = false;
                deflectCoolingDown = true;
                timeDeflecting = 0;
            }
        }
        //Player is not deflecting, cool down
        else if (deflectCoolingDown)
        {
            if (timeDeflecting >= deflectCoolDownTime)
            {
                deflectCoolingDown = false;
                timeDeflecting = 0;
            }
        }
    }


    void FixedUpdate()
    {
        if (m_PhotonView != null && !m_PhotonView.isMine)
        {
            return;
        }

        // Owned characters are capped at mass 1, while remote copies are raised to at least 50, so
        // local collisions push remote bodies less.
        if (physics.mass > 1f)
        {
            physics.mass = 1f;
        }

        CheckGrounded(); //DO this to update "grounded";

        Vector3 directionalVelocity = localMoveDirection * currentSpeed;
        Vector3 jumpVelocityVector = Vector3.up * jumpVelocity;

        float turningSpeedMultiplier = 1f;

        if (aiming)
        {
            turningSpeedPercentage += timeline.fixedDeltaTime;
            // The turn multiplier starts at 2 when aiming begins and reaches
            // aimingTurningSpeedMultiplier after one second of aiming; Lerp clamps past that.
            turningSpeedMultiplier = Mathf.Lerp(2, aimingTurningSpeedMultiplier, turningSpeedPercentage);
        }
        else
        {
            turningSpeedPercentage = 0;
        }

        // The lerp factor is clamped to 1; with turningSpeed 10 and a 0.02 step, 20% of the
        // remaining angle is covered per step.
        thisFrameRotation = Quaternion.Lerp(transform.rotation, targetRotation, turningSpeed * turningSpeedMultiplier * timeline.fixedDeltaTime);//Lerp for time is deltaTime

        physics.MoveRotation(thisFrameRotation);
        if (!disableJumpForce)
        {
            if (timeline.rigidbody != null)
            {
                // Velocity is overwritten each physics step, so outside forces only last one step
                // unless the Y override is disabled.
                timeline.rigidbody.velocity = directionalVelocity + jumpVelocityVector;
            }
        }
        else
        {
            if (timeline.rigidbody != null)
            {
                // With the override disabled, vertical velocity is kept so gravity drives falling.
                timeline.rigidbody.velocity = new Vector3(directionalVelocity.x, timeline.rigidbody.velocity.y, directionalVelocity.z);
            }
        }

    }

    public void NetworkPositionAdjustment(Vector3 _networkPosition)
    {
        float dist = Vector3.Distance(transform.position, _networkPosition);
        // The correction grows with distance: 3 units apart at a 0.016 step closes about 1.6% of
        // the gap.
        physics.position = Vector3.Lerp(physics.position, _networkPosition, dist*timeline.deltaTime / 3);
    }

    /// <summary>
    /// Steers a remote copy toward its last network position and fills the animation parameters by
    /// ref.
    /// </summary>
    public void FixedNetworkMovementUpdate(float _timePassed, Vector3 _networkPosition, float _speed, float _rotation, bool _aiming, 
        ref float moveX, ref float moveY, ref AnimationManager.MoveState moveState)
    {
        if (physics.mass < 50f)
        {
            physics.mass = 50f;
        }

        CheckGrounded(); //DO this to update "grounded";

        Quaternion rot = Quaternion.Euler(0, _rotation, 0);

        physics.MoveRotation(Quaternion.Lerp(transform.rotation, rot, turningSpeed * timeline.fixedDeltaTime));

        Vector3 desiredDirection = _networkPosition - transform.position;
        desiredDirection.y = 0;
        desiredDirection.Normalize();

        Vector3 predictedPosition = _networkPosition;
        // The prediction extends the network position by the time since it arrived times the
        // speed, but only when that time is under 1 and the speed within movementSpeed.
        if (_timePassed < 1 && _speed <= movementSpeed)
            predictedPosition += desiredDirection * _timePassed * _speed;
        float dist = Vector3.Distance(transform.position, predictedPosition);

        // More than 6 units off, the body teleports instead of chasing.
        if (dist > 6)
            physics.position = _networkPosition;
        else if (dist < 0.2f)
        {
            Vector3 noMove = Vector3.Lerp(physics.velocity, Vector3.zero, deceleration * timeline.fixedDeltaTime);
            // Near the target, vertical error is corrected three times harder than in the chasing
            // branch below.
            noMove.y = (_networkPosition.y - transform.position.y) * (jumpHeight / (jumpTime / 2) * 3);
            physics.velocity = noMove;
        }
        else
        {
            Vector3 nowVel = physics.velocity;
            Vector3 moveVel = desiredDirection * _speed;
            // The vertical gain is jumpHeight divided by half the jump time; with a height of 3
            // over 1 second, a 0.5 error gives 3 units per second.
            moveVel.y = (_networkPosition.y - transform.position.y) * (jumpHeight / (jumpTime / 2));

            physics.velocity = Vector3.Lerp(nowVel, moveVel, 20*timeline.fixedDeltaTime);
        }

        // This local shadows the moving field, so the field is left unchanged for remote copies.
        bool moving = _speed > .1f && dist > .1f;

        //Animation state
        if (aiming)    //aiming
        {
            Vector2 normInput = new Vector2(Vector3.Dot(desiredDirection, transform.right), Vector3.Dot(desiredDirection, transform.forward)).normalized;
                moveX = normInput.x;
                moveY = normInput.y;
        }
        else if (moving)     //running
        {
            moveY = physics.velocity.magnitude / movementSpeed;
            moveX = 0;
        }
        else        //if idle
        {
            moveX = 0;
            moveY = 0;
        }

        if (!grounded)
            moveState = AnimationManager.MoveState.Jumping;
        else if (moving)
            moveState = AnimationManager.MoveState.Running;
        else
            moveState = AnimationManager.MoveState.Still;
    }

    public PlayerNetworkSync.PlayerMovementData GetMovementData()
    {
        return new PlayerNetworkSync.PlayerMovementData
        {
            rotation = transform.rotation.eulerAngles.y,
            networkPosition = transform.position,
            speed = currentSpeed
        };
    }

    //Create the rays that are going to be used to raycast check to see if the char is grounded
    void InitializeGroundCheckRays()
    {

        // These use the facing at Awake; UpdateGroundCheckRays later resets them to world axes.
        Vector3 positiveForward = transform.forward * colliderSize.z / 2 + colliderSelf.bounds.center;
        Vector3 positiveRight = transform.right * colliderSize.x / 2 + colliderSelf.bounds.center;
        Vector3 negativeForward = colliderSelf.bounds.center - transform.forward * colliderSize.z / 2;
        Vector3 negativeRight = colliderSelf.bounds.center - transform.right * colliderSize.x / 2;
        raysTocheck[0] = new Ray(positiveForward, -Vector3.up);
        raysTocheck[1] = new Ray(positiveRight, -Vector3.up);
        raysTocheck[2] = new Ray(negativeForward, -Vector3.up);
        raysTocheck[3] = new Ray(negativeRight, -Vector3.up);
    }

    //Update ray origin to be from center of our collider
    void UpdateGroundCheckRays()
    {
        // Origins follow world axes rather than the character's facing, so the four rays stay
        // fixed as the character turns.
        raysTocheck[0].origin = Vector3.forward * colliderSize.z / 2 + colliderSelf.bounds.center;
        raysTocheck[1].origin = Vector3.right * colliderSize.x / 2 + colliderSelf.bounds.center;
        raysTocheck[2].origin = colliderSelf.bounds.center - Vector3.forward * colliderSize.z / 2;        //- forward = back
        raysTocheck[3].origin = colliderSelf.bounds.center - Vector3.right * colliderSize.x / 2;        //- right = left
    }

    /// <summary>
    /// Checks if the character is grounded by checking the collider size. Works better up and down slopes than the idea of just simply
    /// extending a 0 height raycast down from the character.
    /// </summary>
	void CheckGrounded()
    {

        UpdateGroundCheckRays();
        grounded = false;
        for (int i = 0; i < 4; i++)
        {
            Debug.DrawRay(raysTocheck[i].origin, raysTocheck[i].direction * (groundcheckVector.y * -1 + 0.1f), Color.black);

            // The rays reach 0.1 past the collider's bottom, so small gaps and slope steps still
            // count as ground.
            if (Physics.Raycast(raysTocheck[i], groundcheckVector.y * -1 + 0.1f, groundCheckLayerMask))
            {
                grounded = true;
                // Landing is reported only when falling faster than jumpHeight / jumpTime; slow
                // contact does not fire onLand.
                if (jumpVelocity < -(jumpHeight / jumpTime) && onLand != null)
                {
                    onLand.Invoke();
                }
                break;
            }
        }
    }

    /// <summary>
    /// The actual movement of the character. This rotates the character to face the passed in direction, rotates the arrow etc.
    /// IT is the implementation that both the move and aim command use as both the vectors are 3D, with aim handling moveInput
    /// differently to account for the different transform.forward.
    /// </summary>
    /// <param name="rotateTarget">The target euler angle for the character to rotate to.</param>
    /// <param name="moveInput">The raw target Vector3 that is coming in from the inputs.</param>
	void Movement(Vector3 rotateTarget, Vector3 moveInput)
    {

        // Near-zero input keeps the previous target, since LookRotation on a zero vector has no
        // defined facing.
        if (Mathf.Abs(rotateTarget.magnitude) > 0.05)
        {
            targetRotation = Quaternion.LookRotation(rotateTarget);
        }

        float angle = Quaternion.Angle(targetRotation, transform.rotation);
        // This local hides the field; it scales the target speed by how closely the character
        // faces its target: 90 degrees off gives half speed and 180 gives zero.
        float turningSpeed = 1 - (angle / 180.0f);
        if (Mathf.Abs(moveInput.magnitude) > 0.05)
        {
            currentSpeed = Mathf.MoveTowards(currentSpeed, movementSpeed * speedMultiplier * turningSpeed, acceleration * timeline.deltaTime);
        }
        else
        {
            currentSpeed = Mathf.MoveTowards(currentSpeed, 0, deceleration * timeline.deltaTime);
        }
        JumpUpdate();
    }

    /// <summary>
    /// The players jump needs to be applied on the update loop for smoothness but applied the velocity on the
    /// physics loop. This function is just the one called by the update loop to work out how much velocity
    /// should be adding to the character to create the jump effect.
    /// </summary>
    void JumpUpdate()
    {

        if (m_PhotonView != null && !m_PhotonView.isMine)
        {
            return;
        }

        // A jump only starts from the ground and not while one is in progress; jumped is not
        // cleared here.
        if (jumped && grounded && !jumping)
        {

            if (audioManager)
            {
                audioManager.Jump();
            }

            jumping = true;
            jumpPercentage = 0;
        }
        //If we are jumping but are not yet on the ground
        else if (jumping)
        {
            //Store the value of the jump percent at the beginning of the motion
            float initialJumpPercentage = jumpPercentage;

            //Increment the "percentage" of the jump depending on the time taken to jump. Thus the jump time is tied to how long the player is away from the ground for.
            jumpPercentage += 1 / jumpTime * timeline.deltaTime;

            //The velocity of our jump is equal to the speed (change in distance over time) the the character moves at.
            jumpVelocity = Mathf.Lerp(0, jumpHeight, jumpCurve.Evaluate(jumpPercentage)) - Mathf.Lerp(0, jumpHeight, jumpCurve.Evaluate(initialJumpPercentage));


            //jump less at the end of jump
            float jumpVelocityPerFrame = jumpVelocity / timeline.deltaTime;

            // Turns the per-frame height difference from the curve into a velocity by dividing by
            // the frame time.
            if (jumpVelocityPerFrame > jumpVelocity)
            {
                jumpVelocity = jumpVelocity / timeline.deltaTime;
            }
            else if (Mathf.Abs(jumpVelocityPerFrame) > Mathf.Abs(jumpVelocity))
            {
                jumpVelocity = jumpVelocity / timeline.deltaTime;
            }

            //if we are at the end of the jump, stop it
            if (jumpPercentage >= 0.9)
            {
                jumping = false;
                jumpPercentage = 0;
            }
            //or if we are grounded and the velocity has become negative due to time lag? allows the char to land earlier
            else if (grounded && jumpVelocity < 0)
            {
                jumping = false;
                jumpPercentage = 0;
            }
        }
        else if(grounded)
        {
            jumpVelocity = 0;
        }
        //The character is not touching the ground but is not jumping, start falling
        else if (!grounded)
        {
            //Store the jump velocity as negative.
            //Increment the "percentage" of the jump depending on the time taken to jump. Thus the jump time is tied to how long the player is away from the ground for.
            float jumpPercentageFall = 1 - (1f - 1 / jumpTime * timeline.deltaTime);

            //The velocity of our jump is equal to the speed (change in distance over time) the the character moves at.
            float fallVelocity = Mathf.Lerp(0, jumpHeight, jumpCurve.Evaluate(jumpPercentageFall)) - Mathf.Lerp(0, jumpHeight, jumpCurve.Evaluate(1));

            if (timeline.deltaTime > 0)
            {
                //linear interpolate for smooth drop off transition
                jumpVelocity = Mathf.Lerp(jumpVelocity, fallSpeedModifier * -fallVelocity / timeline.deltaTime, 3 * timeline.deltaTime);
            }
            else
            {
                jumpVelocity = 0;
            }
        }
    }

    /// <summary>
    /// Hands vertical motion back to gravity; FixedUpdate then keeps the rigidbody's own Y
    /// velocity.
    /// </summary>
    public void DisableYVelocityOverride()
    {
        timeline.rigidbody.useGravity = true;
        disableJumpForce = true;
    }

    public void EnableYVelocityOverride()
    {
        timeline.rigidbody.useGravity = false;
        disableJumpForce = false;
    }

    public Rigidbody GetRigidbody()
    {
        return physics;
    }

    public void SetOverrideYVelocity(float newYVelocity)
    {
        timeline.rigidbody.velocity =
            new Vector3(timeline.rigidbody.velocity.x, newYVelocity, timeline.rigidbody.velocity.z);
    }
}
