/*
 * Fire that spreads to players and hit effects it touches and kills a burning character after
 * timeToKill. A spreading copy is instantiated as a child of the target and carries the source and
 * claim. In Start it hooks PlayerUpdate into that character's SpecialUpdate, which blocks aiming
 * and changes speed until the hook is removed. Fires with destroySelf stop their particles after
 * timeToKill, then destroy themselves once the particles have lived out.
 */
using UnityEngine;

[System.Serializable]
public class OnBoxLandedEvent : UnityEngine.Events.UnityEvent { }

[System.Serializable]
public class OnBoxRealeasedEvent : UnityEngine.Events.UnityEvent { }

public class Fire : ChronosEffectedBehaviour, IClaimable
{

    public enum FireSource
    {
        PowerUp,
        Stove
    }

    public FireSource fireSource;
    [HideInInspector]
    public BaseCharacterInput charInput;

    private int playerClaimedBy = 0;

    public ParticleSystem particles;

    private float spawnTime;

    public float movementSpeedMultiplier = 1.5f;

    public float timeToKill = 4.0f;

    public bool destroySelf = true;

    void Start()
    {
        if (charInput)
        {
            charInput.SpecialUpdate += PlayerUpdate;
        }

        particles = GetComponent<ParticleSystem>();
        spawnTime = timeline.time;

        if (destroySelf)
        {
            timeline.Plan(timeToKill, StopParticles);
        }
    }

    public void OnTriggerEnter(Collider target)
    {
        if (target.tag == "Player" || target.tag == "Hit Effect")
        {
            // Fire spreads only during its first timeToKill seconds of timeline time. It never
            // spreads to a target that already has a child tagged "Fire".
            if (timeline.time - spawnTime < timeToKill && !IsOnFire(target.transform))
            {
                PlayerInput pi = target.GetComponent<PlayerInput>();

                // A claimed fire touching a PlayerInput hands the burn to SetPlayerOnFire.
                // Unclaimed fires, or targets without PlayerInput, get a child copy instead.
                if (pi == null || playerClaimedBy < 1)
                {
                    CreateFire(target);
                }
                else
                {
                    pi.SetPlayerOnFire(playerClaimedBy);
                    pi.Vibrate(0.5f, 0.1f);
                }
            }
        }
    }

    private void CreateFire(Collider targetObject)
    {
        GameObject go = Instantiate(gameObject, targetObject.bounds.center, transform.rotation, targetObject.transform);
        Fire f = go.GetComponent<Fire>();

        f.fireSource = fireSource;

        // If this fire is burning a character, that character's player number becomes the copy's
        // claim and earns the achievement. Otherwise the copy keeps this fire's claim, if it has
        // one.
        if (charInput != null)
        {
            f.Claim(charInput.deathManager.playerNumber);

            AchievementDataTracker.ActivateAchievement(charInput.deathManager.playerNumber, "There Are Some Who Call Me…Tim");
        }

        else if (playerClaimedBy > 0)
        {
            f.Claim(playerClaimedBy);
        }

        f.charInput = targetObject.GetComponent<BaseCharacterInput>();
        f.SetFire();
    }

    public void SetFire()
    {
        // Planned on the timeline, so the delay follows slowed or paused timeline time.
        timeline.Plan(timeToKill, KillPlayer);
        
        if (particles)
            particles.Play();
    }

    void PlayerUpdate(BaseCharacterInput target)
    {
        target.canAim = false;
        // Speed comes from charInput's base movementSpeed, for example 4 × 1.5 = 6, and is set
        // again on every SpecialUpdate.
        target.movementController.currentSpeed = (charInput.movementController.movementSpeed * movementSpeedMultiplier);
    }

    public void DisableUpdate()
    {
        if (charInput)
        {
            charInput.SpecialUpdate -= PlayerUpdate;
            charInput.canAim = true;
        }
    }

    void OnDisable()
    {
        DisableUpdate();
    }

    void KillPlayer()
    {
        DeathManager dm = null;

        if (charInput)
        {
            DisableUpdate();
            charInput.canAim = true;
            dm = charInput.deathManager;
        }

        // A claimed fire credits the kill to the claimer, and the achievement applies only to
        // stove fires. An unclaimed fire calls Die with no killer.
        if (dm && playerClaimedBy > 0)
        {
            dm.Die(playerClaimedBy);

            if (fireSource == FireSource.Stove)
            {
                AchievementDataTracker.ActivateAchievement(playerClaimedBy, "Roasted Duck");
            }
        }

        else if (dm)
        {
            dm.Die();
        }

        // Detaching means the fire no longer moves with the character.
        transform.parent = null;
    }

    void StopParticles()
    {
        if (particles)
        {
            particles.Stop();

            // Destruction waits one particle start lifetime after stopping, so particles already
            // emitted can finish.
            timeline.Plan(particles.startLifetime, DestroySelf);
        }

        else
        {
            DestroySelf();
        }
    }

    void DestroySelf()
    {
        Destroy(gameObject);
    }

    public void Claim(int playerNumber)
    {
        playerClaimedBy = playerNumber;
    }

    private bool IsOnFire(Transform target)
    {
        if (target.childCount > 0)
        {
            for (int i = 0; i < target.childCount; i++)
            {
                if (target.GetChild(i).tag == "Fire")
                    return true;
            }
        }

        return false;
    }
}
