/*
 * Awards the vehicle achievement to the killed player's number, then lets the base class kill.
 */
using UnityEngine;

/// <summary>
/// CarKilling track for achievements.
/// </summary>
public class CarKill : KillOnCollision {

	protected override void Kill(DeathManager deathManager)
    {
        AchievementDataTracker.ActivateAchievement(deathManager.playerNumber, "Vehicular Birbslaughter");
        base.Kill(deathManager);
    }
}
