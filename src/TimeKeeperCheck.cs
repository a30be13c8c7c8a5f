/*
 * Spawns the prefab at the origin on enable if no object with the configured name exists.
 */
using UnityEngine;

public class TimeKeeperCheck : MonoBehaviour
{
    public GameObject timekeeperPrefab;
    public string timekeeperObjectName = "_TimeKeeper";

    private void OnEnable()
    {
        FindTimeKeeper();
    }

    void FindTimeKeeper()
    {
        if (!GameObject.Find(timekeeperObjectName))
        {
            GameObject timekeeper = Instantiate(timekeeperPrefab, Vector3.zero, Quaternion.identity);
            // Renaming lets later name lookups find this copy instead of spawning another.
            timekeeper.name = timekeeperObjectName;
        }
    }
}
