/*
 * Data for one wave: the prefabs to spawn, each gated by player count, plus the start delay,
 * stagger interval and time limit.
 */
using UnityEngine;
using System;

[System.Serializable]
public class EnemyToSpawn
{
    public int playersRequiredToSpawn;
    public GameObject prefab;
}

public class EnemyWave : ScriptableObject {

    [HideInInspector]
    public string assetPath;

    public EnemyToSpawn[] enemiesToSpawn;

    public float spawnDelay = 1f;
	public float staggerSpawnTime = 0.5f;
	public int timeToCompleteWave = 60; //seconds
}
