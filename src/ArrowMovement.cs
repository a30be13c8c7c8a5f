/*
 * Flies an arrow along a QuadBezierCurve by advancing timeOnCurve with the timeline's delta time
 * and raycasting ahead each frame. Hit sends player hits to network handlers outside arcade mode
 * and other hits to IArrowHitable components. When no handler exists, the arrow sticks to what it
 * struck. Homing rotates the curve's three control points toward a target. DeflectPath reverses
 * the arrow and counts a rally, which DisableMovement reports per player before firing onHit.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// These are concrete Serializable UnityEvent subclasses, so the event fields appear in the
/// inspector.
/// </summary>
[Serializable]
public class OnHitEvent : UnityEngine.Events.UnityEvent
{

}

[Serializable]
public class OnShotEvent : UnityEngine.Events.UnityEvent
{

}

[Serializable]
public class OnDeflectEvent : UnityEngine.Events.UnityEvent
{

}

public class ArrowMovement : ChronosEffectedBehaviour
{
    public float speed = 1.5f;
    [HideInInspector]
    public QuadBezierCurve movementPath;
    public int playerThatShotArrow;
    public Transform ignoreTarget;
    [HideInInspector]
    public bool doubleSpeed = false;

    /// <summary>
    /// homingInfluence scales deltaTime into a Lerp fraction. The forgiveness value is a
    /// dot-product threshold: 0.5 lets homing act on targets within about 60 degrees of forward.
    /// </summary>
    public float homingInfluence = 3.0f;
    public float arrowHomingdirectionForgivness = .5f;
    private static float AM_HomingMultiplier = 1.5f;
    private static float AM_HomingDirectionForgivnessMultiplier = .7f;

    public float checkForTargetRadius = 5f;

    protected RaycastHit hit;
    public Transform target;
    private Vector3 targetPosition;
    /// <summary>
    /// This offset is added above the target's pivot when homing. CheckForTarget resets it for each
    /// new target.
    /// </summary>
    private float targetOffset = 2f; //height offset for target

    public bool deflectable = true;
    public bool canDoubleSpeed = true;

    protected Vector3 travelDirection;

    [HideInInspector]
    public float timeOnCurve = 0f;

    public OnHitEvent onHit;
    public OnShotEvent onShot;

    private Vector3 originalScale;
    private LayerMask rayCastCheckMask;

    /// <summary>
    /// -1 means no ID has been assigned. GetArrowId passes the current value to ArrowTracker.
    /// </summary>
    private int arrowId = -1;

    /// <summary>
    /// deflectRally counts deflections since the last DisableMovement. playersInRally records who
    /// deflected, including repeats.
    /// </summary>
    int deflectRally;
    List<int> playersInRally;

    protected void Start()
    {
        playersInRally = new List<int>();
        originalScale = transform.localScale;
        // The mask covers every layer except the three named ones, so raycasts pass through those
        // layers.
        rayCastCheckMask = ~((1 << LayerMask.NameToLayer("NoCollisionWithEnemy"))|(1 << LayerMask.NameToLayer("Ignore Raycast")|(1 << LayerMask.NameToLayer("Cloth"))));
    }

    protected void Update()
    {
        // doubleSpeed only takes effect with canDoubleSpeed. At speed 1.5 the curve takes about
        // 0.67 timeline seconds, or 0.33 at double speed.
        if (doubleSpeed && canDoubleSpeed)
        {
            timeOnCurve += speed * timeline.deltaTime * 2f;
        }
        else
        {
            timeOnCurve += speed * timeline.deltaTime;
        }


        if (movementPath != null)
        {
            // The tangent is only updated before the end of the curve, so past 1 the last
            // direction is kept for rotation.
            if (timeOnCurve < 1)
            {
                travelDirection = movementPath.GetTangent(timeOnCurve);
            }
            Vector3 newPosition = movementPath.GetPointAtTime(timeOnCurve);

            transform.rotation = Quaternion.LookRotation(travelDirection);

            // DisableMovement resets progress, fires onHit and disables the component. The enabled
            // checks below then skip collision and movement.
            if (timeOnCurve >= 1f)
            {
                DisableMovement();
                gameObject.SetActive(false);
                timeOnCurve = 0;
            }

            // Each step rechecks enabled because Hit may have disabled the arrow. A disabled arrow
            // stays at hit.point instead of moving to newPosition.
            if (this.enabled)
            {
                CheckCollisions();
            }

            if (this.enabled)
            {
                MoveTowardsTarget();

            }

            if (this.enabled)
            {
                transform.position = newPosition;
            }

        }
    }

    public virtual void CheckCollisions()
    {
        // The ray length is the distance to where the arrow will be placed this frame, so the
        // check covers this frame's travel along travelDirection.
        float checkDistance = (movementPath.GetPointAtTime(timeOnCurve) - transform.position).magnitude;

        Debug.DrawLine(transform.position, transform.position + travelDirection * checkDistance, Color.yellow);

        if (Physics.Raycast(transform.position, travelDirection, out hit, checkDistance, rayCastCheckMask))
        {
            Hit();
        }
    }

    public virtual void Hit()
    {
        transform.position = hit.point;

        // Anything other than a player or hit effect stops the arrow. On "Rig" objects the arrow
        // is also parented, so it moves with them.
        if (hit.collider.tag != "Player" && hit.collider.tag != "Hit Effect")
        {
            if (hit.collider.tag == "Rig")
            {
                transform.SetParent(hit.collider.transform);
            }

            DisableMovement();
        }
        else if(hit.collider.transform != ignoreTarget)
        {
            // In arcade mode, arrows from a nonzero player pass through players, but hit effects
            // still count.
            if (playerThatShotArrow == 0 || hit.collider.tag != "Player" || !GameFlow.isArcadeMode)
            {
                if (hit.collider.tag == "Player" && !GameFlow.isArcadeMode)
                {
                   
                    // Outside arcade mode, player hits go to the network handler with arrowId.
                    // This branch leaves stopping the arrow to that handler.
                    IArrowNeworkHitable networkHitable = hit.collider.gameObject.GetComponent<IArrowNeworkHitable>();
                    if (networkHitable != null)
                    {
                        networkHitable.ArrowHit_Network(arrowId, travelDirection, playerThatShotArrow);
                    }
                    else
                    {
                        transform.SetParent(hit.collider.transform);
                        DisableMovement();
                    }
                }
                else
                {
                    // Every IArrowHitable on the object is notified. If there are none, the arrow
                    // sticks and stops.
                    IArrowHitable[] hitables = hit.collider.gameObject.GetComponents<IArrowHitable>();
                    if (hitables.Length > 0)
                    {
                        for (int i = 0; i < hitables.Length; i++)
                        {
                            hitables[i].ArrowHit(this, travelDirection, playerThatShotArrow);
                        }
                    }
                    else
                    {
                        transform.SetParent(hit.collider.transform);
                        DisableMovement();
                    }
                }

                // The hit stat counts any player or hit-effect hit that reaches this point,
                // whether or not the arrow stopped.
                if(StatsManager.instance)
                {
                    StatsManager.instance.GivePlayerArrowHit(playerThatShotArrow);
                }
            }
        }
    }

    void CallOnHitEvent()
    {
        if (onHit != null)
        {
            onHit.Invoke();
        }
    }

    public void CheckForTarget(Vector3 point)
    {
        List<Collider> colliders = movementPath.SphereCastAll(3, checkForTargetRadius);

        float dist = Mathf.Infinity;
        for (int i = 0; i < colliders.Count; i++)
        {
            if (colliders[i].tag == "Player"|| colliders[i].tag == "Hit Effect")
            {
                if (playerThatShotArrow == 0 || colliders[i].tag != "Player" || !GameFlow.animator.GetBool("isArcadeMode"))
                {
                    if (ignoreTarget == null || ignoreTarget != colliders[i].transform)
                    {
                        // Picks the closest collider by squared distance to point. Because the
                        // comparison is strict, the first of two equally close colliders wins.
                        float sqrDist = (point - colliders[i].transform.position).sqrMagnitude;
                        if (sqrDist < dist)
                        {
                            target = colliders[i].transform;
                            if (colliders[i].tag == "Player")
                            {
                                // For players, aim at the top of the collider: a collider 1.8 tall
                                // raises the aim point 1.8 above the pivot. Other objects are
                                // aimed at the height of their collider's center.
                                targetOffset = colliders[i].bounds.size.y;//raise target up to top of player
                            }
                            else
                            {
                                targetOffset = colliders[i].bounds.center.y - colliders[i].transform.position.y; //set the ys as the same
                            }
                            dist = sqrDist;

                        }
                    }
                }
            }
        }
    }

    public virtual void DeflectPath(Transform newStart, int playerDeflectedBy)
    {
        DeflectPath(newStart, playerDeflectedBy, 2f);
    }
    public void DeflectPath(Transform newStart, int playerDeflectedBy, float speedMultiplier)
    {
        CheckForTarget(ignoreTarget.position);

        // The new end lies 3 units beyond ignoreTarget, on the line from the arrow through it.
        // With the arrow at (0,0,0) and ignoreTarget at (10,0,0), the end is (13,0,0).
        Vector3 newEnd = ignoreTarget.position + (ignoreTarget.position - transform.position).normalized * 3f;
        movementPath.start = newStart.position;
        movementPath.end = newEnd;
        // Mirrors progress onto the new curve: 0.7 becomes 0.3.
        timeOnCurve = 1f - timeOnCurve;
        playerThatShotArrow = playerDeflectedBy;

        target = ignoreTarget;

        deflectRally++;
        playersInRally.Add(playerDeflectedBy);

        if (StatsManager.instance)
        {
            // The deflecting player becomes the new ignoreTarget, so the returning arrow passes
            // through them.
            ignoreTarget = StatsManager.instance.GetPlayerByNumber(playerDeflectedBy).transform;
        }
    }

    /// <summary>
    /// Disables the component before the rally report and onHit, so listeners see a stopped arrow
    /// with its progress already reset to 0.
    /// </summary>
    public virtual void DisableMovement()
    {
        doubleSpeed = false;
        timeOnCurve = 0;
        target = null;
        this.enabled = false;

        TrackDeflectRallyData();

        CallOnHitEvent();
    }

    void TrackDeflectRallyData()
    {
        if (deflectRally > 0)
        {
            // Players 1 to 4 are checked. Each one who deflected in the rally submits the rally
            // length, so a 3-deflect rally between players 1 and 2 submits 3 for both.
            for (int i = 1; i <= 4; i++)
            {
                if (playersInRally.Contains(i))
                {
                    AchievementDataTracker.SubmitStatMax(i, "Most Deflects Back And Forth", deflectRally);
                }
            }


            deflectRally = 0;
            playersInRally = new List<int>();

        }
    }

    private void MoveTowardsTarget()
    {
        if (target)
        {
            targetPosition = target.position;
            targetPosition += Vector3.up * targetOffset;
            Debug.DrawRay(transform.position, targetPosition - transform.position);
            Debug.DrawRay(transform.position, transform.forward * 10f);
            // Homing only bends the path while the target lies within the forgiveness cone ahead;
            // targets behind are ignored.
            if (Vector3.Dot((targetPosition - transform.position).normalized, transform.forward.normalized) > arrowHomingdirectionForgivness)
            {

                // Control points are taken as offsets from the arrow and rotated about it, so the
                // curve pivots around the arrow's current position.
                Vector3[] toOffset = new Vector3[]
                {
                movementPath.start - transform.position,
                movementPath.curveCeiling - transform.position,
                movementPath.end - transform.position
                };



                //rotate relative points based on the angle between the forward and how far off it is from the target

                Quaternion rotationIntended = Quaternion.FromToRotation(transform.forward, targetPosition - transform.position);
                // Applies a fraction of the full correction each frame. With an influence of 3 and
                // a deltaTime of 0.016, the fraction is about 0.05; Lerp clamps it at 1.
                Quaternion rotationDelta = Quaternion.Lerp(Quaternion.identity, rotationIntended, homingInfluence * timeline.deltaTime);
                for (int i = 0; i < toOffset.Length; i++)
                {
                    toOffset[i] = rotationDelta * toOffset[i];
                }



                //add new position and set world points
                movementPath.start = transform.position + toOffset[0];
                movementPath.curveCeiling = transform.position + toOffset[1];
                movementPath.end = transform.position + toOffset[2];


            }
        }
    }

    public void GetArrowId()
    {
        arrowId = ArrowTracker.GetNewArrowID(this, arrowId);
    }

    public void AdjustForNetworkTimeDifference(double networkTimeDifference)
    {
        // Advances progress by the network delay times speed, ignoring doubleSpeed. A delay of 0.1
        // s at speed 1.5 adds 0.15.
        timeOnCurve += (float)networkTimeDifference * speed;
    }
}
