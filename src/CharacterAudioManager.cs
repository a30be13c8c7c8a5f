/*
 * Plays the player character's sounds as FMOD one-shot events and runs a taunt cooldown; each
 * accepted taunt also raises OnTaunt and reports its index to a PlayerNetworkSync on the same
 * object when one exists. The bow-tension sound is kept as one long-lived event instance instead:
 * Start creates it, PlayBowPullback starts it, PlayArrowRealease fades it out before the whoosh,
 * and OnDestroy releases it. The first manager to wake is stored in the static instance field.
 */
using UnityEngine;

[System.Serializable]
public class OnTauntEvent : UnityEngine.Events.UnityEvent
{
}

public class CharacterAudioManager : MonoBehaviour {

    [FMODUnity.EventRef]
    public static CharacterAudioManager instance;

    // So you know what kind of effects u need
    private CharacterType characterType;

    /// <summary>
    /// Minimum gap in seconds between accepted taunts; because timeAtLastTaunt starts at zero, the
    /// first taunt is accepted only once Time.time passes this value.
    /// </summary>
    private float minWaitForTaunt = 0.8f;
    private float timeAtLastTaunt;

    public OnTauntEvent OnTaunt;

    public bool inWater;

    private FMOD.Studio.EventInstance arrowFiredEvent;

    private PlayerNetworkSync networkSync;

    private string bowPullSound = "event:/Bow and Arrow/Bow Tension";

    private void Awake()
    {
        networkSync = GetComponent<PlayerNetworkSync>();

        // Only the first manager to wake claims the shared instance; later ones leave it pointing
        // at the first.
        if (instance == null)
        {
            instance = this;
        }
    }

    private void Start()
    {
        // Created once here and reused for every pull, so PlayBowPullback relies on Start having
        // run.
        arrowFiredEvent = FMODUnity.RuntimeManager.CreateInstance(bowPullSound);
    }

    /// <summary>
    /// The cooldown check is strict and uses the game clock: after a taunt at 5.0 s, the next is
    /// accepted only when Time.time is above 5.8 s, and rejected calls change nothing.
    /// </summary>
    public void PlayTaunt(int index)
    {
        // Will only run if you have waited before last taunt
        if ((Time.time - timeAtLastTaunt) > minWaitForTaunt)
        {
            // Invoke the event then if there are any events
            if (OnTaunt != null)
            {
                OnTaunt.Invoke();
            }

            if (networkSync)
            {
                // Without a PlayerNetworkSync the taunt stays local.
                networkSync.Taunted(index);
            }

            // Update the last taunt time
            timeAtLastTaunt = Time.time;

			// Taunting sounds like a BIRD
			switch (characterType)
            {
                // Every listed character type plays the same Bird taunt event with the index
                // appended to the path; a type not listed plays no sound, though the event and
                // timestamp above are still updated.
                case CharacterType.Bird:
                    FMODUnity.RuntimeManager.PlayOneShot(
                    "event:/Player/Taunts/Bird/" + index,
                    default(Vector3));
                    break;
                case CharacterType.Hawk:
                    FMODUnity.RuntimeManager.PlayOneShot(
                    "event:/Player/Taunts/Bird/" + index,
                    default(Vector3));
                    break;
                case CharacterType.Crow:
                    FMODUnity.RuntimeManager.PlayOneShot(
                    "event:/Player/Taunts/Bird/" + index,
                    default(Vector3));
                    break;
                case CharacterType.Penguin:
                    FMODUnity.RuntimeManager.PlayOneShot(
                    "event:/Player/Taunts/Bird/" + index,
                    default(Vector3));
                    break;
                case CharacterType.Cardinal:
                    FMODUnity.RuntimeManager.PlayOneShot(
                    "event:/Player/Taunts/Bird/" + index,
                    default(Vector3));
                    break;
                case CharacterType.Owl:
                    FMODUnity.RuntimeManager.PlayOneShot(
                    "event:/Player/Taunts/Bird/" + index,
                    default(Vector3));
                    break;
            }
        }
    }

    public void PlayBowPullback()
    {
        arrowFiredEvent.start();
    }

    public void Dash()
    {
        FMODUnity.RuntimeManager.PlayOneShot(
        "event:/Player/Dash",
        default(Vector3));
    }

    public void Jump()
    {
        FMODUnity.RuntimeManager.PlayOneShot(
        "event:/Player/Jump",
        default(Vector3));
    }

    public void Land()
    {
        FMODUnity.RuntimeManager.PlayOneShot(
        "event:/Player/Land",
        default(Vector3));
    }

    public void GotPowerUp()
    {
        FMODUnity.RuntimeManager.PlayOneShot(
        "event:/Power Ups/PU_Pickup",
        default(Vector3));
    }

    // Plays footstep
    public void FootStep()
    {
        if (inWater)
        {
            FMODUnity.RuntimeManager.PlayOneShot(
            "event:/Player/Footsteps - Water",
            default(Vector3));
        }
        else
        {
            FMODUnity.RuntimeManager.PlayOneShot(
            "event:/Player/Footsteps",
            default(Vector3));
        }

    }

    public void Stunned()
    {
        FMODUnity.RuntimeManager.PlayOneShot(
        "event:/Player/Stunned",
        default(Vector3));
    }

    public void ArmourBreak()
    {
        FMODUnity.RuntimeManager.PlayOneShot(
        "event:/Power Ups/Armour_Break",
        default(Vector3));
    }

    public void ArmourGiven()
    {
        FMODUnity.RuntimeManager.PlayOneShot(
        "event:/Power Ups/Armour_Equipped",
        default(Vector3));
    }

    public void PlayDeath()
    {
        FMODUnity.RuntimeManager.PlayOneShot(
        "event:/Bow and Arrow/Bird Arrow Impact",
        default(Vector3));
    }

    public void PlayArrowRealease()
    {
            // Fading out ends the tension sound started by PlayBowPullback before the release
            // whoosh plays.
            arrowFiredEvent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            FMODUnity.RuntimeManager.PlayOneShot(
            "event:/Bow and Arrow/Arrow Whoosh",
            default(Vector3));

    }

    private void OnDestroy()
    {
        if (arrowFiredEvent != null)
        {
            // Frees the bow-tension instance created in Start.
            arrowFiredEvent.release();
        }
    }
}
