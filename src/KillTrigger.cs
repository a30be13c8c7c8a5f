/*
 * Kills any Player or Hit Effect collider with a DeathManager on entry, and grants a Lava or Snow
 * achievement according to the trigger's source.
 */
using UnityEngine;

/// <summary>
/// This is a collider behavior which sends the players to the graveyard immediately. 
/// </summary>
public class KillTrigger : ChronosEffectedBehaviour
{

    public Source killSource;

    public enum Source
    {
        General, Lava, Snow
    }

    private void OnTriggerEnter(Collider target)
    {
        if (target.tag == "Player" || target.tag == "Hit Effect")
        {
            DeathManager death = target.gameObject.GetComponent<DeathManager>();
            if (death)
            {
                // Armour is reduced by 100 before Die is called; the General source grants no
                // achievement.
                death.TakeAwayArmour(100);
                death.Die();

                if(killSource == Source.Lava)
                {
                    AchievementDataTracker.ActivateAchievement(death.playerNumber, "I'll Be Back");
                }
                else if(killSource == Source.Snow)
                {
                    AchievementDataTracker.ActivateAchievement(death.playerNumber, "Should Have Flown South");
                }
            }
        }
    }
}
