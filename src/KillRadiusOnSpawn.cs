using UnityEngine;
using FMODUnity;

/// <summary>
/// Behavior to cause a radius victory with a variety of effects  when colliding with a unity event.
/// </summary>
public class KillRadiusOnSpawn : MonoBehaviour, ISpawnEffect, IClaimable
{
    public LayerMask effectedLayers;

    /// <summary>
    /// Only changed through Claim; General until then.
    /// </summary>
    private Source killSource;
    /// <summary>
    /// 0 means no owner, and kills then count for no player.
    /// </summary>
    private int player = 0;
    /// <summary>
    /// Player credited through a Flop claim; it does not own the kills.
    /// </summary>
    private int flopNumber = 0;

    /// <summary>
    /// Enum to keep track of different ways to kill players.
    /// </summary>
    public enum Source
    {
        General,
        LaserEye,
        TimeOutBomb,
        Flop
    }

    /// <summary>
    /// Camera jump on the explosion.
    /// </summary>
    public float radius = 3.0f;
    public float screenShake = 3.0f;

    /// <summary>
    /// Unity event for the exposive energy.
    /// </summary>
    public OnSpawnEvent onSpawn;

    /// <summary>
    /// Interface function to make the object spawned in explode with the effects.
    /// </summary>
    public void OnSpawn()
    {
        // The explosion sound plays only when an onSpawn event is set.
        if (onSpawn != null)
        {
            string eventName = "event:/Power Ups/Rocket_Explosion";
            RuntimeManager.PlayOneShot(eventName);
            onSpawn.Invoke();
        }

        Collider[] objects = Physics.OverlapSphere(transform.position, radius, effectedLayers);
        if (JuiceEffects.instance != null)
        {
            JuiceEffects.instance.CameraShake(screenShake, 0.5f);
        }

        int killCount = 0;
        bool selfKill = false;
        if (objects.Length > 0)
        {
            for (int i = 0; i < objects.Length; i++)
            {
                if (objects[i].tag == "Player" || objects[i].tag == "Hit Effect")
                {
                    DeathManager death = objects[i].GetComponent<DeathManager>();
                    if (death)
                    {
                        // Owned kills pass the owner to Die and count toward the kill total.
                        if (player > 0)
                        {
                            death.Die((objects[i].transform.position - transform.position).normalized, player);
                            killCount++;
                            if (player == death.playerNumber)
                            {
                                selfKill = true;
                            }
                        }
                        else
                        {
                            // Kills with no owner credit the flopping player's achievement when
                            // the source is Flop.
                            if (flopNumber > 0 && killSource == Source.Flop)
                            {
                                AchievementDataTracker.ActivateAchievement(flopNumber, "It Came from Beyond the Grave");
                            }

                            death.Die((objects[i].transform.position - transform.position).normalized);
                        }

                        // Bomb victims get the achievement whether or not the kill had an owner.
                        if (killSource == Source.TimeOutBomb && death.playerNumber > 0)
                        {
                            AchievementDataTracker.ActivateAchievement(death.playerNumber, "T-T-Today Junior!");
                        }
                    }
                }
                else if (objects[i].tag == "Rig")
                {
                    PlayerFlopController flopController = objects[i].GetComponent<PlayerFlopController>();
                    if (flopController)
                    {
                        // The push grows with distance from the center, as the offset is not
                        // normalized.
                        flopController.AddForce((objects[i].transform.position - transform.position) * 100.0f, 2.0f);
                    }
                }
            }
        }

        // Stats count only for an owner; killing yourself as well as others grants only the group
        // achievement.
        if (killCount > 0 && player > 0)
        {
            if (!selfKill)
            {
                AchievementDataTracker.SubmitStatMax(player, "Most Players Killed in One Explosion", killCount);
                if (killSource == Source.LaserEye)
                {
                    AchievementDataTracker.ActivateAchievement(player, "Eye Spy");
                }
            }
            else if (killCount > 1)
            {
                AchievementDataTracker.ActivateAchievement(player, "YOU'RE COMING WITH ME");

            }
        }
    }

    /// <summary>
    /// Interface function to make the spawner claim kill for player.
    /// </summary>
    /// <param name="playerNumber"></param>
    public void Claim(int playerNumber)
    {
        player = playerNumber;
    }

    /// <summary>
    /// Interface function to make the spawner claim kill for player with options for cool achievements.
    /// </summary>
    /// <param name="playerNumber"></param>
    /// <param name="source"></param>
    public void Claim(int playerNumber, Source source)
    {
        // A Flop claim keeps the current owner and only sets flopNumber.
        if (source == Source.Flop)
        {
            killSource = source;
            flopNumber = playerNumber;
        }
        else
        {
            Claim(playerNumber);
            killSource = source;
        }
    }


}
