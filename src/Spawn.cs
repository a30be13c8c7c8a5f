/*
 * Takes one object from a pool filled in Start, places it within ±randomRange of this transform on
 * each axis, then runs its ISpawnEffect.
 */
using UnityEngine;

public class Spawn : MonoBehaviour {

    public GameObject target;
    public int poolAmount = 3;
    public Vector3 randomRange;

    ObjectPool pool;

    void Start()
    {
        pool = ObjectPool.GetObjectPool(target, poolAmount);
    }

    public void SpawnObject()
    {
        // For example, randomRange (2, 0, 1) gives x in −2..2, no vertical offset, and z in −1..1.
        Vector3 spot = transform.position + new Vector3(Random.Range(-randomRange.x, randomRange.x), Random.Range(-randomRange.y, randomRange.y), Random.Range(-randomRange.z, randomRange.z));
        GameObject go = pool.ReturnObject();
        go.transform.position = spot;

        ISpawnEffect spawnEffect = go.GetComponent<ISpawnEffect>();
        if (spawnEffect != null)
            spawnEffect.OnSpawn();
    }
}
