/*
 * Tracks live enemies and the player transforms they target, reached through a lazily created
 * singleton. Each death runs EnemyDied, which plays a death sound chosen by the enemy's clone
 * name, removes the enemy from the enemies list, asks the spawner whether the wave can end, and
 * raises difficulty. Targets are handed out round-robin, and the cached target list is rebuilt
 * whenever a player is removed. Per-player kill counts accumulate for achievements until
 * SubmitAchievementData flushes them.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public class EnemyManager : MonoBehaviour {

    static EnemyManager _instance;

    List<Transform> _targets;
    int targetSetIterator;
    public List<BaseEnemy> _enemies;

    public static EnemyManager instance { 
        get { 
            // Reading instance before a scene manager's Awake creates a new GameObject with one;
            // that spawned component's Awake registers first, so a later scene copy destroys
            // itself.
            if (_instance == null) 
            {
                GameObject g = new GameObject();
                g.name = "EnemyManager_Spawned_Instance";
                _instance = g.AddComponent<EnemyManager>();
            }
            return _instance; 
        }
        set { _instance = value; } 
    }

    public List<Transform> targets {
        get {
            // Built once from StatsManager players that are non-null and active, then cached until
            // UpdateTargetsForAllEnemies sets it to null.
            if (_targets == null) 
            {
                _targets = new List<Transform>();
                for (int i = 0; i < StatsManager.instance.players.Count; i++) 
                {
                    if (StatsManager.instance.players[i] != null && StatsManager.instance.players[i].gameObject.activeSelf)
                        _targets.Add(StatsManager.instance.players[i].transform);
                }
            }
            return _targets; 
        }
        set { _targets = value; }
    }

    public List<BaseEnemy> enemies { 
        get {
            if (_enemies == null)
            {
                _enemies = new List<BaseEnemy>();
            }
            return _enemies; 
        }
        set { _enemies = value; } 
    }
    
    void Awake ()
    {
        // Four slots, one per player number 1 to 4.
        enemiesKilled = new int[4];
        enemiesKilledByTesla = new int[4];

        if (_instance == null)
        {
            instance = this;
        }
        else
        {
            Debug.LogWarning("Enemy Manager Already Exists in Scene, Destroying " + gameObject.name);
            Destroy(this);
        }
    }

    void Start () {
        UpdateTargetsForAllEnemies();
    }

    void OnEnable() {
        StatsManager.instance.OnPlayerRemoved += UpdateTargetsForAllEnemies;
    }

    void OnDisable() {
        StatsManager.instance.OnPlayerRemoved -= UpdateTargetsForAllEnemies;
    }

    public void UpdateTargetsForAllEnemies() {
        // Clearing the cache forces targets to be rebuilt from the current players before
        // reassignment.
        targets = null;
        for (int i = 0; i < enemies.Count; i++) {
            GetTargetsForEnemy(enemies[i]);
        }
    }

    //Called by an enemy when they die, shouldn't be called for any other reason
    public void EnemyDied(BaseEnemy deadEnemy) {
        // Matched against Unity's "(Clone)" instance names; an enemy with any other name plays no
        // sound but is still removed.
        if (deadEnemy.name == grunt)
        {
            FMODUnity.RuntimeManager.PlayOneShot("event:/Bears/Death Sounds/Grunt - Shortened", Vector3.zero);
        }
        else if (deadEnemy.name == shortRange)
        {
            FMODUnity.RuntimeManager.PlayOneShot("event:/Bears/Death Sounds/Short Range - Shortened", Vector3.zero);
        }
        else if (deadEnemy.name == longRange)
        {
            FMODUnity.RuntimeManager.PlayOneShot("event:/Bears/Death Sounds/Long Range - Shortened", Vector3.zero);
        }
        else if (deadEnemy.name == tank)
        {
            FMODUnity.RuntimeManager.PlayOneShot("event:/Bears/Death Sounds/Tank - Shortened", Vector3.zero);
        }
        else if (deadEnemy.name == bombBear)
        {
            FMODUnity.RuntimeManager.PlayOneShot("event:/Bears/Death Sounds/BombBear - Shortened", Vector3.zero);
        }
        // Removal comes before the wave check, so the counts there exclude the dead enemy.
        enemies.Remove(deadEnemy);
        CheckForEndOfWave();
        //This makes the enemies tougher when you kill them
        if (EnemyDifficultyManager.instance != null) {
            EnemyDifficultyManager.instance.EnemyKilled();
        }
    }


    public void CheckForEndOfWave() {
        if (EnemySpawner.instance != null)
        {
            // EnemyKilled may spawn a replacement, and it returns true only when nothing spawned
            // or the wave's list is exhausted. Only then are the remaining enemies counted: one
            // left triggers a commentator line, and none ends the wave.
            if (EnemySpawner.instance.EnemyKilled())
            {
                if (enemies.Count == 1)
                {
                    AudioCalloutManager.instance.PlayCommentator("event:/Commentator/Wave Management/One Bear Remains");
                }
                else if (enemies.Count < 1)
                {
                    EnemySpawner.instance.WaveFinished();
                }
            }
        }
    }

    // ACHIEVEMENTS
    int[] enemiesKilled;

    public void EnemyKilled_AchievementStatTrack(int playerKilledBy)
    {
        // Player numbers are 1-based; 0 or below is ignored.
        if (playerKilledBy > 0)
            enemiesKilled[playerKilledBy - 1] += 1;
    }

    int[] enemiesKilledByTesla;

    public void EnemyKilledByTesla_AchievementStatTrack(int playerKilledBy)
    {
        if (playerKilledBy > 0)
            enemiesKilledByTesla[playerKilledBy - 1] += 1;
    }

    public void SubmitAchievementData()
    {
        // Adds each nonzero count to that player's stat and zeroes it, so repeated calls do not
        // submit the same kills twice.
        for (int i = 0; i < 4; i++)
        {
            if (enemiesKilled[i] > 0)
            {
                AchievementDataTracker.AddToStat(i + 1, "Total Bears Killed", enemiesKilled[i]);
                enemiesKilled[i] = 0;
            }

            if (enemiesKilledByTesla[i] > 0)
            {
                AchievementDataTracker.AddToStat(i + 1, "Bears Killed by Tesla Arrows", enemiesKilledByTesla[i]);
                enemiesKilledByTesla[i] = 0;
            }
        }
    }

    public static bool IsThereEnemyManagerInScene() {
        return (_instance != null);
    }

    string grunt = "Grunt(Clone)";
    string shortRange = "ShortRange(Clone)";
    string longRange = "LongRange(Clone)";
    string tank = "Tank(Clone)";
    string bombBear = "BombBear(Clone)";

    //Gives the enemy the next target in rotation and the full list of targets
	public void GetTargetsForEnemy(BaseEnemy targetEnemy) {
		// Two targets and three enemies in turn give targets 0, 1, 0; the cursor persists across
		// calls and wraps when the list shrinks. With no targets the enemy's target is cleared,
		// and every enemy still receives the full array.
		Transform[] targetArray = this.targets.ToArray();

		if (targetArray.Length > 0) {
			if (targetSetIterator >= targetArray.Length) { targetSetIterator = 0; }
			targetEnemy.SetNewTarget(targetArray [targetSetIterator]);
			targetSetIterator += 1;
		} else {
            targetEnemy.currentTarget = null;
        }
        targetEnemy.UpdateLocalTargetList(targetArray);
	}
}
