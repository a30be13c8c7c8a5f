/*
 * When the arrow's movement is disabled, spawns an object one unit above the arrow and then runs
 * the base disable step. In arena mode, with a networked prefab set and a shooter number from 1 to
 * 4 whose slot has a player, the spawn goes through that player's networked spawner. Otherwise the
 * object is instantiated locally, claimed for the shooter, and every spawn effect on it is
 * started.
 */
using UnityEngine;

public class ArrowDropObjectOnHit : ArrowMovement
{
	public GameObject targetObject;

    public PowerUpPrefabType networkedPrefab;

	public float spawnHeight = 2.0f;

    public bool disableSelfOnSpawn;
    public bool attachToSelf;

    public override void DisableMovement()
	{
        // A Player hit with attachToSelf spawns the object parented to the hit collider rather
        // than to this arrow.
        if (attachToSelf && hit.collider && hit.collider.tag == "Player")
        {
            SpawnObject(hit.collider.transform);
        }
        else
        {
            SpawnObject();
        }

        if (disableSelfOnSpawn)
            gameObject.SetActive(false);

        base.DisableMovement();
	}

    public override void CheckCollisions()
    {
        base.CheckCollisions();
    }

    void SpawnObject()
    {
        if (disableSelfOnSpawn)
            gameObject.SetActive(false);

        // The slot index is the shooter number minus one, so shooter 3 reads slot 2. Shooter
        // numbers outside 1 to 4 fall through to a local instantiate.
        if (GameFlow.isArenaMode && networkedPrefab != PowerUpPrefabType.None
            && playerThatShotArrow > 0 && playerThatShotArrow < 5 && PlayerManager.instance.PlayerSlots[playerThatShotArrow -1].m_ArrowHeadsPlayer)
        {
            // Only the client that owns this player's photon view asks for the networked spawn.
            if (PlayerManager.instance.PlayerSlots[playerThatShotArrow - 1].m_ArrowHeadsPlayer.m_PhotonView.isMine)
            {
                PlayerManager.instance.PlayerSlots[playerThatShotArrow - 1].m_ArrowHeadsPlayer.SpawnPowerUpPrefab(networkedPrefab, transform.position + Vector3.up);
            }
        }
        else
        {
            GameObject po = Instantiate(targetObject, transform.position + Vector3.up, Quaternion.identity) as GameObject;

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

    void SpawnObject(Transform attachObject)
    {
        GameObject po = Instantiate(targetObject, transform.position + Vector3.up, Quaternion.identity) as GameObject;

        // Assigning the parent keeps world scale by changing local scale. Local scale is then set
        // to one so the object takes on the hit player's scale.
        po.transform.parent = attachObject;
        po.transform.localScale = Vector3.one;

        if (disableSelfOnSpawn)
            gameObject.SetActive(false);

        IClaimable c = po.GetComponent<IClaimable>();
        if(c!=null)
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
