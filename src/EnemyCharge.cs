/*
 * Chases the target on the navmesh. When it is within distanceToCharge and has a clear raycast to
 * the target, it stops, turns toward the target during preChargeWarmUp, and then dashes forward
 * through a planned timeline event. After the dash it backs toward its start point until
 * postDashCoolDown passes or the target moves out of range, and then chases again.
 */
using UnityEngine;
using Chronos;

public class EnemyCharge : BaseEnemy {
    private Occurrence dashAction;
    public float distanceToCharge = 1f;
    private EnemyChargeState chargeState;
    public float preChargeWarmUp = 1f;
    public float postDashCoolDown = 2f;
    private Vector3 startPosition;
    private float timeSinceDash;

    public float squattedTurnSpeed = 3f;
    private float sqrDistanceToTarget;

    private enum EnemyChargeState {
        MoveToTarget,
        PreCharge,
        PostCharge
    }

    protected override void MoveInputUpdate() {
        if (agent) {
            moveInput = agent.desiredVelocity.normalized;
        }
        Debug.DrawRay(transform.position, moveInput * 10f);
    }

    protected override void FixedUpdate() {
        base.FixedUpdate();
        if (currentTarget != null) {
            // The agent's velocity is fed from the rigidbody so its path planning follows the
            // body's real motion.
            agent.velocity = movementController.GetRigidbody().velocity;
            switch (chargeState) {
                case EnemyChargeState.MoveToTarget:
                    sqrDistanceToTarget = (currentTarget.position - transform.position).sqrMagnitude;
                    if (sqrDistanceToTarget < distanceToCharge * distanceToCharge) {
                        RaycastHit hit;
                        // The charge starts only if the ray's first hit is the target's own
                        // transform.
                        Physics.Raycast(transform.position, currentTarget.position - transform.position, out hit);
                        if (hit.transform == currentTarget) {
                            canMove = false;
                            chargeState = EnemyChargeState.PreCharge;
                            dashAction = timeline.Plan(preChargeWarmUp, ChargeAtPlayer);
                        }
                    }
                    targetPoint = currentTarget.position;
                    AvoidEnemyReticle();
                    MoveToPoint(targetPoint);
                    break;
                case EnemyChargeState.PreCharge:
                    // A stun during the warm-up cancels the planned dash and returns to chasing.
                    if (dashManager.stunned) {
                        timeline.TryCancel(dashAction);
                        canMove = true;
                        chargeState = EnemyChargeState.MoveToTarget;
                    }
                    else {
                        Vector3 pointToLook = currentTarget.position - transform.position;
                        pointToLook.y = 0f;
                        // Turns in place at squattedTurnSpeed, using a flattened look direction so
                        // the body stays upright.
                        transform.rotation = Quaternion.Lerp(transform.localRotation, Quaternion.LookRotation(pointToLook), squattedTurnSpeed * timeline.fixedDeltaTime);
                    }
                    break;
                case EnemyChargeState.PostCharge:
                    sqrDistanceToTarget = (currentTarget.position - transform.position).sqrMagnitude;
                    timeSinceDash += timeline.deltaTime;
                    if (timeSinceDash > postDashCoolDown) {
                        chargeState = EnemyChargeState.MoveToTarget;
                    }
                    // The squared threshold times 2 means a distance below distanceToCharge × √2.
                    // With distanceToCharge 1 that is about 1.41 units, inside which the enemy
                    // backs toward startPosition; farther away it resumes chasing at once.
                    if (sqrDistanceToTarget < distanceToCharge * distanceToCharge * 2f) {
                        MoveToPoint(startPosition);
                    }
                    else {
                        chargeState = EnemyChargeState.MoveToTarget;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Runs after preChargeWarmUp and records where the dash began as the point to retreat to.
    /// </summary>
    private void ChargeAtPlayer() {
        timeSinceDash = 0f;
        startPosition = transform.position;
        dashManager.Dash(transform.forward);
        canMove = true;
        chargeState = EnemyChargeState.PostCharge;
    }
    private void OnDisable() {
        timeline.TryCancel(dashAction);
    }
}
