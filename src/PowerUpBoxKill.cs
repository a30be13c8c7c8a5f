/*
 * Crush kill that records the "Wait, What?" achievement and a Squished callout, then kills the
 * player.
 */
using UnityEngine;

public class PowerUpBoxKill : KillOnCollision
{
    protected override void Kill(DeathManager deathManager)
    {
        AchievementDataTracker.ActivateAchievement(deathManager.playerNumber, "Wait, What?");
        CalloutManager.ActivateCallout(CalloutType.Squished);
        //Die the player.
        deathManager.Die();
    }
}
