/*
 * Arrow variant that sphere-casts along its curve and, when movement stops, spawns targetObject at
 * its position, parented to a hit player when attachToSelf is set, credited to the shooter and
 * given its spawn effect. A stored object taken from ignoreTarget can also be dropped at the hit
 * point, stunned and accompanied by a camera shake.
 */
using UnityEngine;

public class ProjectileMoveSelf : ArrowMovement
{
    public GameObject targetObject;
    public bool disableSelfOnSpawn;
    public bool attachToSelf;
    public GameObject targetToMove;

    public float spawnHeight = 2;
    public float sphereCollisionRadius = 1f;
    public float stopTimeAfterLanded = 1;

    private Chronos.Occurrence reactivateInputOccurance;

    public override void DisableMovement()
    {
        base.DisableMovement();

        // When it hits a player and attachToSelf is set, the spawned object is parented to the
        // hit collider. Any other hit spawns it free, except a "Hit Effect" hit, which spawns nothing.
        if (attachToSelf && hit.collider && hit.collider.tag == "Player")
        {
            SpawnObject(hit.collider.transform);
        }
        else if (hit.collider && hit.collider.tag != "Hit Effect")
        {
            SpawnObject();
        }
        else if(!hit.collider)
        {
            SpawnObject();
        }

        // Hiding here as well as in SpawnObject also covers the "Hit Effect" case, where nothing
        // is spawned.
        if (disableSelfOnSpawn)
        {
            gameObject.SetActive(false);
        }

        if(targetToMove)
        {
            // The carried object reappears spawnHeight units above the hit point; with the default
            // 2, a hit at y=0 places it at y=2.
            targetToMove.transform.position = hit.point + (Vector3.up * spawnHeight);
            targetToMove.SetActive(true);

            DashManager targetDash = targetToMove.GetComponent<DashManager>();

            if(targetDash)
            {
                targetDash.StunPlayer(stopTimeAfterLanded);
            }

            if (JuiceEffects.instance)
            {
                JuiceEffects.instance.CameraShake(1f, 0.2f);
            }
        }

        // Cleared so the next DisableAndStoreTarget call can store a new target, since it only
        // stores when this is null.
        targetToMove = null;
    }

    public override void DeflectPath(Transform newStart, int playerDeflectedBy)
    {
        base.DeflectPath(newStart, playerDeflectedBy);

        AchievementDataTracker.ActivateAchievement(playerDeflectedBy, "Return To Sender");
    }

    /// <summary>
    /// Remembers ignoreTarget's object as the one to move on landing, unless one is already stored,
    /// and turns off doubleSpeed.
    /// </summary>
    public void DisableAndStoreTarget()
    {
        if (targetToMove == null)
        {
            targetToMove = ignoreTarget.gameObject;
        }

        doubleSpeed = false;
    }

    public override void Hit()
    {
        base.Hit();
    }

    public override void CheckCollisions()
    {
        // Sweep length is the gap between the current position and the curve point at timeOnCurve.
        float sweepDistance = (movementPath.GetPointAtTime(timeOnCurve) - transform.position).magnitude;

        Debug.DrawLine(transform.position, transform.position + (travelDirection * sweepDistance), Color.yellow);

        // A sphere of sphereCollisionRadius catches things a thin ray would pass beside; the cast
        // fills hit, which DisableMovement reads.
        if(Physics.SphereCast(transform.position, sphereCollisionRadius, travelDirection, out hit, sweepDistance))
        {
            Hit();
        }
    }

    void SpawnObject()
    {
        GameObject spawnedObject = Instantiate(targetObject, transform.position + (Vector3.up * 1), Quaternion.identity);

        if (disableSelfOnSpawn)
        {
            gameObject.SetActive(false);
        }

        // Objects implementing IClaimable are credited to playerThatShotArrow before their spawn
        // effect runs.
        IClaimable arrowClaim = spawnedObject.GetComponent<IClaimable>();

        if(arrowClaim != null)
        {
            arrowClaim.Claim(playerThatShotArrow);
        }

        ISpawnEffect spawnEffect = spawnedObject.GetComponent<ISpawnEffect>();

        if(spawnEffect != null)
        {
            spawnEffect.OnSpawn();
        }
    }

    void SpawnObject(Transform attachObject)
    {
        GameObject spawnedObject = Instantiate(targetObject, transform.position + (Vector3.up * 1), Quaternion.identity);
        // Parenting makes the object follow the hit collider; the scale is reset to one relative to
        // the new parent.
        spawnedObject.transform.parent = attachObject;
        spawnedObject.transform.localScale = Vector3.one;

        if(disableSelfOnSpawn)
        {
            gameObject.SetActive(false);
        }

        IClaimable arrowClaim = spawnedObject.GetComponent<IClaimable>();

        if (arrowClaim != null)
        {
            arrowClaim.Claim(playerThatShotArrow);
        }

        ISpawnEffect spawnEffect = spawnedObject.GetComponent<ISpawnEffect>();

        if (spawnEffect != null)
        {
            spawnEffect.OnSpawn();
        }
    }

    void OnDestroy()
    {
        Debug.LogWarning("Arrow Destroyed " + gameObject.name);
    }

}
