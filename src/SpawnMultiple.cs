/*
 * Keeps one pool per entry of targets, matched by index. Each SpawnObject call places one object
 * from every pool, each at its own random offset.
 */
using UnityEngine;

public class SpawnMultiple : MonoBehaviour
{
    public GameObject[] targets;
    public int poolAmount = 3;
    public Vector3 randomRange;

    public bool giveRandomSpawnTorque;
    public float maxSpawnTorque;

    ObjectPool[] pools;

    void Start()
    {
        // pools are built here, so SpawnObject must not run before Start.
        pools = new ObjectPool[targets.Length];
        for (int i = 0; i < targets.Length; i++)
        {
            pools[i] = ObjectPool.GetObjectPool(targets[i], poolAmount);
        }
    }

    public void SpawnObject()
    {
        for (int i = 0; i < targets.Length; i++)
        {
            Vector3 spot = transform.position + new Vector3(Random.Range(-randomRange.x, randomRange.x), Random.Range(-randomRange.y, randomRange.y), Random.Range(-randomRange.z, randomRange.z));
            GameObject go = pools[i].ReturnObject();
            go.transform.position = spot;

            ISpawnEffect spawnEffect = go.GetComponent<ISpawnEffect>();
            if (spawnEffect != null)
                spawnEffect.OnSpawn();

            if(giveRandomSpawnTorque && go.GetComponent<Rigidbody>())
            {
                // Each torque axis is drawn from 0 to maxSpawnTorque, so the spin is never
                // negative on any axis.
                Vector3 torqueAmount = new Vector3(Random.Range(0, maxSpawnTorque), Random.Range(0, maxSpawnTorque), Random.Range(0, maxSpawnTorque));
                go.GetComponent<Rigidbody>().AddTorque(torqueAmount);
            }
        }
    }
}
