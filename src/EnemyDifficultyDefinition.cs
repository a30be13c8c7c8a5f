/*
 * Holds two profiles that the difficulty manager blends between per enemy.
 */
using UnityEngine;

public class EnemyDifficultyDefinition : MonoBehaviour {
    public EnemyDifficultyProfile EasiestEnemySettings;
    public EnemyDifficultyProfile MostDifficultEnemySettings;
}
