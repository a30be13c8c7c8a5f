/*
 * Moves an enemy between AreaMarker zones of its areaType and paces inside them while aiming at
 * its target. Setup copies and shuffles the markers of that type and picks a first area. Each
 * FixedUpdate then runs the base target check, the two-state machine in FindMovementTarget,
 * reticle avoidance and MoveToPoint, in that order. The agent's desired direction becomes
 * moveInput, and each state sets its own movement speed.
 */
using UnityEngine;

public class EnemyAreaMovement : BaseEnemy {

    public bool aimsWhileMoveingBetweenAreas;
    /// <summary>
    /// Key into AreaMarker.areaMarkerDictionary that selects which markers this enemy uses.
    /// </summary>
    public string areaType;

    public enum EnemyAreaMoveState {
        MovingToNewArea,
        PacingInArea
    };

    public EnemyAreaMoveState moveState;

    private AreaMarker[] localAreaList;

    public AreaMarker currentArea;
    private int areaIterator;

    /// <summary>
    /// If the target comes this close while the enemy is pacing, the enemy leaves for a new area.
    /// </summary>
    public float moveAwayFromTargetRadius = 5f;

    public float overrideSpeedInArea = 10f;
    public float overrideSpeedBetweenAreas = 16f;
    public float maxTimeInArea = 3f;

    private float timeEnteredArea;

    protected override void StartSetUp() {
        base.StartSetUp();
        UpdateLocalList();
        ShuffleLocalList();
        GetNewArea();
    }

    protected override void FixedUpdate() {
        base.FixedUpdate();
        FindMovementTarget();
    }

    /// <summary>
    /// Scores every area except the current one and keeps the highest. With only one area, index 0
    /// is kept, which may be the current area again.
    /// </summary>
    private void GetNewArea() {
        Vector3 targetPos = AveragePositionOfTargets();
        float greatestValidPos = -10000f;
        int chosenArea = 0;

        for (int i = 0; i < localAreaList.Length; i++) {
            if (localAreaList[i] != currentArea) {
                float distTargetRadius = DifferenceBetweenAimingRangeAndDistanceToTarget(i, targetPos);
                float dirFromTargetMultiplier = DirectionToAreaDangerMultiplier(i, targetPos);
                float heightDiffMultiplier = HeightDifferenceOfAreaAndTarget(i, targetPos);

                // Areas about aimingRange from the targets score highest. With aimingRange 10, an
                // area 10 away scores 10 times the direction factor, and one 12 away scores (10 −
                // 6.63) times it. An area's height above the targets is added directly.
                float weighting = (aimingRange - distTargetRadius) * dirFromTargetMultiplier + heightDiffMultiplier;

                if (weighting > greatestValidPos) {
                    greatestValidPos = weighting;
                    chosenArea = i;
                }
            }
        }
        currentArea = localAreaList[chosenArea];

    }

    private float DifferenceBetweenAimingRangeAndDistanceToTarget(int areaIndex, Vector3 positionOfTarget) {
        float sqrDisBtwnAreaAndTarget = (localAreaList[areaIndex].transform.position - positionOfTarget).sqrMagnitude;

        // Computes sqrt(|d² − R²|), which is 0 when the area is exactly aimingRange away and grows
        // on either side.
        return Mathf.Sqrt(Mathf.Abs(sqrDisBtwnAreaAndTarget - aimingRange * aimingRange));
    }

    private float DirectionToAreaDangerMultiplier(int areaIndex, Vector3 positionOfTarget) {
        float sqrDisToTarget = (positionOfTarget - transform.position).sqrMagnitude;
        float sqrDisToArea = (localAreaList[areaIndex].transform.position - transform.position).sqrMagnitude;
        // Only areas farther from the enemy than the target get a direction factor: the negative
        // cosine between the two directions. An area straight past the target scores -1 and one
        // directly away from it scores +1; nearer areas get 1.
        if (sqrDisToArea > sqrDisToTarget) {
            Vector3 targetDirection = (localAreaList[areaIndex].transform.position - transform.position);
            targetDirection.Normalize();
            Vector3 positionToTarget = (positionOfTarget - transform.position);
            positionToTarget.Normalize();

            return Vector3.Dot(targetDirection, positionToTarget) * -1f;
        }
        return 1f;
    }

    private float HeightDifferenceOfAreaAndTarget(int areaIndex, Vector3 positionOfTarget) {
        return localAreaList[areaIndex].transform.position.y - positionOfTarget.y;
    }

    /// <summary>
    /// Returns the average of all target positions, or the zero vector for an empty list.
    /// </summary>
    private Vector3 AveragePositionOfTargets() {
        if (localTargetList.Length > 0) {
            Vector3 averagePos = Vector3.zero;
            for (int i = 0; i < localTargetList.Length; i++) {
                averagePos += localTargetList[i].position;
            }
            averagePos /= (float)localTargetList.Length;

            return averagePos;
        }
        else {
            return Vector3.zero;
        }

    }

    /// <summary>
    /// Walks the shuffled list in order and reshuffles once every area has been used, so each area
    /// appears once per round.
    /// </summary>
    private void GetRandomArea() {
        Debug.Log("Getting new Area " + areaIterator);
        if (localAreaList.Length > 0) {
            if (areaIterator >= localAreaList.Length) {
                ShuffleLocalList();
                areaIterator = 0;
            }

            currentArea = localAreaList[areaIterator];
            areaIterator++;
        }
        else {
            Debug.LogError("No Area Markers for Enemy " + gameObject.name);
        }
    }

    private void ShuffleLocalList() {

        // A Fisher–Yates shuffle. The integer Random.Range excludes its maximum, so each slot
        // swaps with itself or a later slot.
        for (int i = 0; i < localAreaList.Length; i++) {
            AreaMarker temp = localAreaList[i];
            int randomIndex = Random.Range(i, localAreaList.Length);
            localAreaList[i] = localAreaList[randomIndex];
            localAreaList[randomIndex] = temp;
        }

    }

    private void UpdateLocalList() {
        localAreaList = AreaMarker.areaMarkerDictionary[areaType].ToArray();
    }

    private void FindMovementTarget() {
        if (currentTarget != null) {
            switch (moveState) {
                case EnemyAreaMoveState.MovingToNewArea:
                    if (currentArea == null) {
                        GetNewArea();
                    }

                    targetPoint = currentArea.transform.position;
                    Debug.DrawLine(transform.position, currentArea.transform.position, Color.blue);

                    // Entering the area's bounds switches to pacing, starts the maxTimeInArea
                    // clock and sets the in-area speed (10, against 16 between areas, by default).
                    if (currentArea.PointInBounds(transform.position)) {
                        moveState = EnemyAreaMoveState.PacingInArea;
                        timeEnteredArea = timeline.time;
                        movementController.movementSpeed = overrideSpeedInArea;
                    }

                    break;
                case EnemyAreaMoveState.PacingInArea:
                    float sqrDistanceToTarget = (transform.position - currentTarget.position).sqrMagnitude;
                    // Pacing lasts up to maxTimeInArea seconds while the target stays beyond
                    // moveAwayFromTargetRadius (5 units, compared as 25). If either condition
                    // fails, the enemy heads to a new area at travel speed.
                    if (timeline.time - timeEnteredArea < maxTimeInArea && sqrDistanceToTarget > moveAwayFromTargetRadius * moveAwayFromTargetRadius) {
                        // A new random point is chosen only once the agent is within 1 unit of its
                        // current destination.
                        if (agent.remainingDistance < 1f) {
                            targetPoint = currentArea.RandomPointInBounds();
                        }
                    }
                    else {
                        moveState = EnemyAreaMoveState.MovingToNewArea;
                        movementController.movementSpeed = overrideSpeedBetweenAreas;
                        GetNewArea();
                        targetPoint = currentArea.transform.position;
                    }

                    break;
            }

            // Avoidance runs after the state machine so that a dodge can replace the chosen
            // targetPoint.
            AvoidEnemyReticle();
            MoveToPoint(targetPoint);
        }
    }

    protected override void MoveInputUpdate() {
        // Normalized, so only the agent's direction is used; the speed comes from the
        // movementSpeed set by the states.
        moveInput = agent.desiredVelocity.normalized;
    }

    protected override void AimInputUpdate() {
        base.AimInputUpdate();
        // Aiming is turned off while travelling between areas unless aimsWhileMoveingBetweenAreas
        // is set.
        if (aimsWhileMoveingBetweenAreas || moveState != EnemyAreaMoveState.MovingToNewArea) {
            AimAtTarget();
        }
        else {
            aimInput = Vector3.zero;
        }
    }
}
