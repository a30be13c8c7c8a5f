/*
 * Shared enemy AI that produces moveInput and aimInput for the BaseCharacterInput pipeline instead
 * of moving the body itself. On Start the enemy registers with EnemyManager, asks it for targets,
 * and sets its NavMeshAgent to plan paths only, so MoveToPoint pulls the agent back to the
 * transform on every call. Each FixedUpdate checks one entry of localTargetList and may switch
 * currentTarget. Subclasses choose a targetPoint, may have it replaced by AvoidEnemyReticle, and
 * then call MoveToPoint. GetInput calls the MoveInputUpdate and AimInputUpdate hooks, and the
 * aiming cycle in AimAtTarget is reset by ShootArrow.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;

public class BaseEnemy : BaseCharacterInput {

    protected NavMeshAgent agent;

    /// <summary>
    /// TargetCheck reads its Length on every FixedUpdate, so this list must be assigned before the
    /// first physics step.
    /// </summary>
    public Transform[] localTargetList;

    public Transform currentTarget;
    /// <summary>
    /// Index of the next entry TargetCheck examines. It advances by one per FixedUpdate and wraps
    /// to zero, so with four targets each one is rechecked every fourth step.
    /// </summary>
    public int targetCheckIter;

    /// <summary>
    /// Seconds after a target switch during which TargetCheck will only switch to a candidate
    /// inside emergencyTargetDistance.
    /// </summary>
    public float minimumTargetFocusTime = 2f;
    private float timeLastTargetAquired;


    protected Vector3 targetPoint;
    /// <summary>
    /// Offset from the target's pivot to the centre of its collider bounds, set by SetNewTarget, so
    /// aiming goes at the middle of the body.
    /// </summary>
    protected Vector3 targetOffset;

    private float distanceToTarget;

    /// <summary>
    /// Index-aligned with localTargetList. A slot is null when that target has no AimArcManager,
    /// and AvoidEnemyReticle skips null slots.
    /// </summary>
    protected AimArcManager[] enemyAim;

    private float emergencyTargetDistance = 2f;

    /// <summary>
    /// Per-target reticle state for AvoidEnemyReticle: the latest dodge-relevant reticle point, its
    /// smoothed per-step change, and the point from the previous step.
    /// </summary>
    private Vector3[] enemyReticlePos;
    private Vector3[] reticleMovement;
    private Vector3[] prevEnemyReticlePos;

    /// <summary>
    /// Multiplied by deltaTime, so the smoothed reticle movement moves only a small fraction toward
    /// each new change per step.
    /// </summary>
    private float reticleMovementLerp = 0.1f;

    /// <summary>
    /// Radius around a hostile reticle that triggers a dodge, and also how far sideways from that
    /// reticle the dodge point is placed.
    /// </summary>
    public float enemyReticleAvoidance = 3f;
    private Vector3 avoidanceVector;

    private Vector3 avoidTarget;
    private float sqrDistanceToEnemyReticle;

    /// <summary>
    /// Stays set for avoidTime seconds after the last reticle in range, and timeAvoided counts that
    /// quiet time.
    /// </summary>
    public bool avoid;
    public float avoidTime = 1f;
    public float timeAvoided;

    /// <summary>
    /// A dodge ends once the agent's remaining path distance falls below this value.
    /// </summary>
    private float avoidanceTargetReachQualification = 0.5f;

    /// <summary>
    /// Holds the timeline time of the last shot, not an elapsed duration.
    /// </summary>
    private float timeSinceLastShot;

    public float minTimeBetweenShots = 1f;

    private Vector3 lastTargetPosition;
    /// <summary>
    /// Smoothed lead added to the target position so the aim lands where the target is heading.
    /// </summary>
    private Vector3 targetMovementCompensation;
    [HideInInspector]
    public float movementComensationAmount = 10f;
    [HideInInspector]
    public float accuracyToTakeShot = 1f;
    [HideInInspector]
    public float aimingRange;
    [HideInInspector]
    public float aimingRangeForgiveness = 2f;

    /// <summary>
    /// True from the start of an aiming cycle until ShootArrow ends it.
    /// </summary>
    protected bool aimingAtTarget;

    [HideInInspector]
    public EnemyDifficultyDefinition difficultyDefinition;

    private void Start() {
        EnemyManager.instance.enemies.Add(this);

        StartSetUp();
    }

    protected virtual void StartSetUp() {
        GetTargets();

        agent = GetComponent<NavMeshAgent>();
        if (!agent) {
            Debug.LogWarning("No Nav Mesh Agent on " + gameObject.name);
        }

        // An inspector-assigned target goes through SetNewTarget so that its targetOffset is
        // computed.
        if (currentTarget) {
            SetNewTarget(currentTarget);
        }

        // With updatePosition and updateRotation off, the agent only plans; the body moves through
        // moveInput, and MoveToPoint keeps the agent in step with the transform.
        if (agent) {
            agent.updatePosition = false;
            agent.updateRotation = false;
        }

        difficultyDefinition = GetComponent<EnemyDifficultyDefinition>();

        if(deathManager != null) {
            deathManager.onDeath.AddListener(OnDeath);
        }


            // Difficulty is updated only after this enemy is registered and its
            // difficultyDefinition has been read.
            if (EnemyDifficultyManager.instance != null) {
            EnemyDifficultyManager.instance.UpdateEnemyDifficulty();
        }
    }

    private void OnDeath() {
        EnemyManager.instance.EnemyDied(this);
    }

    private void GetTargets() {
        EnemyManager.instance.GetTargetsForEnemy(this);
    }

    public void UpdateLocalTargetList(Transform[] newTargets) {
        localTargetList = newTargets;

        // An empty array replaces the list but leaves the per-target arrays from earlier calls in
        // place. A non-empty one reallocates all four arrays, which resets the smoothed reticle
        // state.
        if (newTargets.Length > 0) {
            enemyAim = new AimArcManager[newTargets.Length];
            enemyReticlePos = new Vector3[newTargets.Length];
            reticleMovement = new Vector3[newTargets.Length];
            prevEnemyReticlePos = new Vector3[newTargets.Length];

            // Slots for targets without an AimArcManager stay null.
            for (int i = 0; i < newTargets.Length; i++) {
                AimArcManager arcCheck = newTargets[i].GetComponent<AimArcManager>();

                if (arcCheck) {
                    enemyAim[i] = arcCheck;
                }
            }
        }
    }

    protected override void GetInput() {
        // When movement is blocked or there is no agent, move input is zeroed so the character
        // does not keep its last input.
        if (canMove && canReceiveInput) {
            if (agent) {
                MoveInputUpdate();
            }
            else {
                moveInput = Vector3.zero;
            }
        }
        else {
            moveInput = Vector2.zero;
        }


        if (aimArcManager) {
            if (canAim && canReceiveInput) {
                AimInputUpdate();
            }
            else {
                aimInput = Vector3.zero;
            }
        }

        // Runs on every call, even when aim input was blocked or there is no aimArcManager.
        AimAndShootCheck();

        if (!canJump) {
            jumping = false;
            jumped = false;
        }
    }

    protected virtual void MoveToPoint(Vector3 targetPos) {
        // The agent reports an off-mesh link while it traverses one, and JumpUpdate turns that
        // into the jump flags.
        bool isJumping = agent.isOnOffMeshLink;

        JumpUpdate(isJumping);


        // Because updatePosition is off, the agent's simulated position is pulled to the body's
        // real position before each new destination is set.
        agent.nextPosition = transform.position;

        float dis = Vector3.Distance(transform.position, agent.nextPosition);
        Debug.DrawRay(transform.position, agent.nextPosition - transform.position, Color.cyan);
        // If the remaining gap is larger than two agent radii (more than 1 unit for radius 0.5),
        // the agent is warped to the transform. This is skipped during an off-mesh link so that
        // the jump continues.
        if (!isJumping && dis > agent.radius * 2f) {
            WarpAgentToTransformPos();
        }

        // When the agent is off the navmesh, no destination is set.
        if (agent.isOnNavMesh) {
            agent.destination = targetPos;
        }
    }

    protected virtual void FixedUpdate() {
        TargetCheck();
    }

    private void TargetCheck() {
        // With fewer than two entries nothing is checked, and currentTarget stays as it was set
        // elsewhere.
        if (localTargetList.Length > 1) {
            if (targetCheckIter >= localTargetList.Length) {
                targetCheckIter = 0;
            }

            // Needs at least two targets. A destroyed entry is skipped, and a destroyed currentTarget
            // counts as farther than any live one.
            if (localTargetList[targetCheckIter] == null) {
                targetCheckIter++;
                return;
            }
            float sqrDisToTargetIter = (localTargetList[targetCheckIter].position - transform.position).sqrMagnitude;
            float sqrDisToCurrentTarget = currentTarget != null ? (currentTarget.position - transform.position).sqrMagnitude : Mathf.Infinity;

            // A candidate may replace the current target only if it is closer, and only if it is
            // inside emergencyTargetDistance (2 units, compared as 4) or the focus time has
            // passed. Example: a target was acquired at 5 s, the focus time is 2 s and it is now 6
            // s. A candidate 1.5 units away can still take over, but one 3 units away cannot.
            if (sqrDisToTargetIter < emergencyTargetDistance * emergencyTargetDistance || timeline.time - timeLastTargetAquired > minimumTargetFocusTime) {
                if(localTargetList[targetCheckIter] != null && localTargetList[targetCheckIter] != currentTarget && sqrDisToTargetIter < sqrDisToCurrentTarget) {
                    // Assigned directly rather than through SetNewTarget, so targetOffset keeps
                    // its previous value.
                    currentTarget = localTargetList[targetCheckIter];
                    timeLastTargetAquired = timeline.time;
                }
            }

            targetCheckIter++;
        }
    }

    protected void JumpUpdate(bool jump) {
         if (canJump) {
            // jumped is a one-step pulse. On the first step with jump set, jumping is still false,
            // so jumped becomes true and the jump sound plays. On the next step jumping is true,
            // so jumped is cleared.
            if (jump && !jumping && canMove && canReceiveInput) {
                jumped = true;
                if (audioManager) {
                    audioManager.Jump();
                }
            }
            else {
                jumped = false;
            }


            if (jump) {
                jumping = true;
            }
            else {
                jumping = false;
            }
        }
        else {
            jumping = false;
            jumped = false;
        }
    }

    /// <summary>
    /// Empty hook for subclasses. Without an override, moveInput is left unchanged here.
    /// </summary>
    protected virtual void MoveInputUpdate() {

    }

    protected virtual void AimInputUpdate() {

    }

    protected void WarpAgentToTransformPos() {
        agent.Warp(transform.position);
    }

    public void SetNewTarget(Transform newTarget) {
        currentTarget = newTarget;

        if (currentTarget) {
            Collider targetCol = currentTarget.GetComponent<Collider>();

            // Without a collider, targetOffset keeps the value left by the previous target.
            if (targetCol) {
                targetOffset = targetCol.bounds.center - currentTarget.position;
            }
        }

    }


    /// <summary>
    /// Runs a two-phase aim cycle. It waits until the shot cooldown and range allow a start, then
    /// steers aimInput toward a lead point until the reticle is within accuracyToTakeShot of that
    /// point.
    /// </summary>
    protected void AimAtTarget() {
        if (currentTarget != null) {
            Vector3 targetPos = currentTarget.position + targetOffset;

            distanceToTarget = Vector3.Distance(transform.position, targetPos);
            // inRange only gates the start of a cycle; a cycle that is already running continues
            // at any distance.
            bool inRange = distanceToTarget < aimingRange + aimingRangeForgiveness;

            if (aimingAtTarget) {
                Vector3 previousTargetMovementComp = targetMovementCompensation;
                // The division and multiplication by deltaTime cancel. The result is the target's
                // movement since the last call, scaled by turning speed times the aiming
                // multiplier. For example, 0.1 units of movement with a product of 5 gives a
                // 0.5-unit lead.
                Vector3 targetMovementDir = (currentTarget.position - lastTargetPosition) / timeline.deltaTime * (movementController.turningSpeed * movementController.aimingSpeedMultiplier) * timeline.deltaTime;
                // Lerping at deltaTime × movementComensationAmount (0.02 × 10 = 0.2 at 50 Hz)
                // smooths frame-to-frame jitter in the lead.
                targetMovementCompensation = Vector3.Lerp(previousTargetMovementComp, targetMovementDir, timeline.deltaTime * movementComensationAmount);

                Debug.DrawRay(targetPos, targetMovementCompensation, Color.red);

                Vector3 targetPositionCompensated = targetPos + targetMovementCompensation;

                Vector3 reticlePointAtCurrentTrajectory = aimArcManager.GetReticalPos();

                float sqrDisToReticalPoint = (reticlePointAtCurrentTrajectory - targetPos).sqrMagnitude;
                float sqrDisToReticalPointCompensated = (reticlePointAtCurrentTrajectory - targetPositionCompensated).sqrMagnitude;
                // Once the reticle is within accuracyToTakeShot of the lead point (1 unit by
                // default, compared squared), aim input is zeroed so the aim holds still.
                if (sqrDisToReticalPointCompensated < accuracyToTakeShot * accuracyToTakeShot) {
                    aimInput = Vector3.zero;
                }
                else {
                    // Otherwise aimInput is the flat unit direction from this enemy to the lead
                    // point.
                    aimInput = targetPositionCompensated - transform.position;
                    aimInput.y = 0f;
                    aimInput.Normalize();
                }
            }
            else if (timeline.time - timeSinceLastShot > minTimeBetweenShots && inRange) {
                aimingAtTarget = true;
            }
            else {
                aimInput = Vector3.zero;
            }

            // Recorded on every call, aiming or not, so the first lead of a new cycle is based on
            // a single step of movement.
            lastTargetPosition = currentTarget.position;
        }
    }

    /// <summary>
    /// Ends the aiming cycle and stamps the shot time used for the cooldown in AimAtTarget.
    /// </summary>
    public override void ShootArrow(bool doubleSpeed) {
        base.ShootArrow(doubleSpeed);
        aimingAtTarget = false;
        timeSinceLastShot = timeline.time;
    }



    /// <summary>
    /// Averages a dodge point over every hostile aimer whose reticle point is within
    /// enemyReticleAvoidance, and writes it into targetPoint while avoid is set. It must run after
    /// the subclass chooses targetPoint and before MoveToPoint, because it overwrites targetPoint.
    /// </summary>
    protected void AvoidEnemyReticle() {
        Vector3 avoidTargetPoint = Vector3.zero;

        int targetsAvoiding = 0;
        if (enemyAim != null && enemyAim.Length > 0) {
            for (int i = 0; i < enemyAim.Length; i++) {
                if (enemyAim[i] != null) {
                    prevEnemyReticlePos[i] = enemyReticlePos[i];
                    // When that aimer is not aiming, the stored point stays the same, so this
                    // step's movement is zero and the smoothed movement decays toward zero.
                    if (enemyAim[i].aiming) {
                        enemyReticlePos[i] = ReticleAvoidancePoint(i);
                        Debug.DrawLine(transform.position, enemyReticlePos[i], Color.black);
                    }

                    Vector3 prevReticleMovement = enemyReticlePos[i] - prevEnemyReticlePos[i];

                    reticleMovement[i] = Vector3.Lerp(reticleMovement[i], prevReticleMovement, timeline.deltaTime * reticleMovementLerp);

                    Vector3 distanceToEnemyReticle = enemyReticlePos[i] - transform.position;
                    sqrDistanceToEnemyReticle = distanceToEnemyReticle.sqrMagnitude;
                    // Example: an avoidance radius of 3 gives a threshold of 9 squared units, so a
                    // reticle point 2.5 units away (6.25) triggers a dodge.
                    if (enemyAim[i].aiming && sqrDistanceToEnemyReticle < enemyReticleAvoidance* enemyReticleAvoidance) {
                        avoidTargetPoint += CalculateAvoidanceTarget(i);
                        targetsAvoiding++;
                        if (!avoid) {
                            avoid = true;
                        }
                    }

                }
            }
        }

        if (avoid) {
            // Example: two aimers in range with dodge points (0,0,4) and (2,0,0) give the average
            // (1,0,2).
            if (targetsAvoiding > 0) {
                timeAvoided = 0f;
                avoidTarget = avoidTargetPoint;
                avoidTarget /= targetsAvoiding;
            }
            else {
                // Counts fixedDeltaTime, so the quiet time matches a call from FixedUpdate.
                timeAvoided += timeline.fixedDeltaTime;
            }

            if(avoidTime <= timeAvoided) {
                avoid = false;
            }

            // Coming within 0.5 units of the agent's current destination also ends the dodge.
            if (agent && agent.isOnNavMesh && agent.remainingDistance < avoidanceTargetReachQualification) {
                avoid = false;
            }

            targetPoint = avoidTarget;
        }
        else {
            timeAvoided = 0f;
        }

        Debug.DrawLine(transform.position, targetPoint, Color.red);
    }

    /// <summary>
    /// Projects this enemy onto the aimer's flattened aim line. Example: aimer at the origin,
    /// reticle at (10,0,0), this enemy at (4,0,3). Then enemyDistance is 5, dot is 0.8, and the
    /// point is (4,0,0) at the aimer's height. If the enemy is beyond the reticle or behind the
    /// aimer, the reticle itself is returned.
    /// </summary>
    private Vector3 ReticleAvoidancePoint(int enemyAimIndex) {
        Vector3 enemyReticlePos = enemyAim[enemyAimIndex].GetReticalPos();

        Vector3 playerToReticle = enemyReticlePos - enemyAim[enemyAimIndex].transform.position;
        playerToReticle.y = 0f;
        Vector3 playerToEnemy = transform.position - enemyAim[enemyAimIndex].transform.position;
        playerToEnemy.y = 0f;
        float enemyDistance = playerToEnemy.magnitude;
        float reticleDistance = playerToReticle.magnitude;

        float dotOfReticleToEnemy = Vector3.Dot((playerToEnemy / enemyDistance), (playerToReticle / reticleDistance));
        if (enemyDistance < reticleDistance && dotOfReticleToEnemy > 0f) {
            Vector3 point = ((playerToReticle / reticleDistance) * (dotOfReticleToEnemy * enemyDistance));
            point = enemyAim[enemyAimIndex].transform.position + point;
            return point;
        }
        return enemyReticlePos;
    }

    /// <summary>
    /// Places the dodge point enemyReticleAvoidance units sideways from the stored reticle point.
    /// It also sets avoid itself.
    /// </summary>
    private Vector3 CalculateAvoidanceTarget(int enemyIndex) {
        avoid = true;

        avoidanceVector = FindDodgeVector(enemyReticlePos[enemyIndex], enemyIndex).normalized;

        return enemyReticlePos[enemyIndex] + avoidanceVector.normalized * enemyReticleAvoidance;
    }

    /// <summary>
    /// Tries the two flat perpendiculars of the reticle's direction. It keeps the one whose end
    /// point is nearest this enemy and has a clear line from the enemy to a point 3 units above it.
    /// If neither line is clear, the first perpendicular is returned.
    /// </summary>
    private Vector3 FindDodgeVector(Vector3 pointToDodge, int enemyindex) {
        Vector3 enemyToPointToDodge = pointToDodge - transform.position;

        Vector3 movementOverPeriodOfTime;

        //if its been a while use the enemies to dodging point direction
        if (reticleMovement[enemyindex].sqrMagnitude <= 0) {
            movementOverPeriodOfTime = enemyToPointToDodge;
        }
        else {
            // While the reticle is moving, the aim line from the aimer to the reticle point is
            // used instead.
            movementOverPeriodOfTime = enemyReticlePos[enemyindex] - enemyAim[enemyindex].transform.position;
        }

        enemyToPointToDodge.y = 0f;
        Vector3[] angle = new Vector3[2];
        // Crossing with up gives a flat perpendicular. For example, movement (1,0,0) with
        // avoidance 3 gives (0,0,-3) and (0,0,3).
        angle[0] = Vector3.Cross(Vector3.up, movementOverPeriodOfTime).normalized * enemyReticleAvoidance;
        angle[1] = angle[0] * -1;

        Vector3 chosenAngle = angle[0];
        float cheapestDisToTarget = 10000f;
        for (int i = 0; i < angle.Length; i++) {
            float distanceToTarget = (transform.position - (pointToDodge + angle[i])).sqrMagnitude;
            if (!Physics.Linecast(transform.position, pointToDodge + Vector3.up* 3f + angle[i])) {
                if (distanceToTarget < cheapestDisToTarget) {
                    cheapestDisToTarget = distanceToTarget;
                    chosenAngle = angle[i];
                }
            }
            
            Debug.DrawLine(transform.position, pointToDodge + Vector3.up * 3f + angle[i], Color.magenta);
            // This second linecast, one unit up, only chooses the debug colour.
            if (!Physics.Linecast(transform.position, pointToDodge + Vector3.up + angle[i])) {
                Debug.DrawRay(enemyReticlePos[enemyindex], angle[i].normalized * enemyReticleAvoidance, Color.green);
            }
            else {
                Debug.DrawRay(enemyReticlePos[enemyindex], angle[i].normalized * enemyReticleAvoidance, Color.red);
            }
        }

        return chosenAngle;
    }
}
