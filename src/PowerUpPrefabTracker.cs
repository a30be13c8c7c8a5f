/*
 * Static lookup from a prefab type to one of four prefabs assigned on a scene tracker, reached
 * through one shared instance.
 */
using UnityEngine;

public class PowerUpPrefabTracker : MonoBehaviour
{
    static private PowerUpPrefabTracker instance;

    public GameObject BearTrapPrefab;

    public GameObject FirePrefab;
    public GameObject ExplosionPrefab;

    public GameObject TeslaCoilPrefab;

    private void Awake()
    {
        // A later Awake overwrites this, so with several trackers the last one awoken serves every
        // lookup.
        instance = this;
    }

    static public GameObject GetPrefab(PowerUpPrefabType prefabType)
    {
        if(instance)
        {
            switch(prefabType)
            {
                case PowerUpPrefabType.BearTrap:
                    return instance.BearTrapPrefab;

                case PowerUpPrefabType.Fire:
                    return instance.FirePrefab;

                case PowerUpPrefabType.Tesla:
                    return instance.TeslaCoilPrefab;

                case PowerUpPrefabType.Explosion:
                    return instance.ExplosionPrefab;

                default:
                    return null;
            }
        }

        // Reached only when no tracker has awoken yet; the caller gets null after the error is
        // logged.
        Debug.LogError("No Prefab Tracker Instance");
        return null;
        
    }
}
