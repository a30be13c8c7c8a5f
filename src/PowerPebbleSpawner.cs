/*
 * Drops a burst of power pebbles two units above this object, claims each one for a player and
 * runs its spawn effect.
 */
using UnityEngine;

public class PowerPebbleSpawner : MonoBehaviour
{
    public int amountToSpawn = 3;

    public void SpawnPebble ()
    {
        // Integer Random.Range excludes its upper bound, so this picks a player number from 1 to
        // numberOfPlayersPlaying.
        SpawnPebble (Random.Range(1,PlayerManager.numberOfPlayersPlaying + 1));
    }

    public void SpawnPebble (int playerSpawnedBy)
    {
        // Does nothing without a manager, a prefab or a positive count.
        if (PowerPebbleManager.instance && PowerPebbleManager.instance.powerPebblePrefab && amountToSpawn>0)
        {
            for (int i = 0; i < amountToSpawn; i++)
            {
                GameObject powerPebble = Instantiate (PowerPebbleManager.instance.powerPebblePrefab, transform.position + Vector3.up * 2, Quaternion.identity) as GameObject;
                //claim power pebble
                IClaimable claimable = powerPebble.GetComponent<IClaimable>();
                if (claimable != null)
                {
                    // Each pebble is claimed before its spawn effect runs.
                    claimable.Claim(playerSpawnedBy);
                }
                //run pebble spawn effect (eg explosion of power pebbles
                ISpawnEffect spawnEffect = powerPebble.GetComponent<ISpawnEffect>();
                if (spawnEffect != null)
                {
                    spawnEffect.OnSpawn();
                }
            }
        }
    }
}
