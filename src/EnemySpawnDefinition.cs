/*
 * Asset holding the ordered list of waves the spawner runs.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class EnemySpawnDefinition : ScriptableObject {
    [SerializeField]
    public List<EnemyWave> waves;
}
