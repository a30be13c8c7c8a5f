/*
 * Keeps one difficulty value in 0..1 that rises when enemies die and falls when a player dies, and
 * pushes it to every tracked enemy by interpolating between that enemy's easiest and hardest
 * profiles. EnemyManager calls EnemyKilled on each enemy death; each change reapplies settings to
 * all enemies and, on the arcade machine, scales aim assist. On arcade builds, Awake also replaces
 * the starting value and tuning using the backend difficulty setting.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyDifficultyManager : ChronosEffectedBehaviour {
    public static EnemyDifficultyManager instance;

    [Range(0f, 1f)]
    public float currentEnemyDifficulty = 0.5f;

    float timeLastEnemyKilled;
    public float baseKillIncrease = 0.1f;
    public float maxTimeBetweenKillsToMakeChange = 5f;

    float timeLastPlayerDied;
    public float baseDeathDecrease = 0.2f;
    public float maxTimeBetweenDeathsToMakeChange = 5f;

    public float arcadeMachineAimAssistCompensation = 0.35f;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Debug.LogWarning("Destroying " + gameObject.name + " because there is already a difficulty manager in the scene");
            Destroy(this);
        }
        ArcadeMachineDifficultyAdjustments();
    }

    public void EnemyKilled() {
        // The first call measures from time zero, since timeLastEnemyKilled starts at 0.
        float timeBetweenKills = timeline.time - timeLastEnemyKilled;
        float newToAdd = 1f;
        if (timeBetweenKills < maxTimeBetweenKillsToMakeChange) { 
            // Kills inside the window scale the step by 1 + (1 - window/gap): with window 5 and a
            // 4 s gap the factor is 0.75, so base 0.1 adds 0.075; at 2.5 s it adds 0.
            newToAdd += (1f - (maxTimeBetweenKillsToMakeChange / timeBetweenKills));
        }
        float amount = baseKillIncrease * newToAdd;
        currentEnemyDifficulty = Mathf.Clamp01(currentEnemyDifficulty + amount);
        timeLastEnemyKilled = timeline.time;
        UpdateEnemyDifficulty();
    }

    public void PlayerDied() {
        float timeBetweenDeaths = timeline.time - timeLastPlayerDied;
        // Applied at every gap, not only short ones: window 5 and a 10 s gap give 1 + 0.5 = 1.5,
        // so base 0.2 removes 0.3 before clamping.
        float newToRemove = 1f + (1f - (maxTimeBetweenDeathsToMakeChange / timeBetweenDeaths));
        float amount = baseDeathDecrease * newToRemove;
        currentEnemyDifficulty = Mathf.Clamp01(currentEnemyDifficulty - amount);
        timeLastPlayerDied = timeline.time;
        UpdateEnemyDifficulty();
    }

    public void ManuallyAddDifficulty(float amount) {
        // Added as given; this path does not clamp to 0..1.
        currentEnemyDifficulty += amount;
        UpdateEnemyDifficulty();
    }

    /// <summary>
    /// Applies the current difficulty level to every enemy tracked by the enemy manager
    /// </summary>
    public void UpdateEnemyDifficulty() {
        List<BaseEnemy> modifyEnemies = EnemyManager.instance.enemies;
        if (modifyEnemies.Count > 0)
        {
            for (int i = 0; i < modifyEnemies.Count; i++)
            {
                SetEnemyVariables(modifyEnemies[i], currentEnemyDifficulty);
            }
        }
        UpdateAimAssist();
    }

    void UpdateAimAssist() {
        if (GameFlow.animator.GetBool("isArcadeMachine"))
        {
            // Aim assist grows with difficulty: at 0.5 with compensation 0.35 it is set to 0.175.
            AimAssist.ModifyAimAssist(currentEnemyDifficulty * arcadeMachineAimAssistCompensation);
        }
    }

    void SetEnemyVariables(BaseEnemy target, float difficultyLevel) {
        EnemyDifficultyProfile easyProfile = target.difficultyDefinition.EasiestEnemySettings;
        EnemyDifficultyProfile hardProfile = target.difficultyDefinition.MostDifficultEnemySettings;

        // Mathf.Lerp clamps t, so 0 gives the easy values and 1 the hard ones; movement speed
        // feeds both the controller and the dash manager's normal speed.
        target.accuracyToTakeShot = Mathf.Lerp(easyProfile.accuracyToTakeShot, hardProfile.accuracyToTakeShot, difficultyLevel);
        target.enemyReticleAvoidance = Mathf.Lerp(easyProfile.reticleAvoidance, hardProfile.reticleAvoidance, difficultyLevel);
        target.minTimeBetweenShots = Mathf.Lerp(easyProfile.minimumTimeBetweenShots, hardProfile.minimumTimeBetweenShots, difficultyLevel);
        target.movementComensationAmount = Mathf.Lerp(easyProfile.movementCompensationAmount, hardProfile.movementCompensationAmount, difficultyLevel);
        target.movementController.movementSpeed = Mathf.Lerp(easyProfile.movementSpeed, hardProfile.movementSpeed, difficultyLevel);
        target.dashManager.normalSpeed = Mathf.Lerp(easyProfile.movementSpeed, hardProfile.movementSpeed, difficultyLevel);
        target.movementController.turningSpeed = Mathf.Lerp(easyProfile.turningSpeed, hardProfile.turningSpeed, difficultyLevel);
        target.movementController.aimingSpeedMultiplier = Mathf.Lerp(easyProfile.aimingSpeedMultiplier, hardProfile.aimingSpeedMultiplier, difficultyLevel);
    }

    void ArcadeMachineDifficultyAdjustments()
    {
        // Only the manager's own fields change here, and UpdateEnemyDifficulty is not called, so
        // enemies pick up the new values at the next change. A difficulty outside these three
        // cases keeps the Inspector values.
        if (GameFlow.animator.GetBool("isArcadeMachine"))
        {
            switch (ArcadeBackendSettings.gameSettings.difficulty)
            {
                case ArcadeDifficulty.Easy:
                    currentEnemyDifficulty = 0f;
                    baseKillIncrease = 0.01f;
                    maxTimeBetweenKillsToMakeChange = 2f;
                    baseDeathDecrease = 0.25f;
                    maxTimeBetweenDeathsToMakeChange = 10f;
                    break;
                case ArcadeDifficulty.Medium:
                    currentEnemyDifficulty = 0.2f;
                    baseKillIncrease = 0.02f;
                    maxTimeBetweenKillsToMakeChange = 4f;
                    baseDeathDecrease = 0.1f;
                    maxTimeBetweenDeathsToMakeChange = 5f;
                    break;
                case ArcadeDifficulty.Hard:
                    currentEnemyDifficulty = 0.5f;
                    baseKillIncrease = 0.05f;
                    maxTimeBetweenKillsToMakeChange = 4f;
                    baseDeathDecrease = 0.1f;
                    maxTimeBetweenDeathsToMakeChange = 2f;
                    break;
            }
        }
    }
}
