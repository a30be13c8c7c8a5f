/*
 * Detects hits with a sphere cast along the arrow's path. Once movement is disabled, it spawns an
 * object one unit above itself, parented to a hit player when attachToSelf is set. Spawned objects
 * are claimed for the shooter and each spawn effect on them is started. Outside the attach case, a
 * collider tagged "Hit Effect" spawns nothing.
 */
using UnityEngine;

public class ArrowDropObjectOnHitSphereCollision : ArrowMovement
{
	public GameObject targetObject;
	
	public float spawnHeight = 2.0f;

	public bool disableSelfOnSpawn;
    public bool attachToSelf;

	public float sphereCollisionRadius = 1.0f;


    public override void DisableMovement()
    {
        // The base disable runs first here, before any spawn.
        base.DisableMovement();

        if(attachToSelf && hit.collider && hit.collider.tag == "Player")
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
     
        if (disableSelfOnSpawn)
            gameObject.SetActive(false);
    }

    public override void CheckCollisions()
    {
        // The cast length is the gap between the current position and the curve point at
        // timeOnCurve. For example, a point 3 units away gives a 3-unit cast.
        float dis = (movementPath.GetPointAtTime(timeOnCurve) - transform.position).magnitude;
        Debug.DrawLine(transform.position, transform.position + travelDirection * dis, Color.yellow);

        // A sphere of sphereCollisionRadius is swept instead of a ray, so passes within that
        // radius still register as hits.
        if (Physics.SphereCast(this.transform.position, sphereCollisionRadius, travelDirection, out hit, dis))
            Hit();
    }

    void SpawnObject()
    {
        GameObject po = Instantiate(targetObject, transform.position + Vector3.up, Quaternion.identity) as GameObject;
        if (disableSelfOnSpawn)
            gameObject.SetActive(false);
        IClaimable c = po.GetComponent<IClaimable>();
        if (c != null)
            c.Claim(playerThatShotArrow);

        ISpawnEffect[] se = po.GetComponents<ISpawnEffect>();
        if (se.Length > 0)
        {
            for (int i = 0; i < se.Length; i++)
            {
                se[i].OnSpawn();
            }
        }
    }

    void SpawnObject(Transform attachObject)
    {
        GameObject po = Instantiate(targetObject, transform.position + Vector3.up, Quaternion.identity) as GameObject;
        po.transform.parent = attachObject;
        po.transform.localScale = Vector3.one;

        if (disableSelfOnSpawn)
            gameObject.SetActive(false);

        IClaimable c = po.GetComponent<IClaimable>();
        if (c != null)
            c.Claim(playerThatShotArrow);


        ISpawnEffect[] se = po.GetComponents<ISpawnEffect>();
        if (se.Length > 0)
        {
            for (int i = 0; i < se.Length; i++)
            {
                se[i].OnSpawn();
            }
        }

    }
}
