/*
 * Steers an enemy through its NavMeshAgent: it heads straight for the current target until close,
 * then orbits it at circleRadius, reversing the orbit when a sideways physics ray hits something.
 * Each FixedUpdate runs the base update, then reticle avoidance, then the circling step only when
 * not avoiding, then a move toward targetPoint. The agent's normalised desired velocity becomes
 * the move input.
 */
using UnityEngine;
using UnityEngine.AI;

public class EnemyCircleAndShoot : BaseEnemy {

    public bool inRange;
    public float circleRadius = 5f;
    /// <summary>
    /// Hysteresis margin: inRange turns true inside circleRadius and false only beyond circleRadius
    /// plus this, so at 6.5 units with 5 and 3 the previous state holds.
    /// </summary>
    float outOfRangeForgiveness = 3f;
    float sqrDistanceToTarget;
    float targetAngle;
    float direction = 1f;
    Vector3 directionFromTarget;

    float timeRayHitToChange = 1f;
    float timeRayHit;

	protected override void MoveInputUpdate () {
        Debug.DrawLine(transform.position, agent.nextPosition, Color.cyan);
        moveInput = agent.desiredVelocity.normalized;
	}

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        MovementFixedUpdate();
    }

    protected virtual void MovementFixedUpdate() {
        //Reticle avoidance decides if they're in danger area of a reticle. 
        AvoidEnemyReticle();
        if (!avoid)
        {
            //Circle around target will set the targetPoint to a circle around the target
            CircleAroundTarget();
        }
        if (currentTarget != null) MoveToPoint(targetPoint);
    }

    void CircleAroundTarget() {
        NavMeshHit hit;
        if (currentTarget != null && agent.isOnNavMesh) 
        {
            directionFromTarget = transform.position - currentTarget.position;
            sqrDistanceToTarget = directionFromTarget.sqrMagnitude;
            directionFromTarget = directionFromTarget.normalized;
            directionFromTarget.y = transform.position.y - currentTarget.position.y;

            // A blocked nav path clears inRange, but the radius test below sets it again inside
            // circleRadius, so the block only counts in the margin band.
            agent.Raycast(currentTarget.position, out hit);
            if (hit.hit)
            {
                inRange = false;
            } 
            if (sqrDistanceToTarget <= circleRadius * circleRadius) {
                inRange = true;
            }
            else if (sqrDistanceToTarget > (circleRadius + outOfRangeForgiveness) * (circleRadius + outOfRangeForgiveness)) 
            {
                inRange = false;
            }

            //If the enemy is not in the circle
            //We want to get it to move quickly towards the target
            //Until it is within that circle
            if (!inRange) 
            {
                targetPoint = currentTarget.position;
            }
            else 
            {
                //If in the circle we want to circle the target at a consistent speed
                float actualMoveSpeed = movementController.movementSpeed * (movementController.aiming ? movementController.aimingSpeedMultiplier : 1f);
                float sqrDistance = (transform.position - targetPoint).sqrMagnitude;
                // If the enemy trails the last orbit point by more than two agent radii, the angle
                // is resynced to its actual bearing so the point does not run ahead.
                if(sqrDistance > agent.radius * agent.radius * 4)
                    targetAngle = GetAngleFromTarget();
                // Arc length over radius gives radians: speed 5, radius 5 and a 0.02 s step
                // advance 0.02 rad, with direction setting the turn sense.
                targetAngle += movementController.movementSpeed / circleRadius * timeline.fixedDeltaTime * direction;
                Vector3 targetDir = new Vector3(Mathf.Cos(targetAngle), 0f, Mathf.Sin(targetAngle));

                targetPoint = (currentTarget.position + (targetDir * circleRadius));

                if (jumping)
                {
                    return;
                }
                // Probing starts a second after the last flip; without a hit the timer stays above
                // the limit, so it repeats every step until a hit flips direction and resets it.
                if (timeRayHit > timeRayHitToChange)
                {
                    Vector3 newMoveDir = Vector3.Cross(Vector3.up, targetDir * -direction);
                    Debug.DrawRay(transform.position, newMoveDir * agent.radius * 4, Color.magenta);

                    if (Physics.Raycast(transform.position, newMoveDir, 1f + agent.radius * 4, LayerMask.NameToLayer("Everything")))
                    {
                        targetAngle = GetAngleFromTarget();
                        direction *= -1;
                        timeRayHit = 0f;
                    }
                }
                else
                {
                    timeRayHit += timeline.fixedDeltaTime;
                }
            }
        }
    }

    float GetAngleFromTarget() {
        directionFromTarget = transform.position - currentTarget.position;
        // Atan2(z, x) inverts the Cos/Sin pair used for targetDir, so this angle places the orbit
        // point on the enemy's current bearing.
        float angle = Mathf.Atan2(directionFromTarget.z, directionFromTarget.x);
        return angle;
    }

    protected override void AimInputUpdate () {
        AimAtTarget();
	}
}
