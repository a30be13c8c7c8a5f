/*
 * Marks an area as a spawn zone by setting its type to "Spawner", the key the spawner looks up,
 * and lets it refuse listed prefabs.
 */
using UnityEngine;

public class EnemySpawnArea : AreaMarker {

    public GameObject[] prefabsThatCannotSpawnHere;

	void OnReset() {
		SetVariables();
	}

	void SetVariables() {
		 areaType = "Spawner";
	}

	protected override void SetUp() {
		SetVariables();
		base.SetUp();
	}

    public bool CheckAgainstSpawnRestrictions(GameObject testObject)
    {
        if (prefabsThatCannotSpawnHere.Length > 0)
        {
            for (int i = 0; i < prefabsThatCannotSpawnHere.Length; i++)
            {
                // Matched by name; an empty list accepts everything.
                if (testObject.name == prefabsThatCannotSpawnHere[i].name)
                {
                    return false;
                }
            }
        }
        return true;
    }
}
