/*
 * Runs the wave sequence from a spawn definition. Each wave starts after its spawnDelay, and a
 * coroutine then spawns one enemy per stagger interval into rotating spawn areas. It stops when
 * the list runs out or the live count reaches a cap set by player count and current difficulty.
 * Every enemy death calls EnemyKilled, which spawns the next pending entry, so capped waves refill
 * as enemies die. When nothing is left and no enemies remain, WaveFinished plans the next wave or,
 * after the last, ends the run and destroys this component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;

[System.Serializable]
public class MaximumsForPlayerDifficultyDefinition {
	public int forOnePlayer;
	public int forTwoPlayers;
	public int forThreePlayers;
	public int forFourPlayers;

	int[] playerMaximums;

	/// <summary>
	/// The array is refilled on each lookup, so values set after construction are still returned.
	/// </summary>
	MaximumsForPlayerDifficultyDefinition() {
		playerMaximums = new int[4];
		UpdateArray();
	}

	void UpdateArray() {
		playerMaximums [0] = forOnePlayer;
		playerMaximums [1] = forTwoPlayers;
		playerMaximums [2] = forThreePlayers;
		playerMaximums [3] = forFourPlayers;
	}

	public int ReturnMaxForPlayers(int numberOfPlayers) {
		UpdateArray();
		// Counts below 1 use the one-player value and counts above 4 use the four-player value.
		int arrayPosition = Mathf.Clamp(numberOfPlayers, 1,4);
		arrayPosition -= 1;
		return playerMaximums [arrayPosition];
	}
}

public class EnemySpawner : ChronosEffectedBehaviour {

    public static EnemySpawner instance;

	public EnemySpawnDefinition spawnDefinition;
    public EnemySpawnDefinition AM_spawnDefinition;
    
    EnemyWave[] waves;
	int currentWave;

	string spawnAreaType;
	EnemySpawnArea[] localAreaList;
	int spawnAreaIterator;
	int enemyIterator;

    int maxEnemiesInLevel;
    int playersIntheGame;
    public MaximumsForPlayerDifficultyDefinition maxEnemiesInLevelOnEasy;
    public MaximumsForPlayerDifficultyDefinition maxEnemiesInLevelOnHard;

    public bool spawningEnemies;
	
	public Text waveIndicatorText;
	public Image incomingWaveHeaderImage;
	public Sprite normalWaveHeader;
	public Sprite finalWaveHeader;
	public Text incomingWaveText;

	void Awake() {
		waves = spawnDefinition.waves.ToArray();
		if (waveIndicatorText) {
			// The label starts at wave 0 of the total.
			waveIndicatorText.text = LocalizationDictionary.GetTextFromKey("wave") + " " + 0 + " / " + waves.Length;
			LocalizationDictionary.SetFontForCurrentLanguage(waveIndicatorText);
		}
		if(incomingWaveText) {
			LocalizationDictionary.SetFontForCurrentLanguage(incomingWaveText);
		}

        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Debug.LogWarning("Destroying " + gameObject.name + " because there is already a enemy spawner script in the scene");
            Destroy(this);
        }
	}

	void Start() {
		PopulateLocalAreaList();
		// Hidden at start so the banner only appears through WarnAboutIncomingWave.
		DisableIncomingWaveImage();
		// Without spawn areas no wave is ever planned.
		if (localAreaList != null) {
			if (waves.Length > 0) {
				timeline.Plan(CurrentDelay(), SpawnWave);
			}
		}
		else {
			Debug.LogWarning("No Area Markers found of type " + spawnAreaType);
		}
        // Player count is read once here and used for every cap computed later.
        playersIntheGame = EnemyManager.instance.targets.Count;
        ArcadeScoreKeeper.currentWave = 1;
        ArcadeScoreKeeper.totalWaves = waves.Length;
	}

    void SpawnWave()
    {
        ArcadeScoreKeeper.instance.StartTimer();
        GameFlow.animator.SetBool("WaveCleared", false);
        if (waveIndicatorText) waveIndicatorText.text = LocalizationDictionary.GetTextFromKey("wave") + " " + (currentWave + 1) + " / " + waves.Length;
        StartCoroutine(SpawningLoop(waves[currentWave].staggerSpawnTime));
        WarnAboutIncomingWave();
    }

	IEnumerator SpawningLoop(float delay) {
		// Both cursors restart each wave, so spawning begins at the first entry and the first area
		// of the list, which WaveFinished shuffles between waves.
		spawnAreaIterator = 0;
		enemyIterator = 0;
        spawningEnemies = true;

		bool inEnumerator = true;
		while (inEnumerator) {
			// Reaching the cap ends this loop for good; later entries are spawned one per death
			// through EnemyKilled.
			if (MaxEnemiesOnScreen() || !spawningEnemies) {
				inEnumerator = false;
				break;
			}
			SpawnNextEnemyInWave();

			yield return timeline.WaitForSeconds(delay);
		}
	}

    /// <summary>
    /// Recomputed on each call, since difficulty can change between spawns.
    /// </summary>
    public bool MaxEnemiesOnScreen() {
        UpdateMaxEnemies();
        if (EnemyManager.instance.enemies.Count >= maxEnemiesInLevel)
        {
            return true;
        }
        else
            return false;
    }

    //Returns whether an enemy was spawned
	bool SpawnNextEnemyInWave() {
        bool spawned = false;
        // Past the end of the list nothing spawns and spawning is marked done.
        if (enemyIterator >= waves[currentWave].enemiesToSpawn.Length) {
			spawningEnemies = false;
		}
		else {

            UpdateMaxEnemies();
            // Entries needing more players are skipped by recursion, and each call advances the
            // cursor, so the recursion stops at the end of the list.
            if (waves[currentWave].enemiesToSpawn[enemyIterator].playersRequiredToSpawn > PlayerManager.numberOfPlayersPlaying)
            {
                enemyIterator++;
                return SpawnNextEnemyInWave();
            }

			if (localAreaList != null) {
				if (localAreaList.Length <= spawnAreaIterator) { spawnAreaIterator = 0; }

                int areaIterationCounter = 0;
                bool foundAnArea = false;
                // Tries each area at most once, starting at the cursor. With three areas all
                // refusing and the cursor at 1, it checks 1, 2 and 0 and ends back on 1, where the
                // enemy is spawned anyway after the error.
                for (; !foundAnArea && areaIterationCounter < localAreaList.Length;)
                {
                    areaIterationCounter++;
                    if (localAreaList[spawnAreaIterator].CheckAgainstSpawnRestrictions(waves[currentWave].enemiesToSpawn[enemyIterator].prefab))
                    {
                        foundAnArea = true;
                    }
                    else
                    {
                        spawnAreaIterator++;
                        if (localAreaList.Length <= spawnAreaIterator) { spawnAreaIterator = 0; }
                    }
                }

                if (!foundAnArea){
                    Debug.LogError("Enemy " + waves[currentWave].enemiesToSpawn[enemyIterator].prefab.name + " is Restricted by all available Spawn Zones");
                }
                AreaMarker areaToSpawn = localAreaList[spawnAreaIterator];
				Instantiate(waves[currentWave].enemiesToSpawn[enemyIterator].prefab, areaToSpawn.RandomPointInBounds(), Quaternion.identity);
                spawned = true;
				spawnAreaIterator +=1;
			}
			// The entry is consumed even when no area list exists and nothing spawned.
			enemyIterator += 1;
			if (enemyIterator >= waves[currentWave].enemiesToSpawn.Length) {
				spawningEnemies = false;
			}
		}
        return spawned;
	}

	public void WaveFinished() {
		GameFlow.animator.SetBool("WaveCleared", true);
		EnemyManager.instance.SubmitAchievementData();
        ArcadeScoreKeeper.instance.StopTimer();
        
        if (PlayerRespawner.instance && PlayerRespawner.instance.ReviveFallenPlayers())
        {
            if (ArcadeScoreKeeper.instance)
            {
                ArcadeScoreKeeper.instance.SaviourAchieved();
            }

            CalloutManager.ActivateCallout(CalloutType.Saviour);
            AudioCalloutManager.instance.PlaySystemCalloutSound(CalloutType.Saviour);
        }

        CalloutManager.ActivateCallout(CalloutType.WaveCleared);


        // Music is updated with the zero-based index of the wave just cleared, before the
        // increment.
        AudioConsoleMusic.instance.UpdateFmodWaveValueArcade(currentWave, waves.Length);

		currentWave += 1;
        
        // The score keeper shows the next wave 1-based: finishing index 0 shows 2.
        ArcadeScoreKeeper.currentWave = (currentWave + 1);
		if (waves.Length > currentWave) {
			ShuffleLocalList();
			timeline.Plan(CurrentDelay(), SpawnWave);
		}
		else {
            // Clearing instance stops EnemyManager from calling into this spawner after the last
            // wave.
            instance = null;
            
            if (ArcadeScoreKeeper.instance != null)
            {
                ArcadeScoreKeeper.instance.UpdatePerformanceProfiles();
                ArcadeScoreKeeper.instance = null;
            }

            FinishedAchievementActivation();
			GameFlow.animator.SetTrigger("WavesCleared");
            Destroy(this);
        }
	}

	void FinishedAchievementActivation()
    {
		for (int i = 0; i < 4; i++) {
			if (PlayerManager.PlayerIsPlaying(i + 1)) {
				AchievementDataTracker.ActivateAchievement(i + 1, "Bear-ly Made It");
                // The second achievement compares the player's currentLife entry with max minus
                // starting lives plus one; max 5 and starting 3 give a threshold of 3.
                if (PlayerRespawner.instance && PlayerRespawner.instance.currentLife[
                    PlayerRespawner.instance.PlayerNumberToRespawnIndex(i + 1)] <=
					(PlayerRespawner.instance.maxNumberOfLives
                    - PlayerRespawner.instance.startingNumberOfLives + 1))
                {
					AchievementDataTracker.ActivateAchievement(i + 1, "I'M INVINCIBLE!");
				}
			}
		}
	}

    public bool EnemyKilled()
    {
        // SpawnNextEnemyInWave always runs first, and the cap is not consulted here.
        return !SpawnNextEnemyInWave() || !spawningEnemies;
    }

	void ShuffleLocalList() {
		if (localAreaList != null && localAreaList.Length > 0)
        {
			for (int i = 0; i < localAreaList.Length; i++) {
				EnemySpawnArea temp = localAreaList [i];
				//Randomly pick a later or the same index
				int randomIndex = Random.Range (i, localAreaList.Length);
				//Swap the two elements
				localAreaList [i] = localAreaList [randomIndex];
				localAreaList [randomIndex] = temp;
			}
		}
	}

	void PopulateLocalAreaList() {
		spawnAreaType = "Spawner";

		if (AreaMarker.areaMarkerDictionary != null) {
			if (AreaMarker.areaMarkerDictionary.ContainsKey (spawnAreaType)) {
				AreaMarker[] markerPullArray = AreaMarker.areaMarkerDictionary[spawnAreaType].ToArray ();
				localAreaList = new EnemySpawnArea[markerPullArray.Length];

				for (int i = 0; i < localAreaList.Length; i++) {
					localAreaList[i] = markerPullArray[i].GetComponent<EnemySpawnArea>();
					// Markers without an EnemySpawnArea stay as null entries after the error is
					// logged.
					if (localAreaList[i] == null && markerPullArray [i] != null) 
						Debug.LogError("The Area " + markerPullArray[i].name + " needs to be of type EnemySpawnArea to be used as a Spawner, Change Area Type or add an EnemySpawnArea Component to this Object");
				}
			}
		}
	}

    void UpdateMaxEnemies()
    {
        float max = 0;
        if (EnemyDifficultyManager.instance != null)
        {
            max = Mathf.Lerp(
                maxEnemiesInLevelOnEasy.ReturnMaxForPlayers(playersIntheGame),
                maxEnemiesInLevelOnHard.ReturnMaxForPlayers(playersIntheGame), EnemyDifficultyManager.instance.currentEnemyDifficulty);
        }
        else
        {
            max = maxEnemiesInLevelOnEasy.ReturnMaxForPlayers(playersIntheGame);
        }
        // Lerps the easy and hard caps by difficulty, then truncates: 4 and 10 at 0.45 give 6.7,
        // so 6.
        maxEnemiesInLevel = (int)max;
    }

    float CurrentDelay() {
		// Reads the current index, so after WaveFinished's increment it gives the next wave's
		// delay.
		return waves [currentWave].spawnDelay;
	}

	void DisableIncomingWaveImage() {
		if(incomingWaveText)
			incomingWaveText.gameObject.SetActive (false);
		if(incomingWaveHeaderImage)
			incomingWaveHeaderImage.gameObject.SetActive (false);
	}

	public int GetCurrentWaveTimeLimit() {
		int limit = 60;
		// Falls back to 60 seconds when the wave's value is zero or negative.
		if (waves != null && waves [currentWave].timeToCompleteWave > 0) {
			limit = waves[currentWave].timeToCompleteWave;
		}
		return limit;
	}

	void WarnAboutIncomingWave() 
	{
		if (incomingWaveText) {
			incomingWaveText.gameObject.SetActive(true);

			if (incomingWaveHeaderImage)
				incomingWaveHeaderImage.gameObject.SetActive (true);

			string displayText = string.Empty;
			// With five waves, index 4 shows the final-wave text; other waves show the prefix, the
			// 1-based number and the suffix.
			if (currentWave >= waves.Length - 1) 
			{
				
				displayText = LocalizationDictionary.GetTextFromKey("finalWave");
				if (incomingWaveHeaderImage && finalWaveHeader)
					incomingWaveHeaderImage.sprite = finalWaveHeader;
			}
			else
			{
				displayText += LocalizationDictionary.GetTextFromKey("waveIncomingPrefix");
				displayText = displayText + " " + (currentWave + 1).ToString() + " ";
				displayText += LocalizationDictionary.GetTextFromKey("waveIncomingSuffix");

				if (incomingWaveHeaderImage && normalWaveHeader)
					incomingWaveHeaderImage.sprite = normalWaveHeader;
			}

			incomingWaveText.text = displayText;

			AudioCalloutManager.instance.PlayWaveIncoming(currentWave);

			iTween.PunchScale(incomingWaveText.gameObject, Vector3.one * 0.5f, 0.2f);

			// The banner hides after 2 seconds of this component's timeline time.
			timeline.Plan(2f, DisableIncomingWaveImage);
		}
	}
}
