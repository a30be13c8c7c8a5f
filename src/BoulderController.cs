/*
 * Runs an endless boulder cycle on the Chronos timeline: Start schedules a warning and a drop, the
 * warning picks a side and fires its particle event, and the drop resets and animates the boulder
 * on that side before scheduling the next pair. dropSide is the state the warning hands to the
 * drop, so the warning must run first. Any player the rolling boulder touches is killed.
 */
using UnityEngine;

/// <summary>
/// Controls the rolling boulder in arena 4
/// </summary>
public class BoulderController : ChronosEffectedBehaviour
{
    public float minTimeBeforeBoulderFalls;
    public float maxTimeBeforeBoulderFalls;
    public float alarmTimeBeforeBoulder;

    /// <summary>
    /// Current boulder attributes
    /// </summary>
    int dropSide = 0;
    /// <summary>
    /// Whole seconds until the next drop, counted from when SetFallTime ran.
    /// </summary>
    float fallTime;
    Animator animator;

    /// <summary>
    /// Chronos timed method
    /// </summary>
    Chronos.Occurrence boulderFallOccurence;
    Chronos.Occurrence boulderAlarmOccurence;

    /// <summary>
    /// Transform of drop points
    /// </summary>
    public Transform leftDropPoint;
    public Transform rightDropPoint;

    /// <summary>
    /// FMOD Sound variables
    /// </summary>
    FMOD.Studio.EventInstance PlayBoulderRolling;

    public AnimationEvent boulderParticleLeft;
    public AnimationEvent boulderParticleRight;

    Vector3 deathForcePlayer = new Vector3(0.5f, 0.5f, 0.0f);
    Vector3 deathForceEnemy = new Vector3(0.2f, 0.2f, 0.0f);
        
    void Start()
    {
        animator = GetComponent<Animator>();
        // One rolling-sound instance is reused for every pass: started on each drop, stopped at
        // each warning and on disable, and released on destroy.
        PlayBoulderRolling = FMODUnity.RuntimeManager.CreateInstance("event:/Environment/Boulder Passive Noise");
        SetFallTime();
    }

    void OnCollisionEnter(Collision other)
    {        
        GameObject target = other.gameObject;

        if (target != null)
        {
            if (target.tag == "Player" || target.tag == "Hit Effect")
            {
                DeathManager death = other.gameObject.GetComponent<DeathManager>();
                if (death)
                {
                    // Kills with the fixed player force; the achievement goes only to targets
                    // whose playerNumber is above zero.
                    death.Die(deathForcePlayer);

                    if (death.playerNumber > 0)
                    {
                        AchievementDataTracker.ActivateAchievement(death.playerNumber, "You Call This Archeology?");
                    }
                }
            }
        }
    }

    void SetFallTime()
    {
        // The float from Random.Range is cast to int, truncating it; with min 10, max 20 and alarm
        // 3, a roll of 14.7 gives a warning at 11 seconds and a drop at 14.
        fallTime = (int)Random.Range(minTimeBeforeBoulderFalls, maxTimeBeforeBoulderFalls);
        boulderAlarmOccurence = timeline.Plan(fallTime - alarmTimeBeforeBoulder, BoulderAlert);
        boulderFallOccurence = timeline.Plan(fallTime, DropBoulder);
    }

    /// <summary>
    /// When the rig/players see the boulder is about to appear.
    /// </summary>
    void BoulderAlert()
    {
        // Play Sound
        PlayBoulderRolling.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        JuiceEffects.instance.CameraShake(0.5f, 3.0f);
        FMODUnity.RuntimeManager.PlayOneShot("event:/Environment/Lava Rising");
        // The int overload of Random.Range excludes its maximum, so the side is 1 (left) or 2
        // (right).
        dropSide = Random.Range(1, 3);

        AudioCalloutManager.instance.PlayCommentator("event:/Commentator/Environment/Boulder Incoming");

        if (dropSide == 1)
        {
            boulderParticleLeft.Invoke();
        }
        else
        {
            boulderParticleRight.Invoke();
        }
    }
    /// <summary>
    /// Adjust the dropping rig to make a boulder drop
    /// </summary>
    void DropBoulder()
    {
        // Clear all rigs that have already been squished before
        if (transform.childCount != 0)
        {
            // Hides every child before the new pass, walking from the last index down.
            int numEliminated = transform.childCount;
            for (int i = numEliminated - 1; i >= 0; i--)
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }
        }

        if (dropSide == 1)
        {
            transform.position = leftDropPoint.transform.localPosition;

            // Restarts the side's path animation from normalised time 0.
            animator.Play("BoulderPathLeft", 0, 0.0f);
        }
        else
        {
            transform.position = rightDropPoint.transform.localPosition;

            animator.Play("BoulderPathRight", 0, 0.0f);
        }

        PlayBoulderRolling.start();
        // Scheduling the next warning and drop here keeps the cycle going.
        SetFallTime();
    }
    private void OnDisable()
    {
        PlayBoulderRolling.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
    }
    private void OnDestroy()
    {
        PlayBoulderRolling.release();
    }
}
