/*
 * Only the master client runs the timed loop that chooses each lava move and sends it by RPC.
 * Every client, the master included, then applies the move on its own after a short delay. Start
 * begins the bubbling sound and, on the master only, calls Init. Init plans the first LavaStep,
 * and each LavaStep sends RPC_Step and plans the next one. RPC_Step plans StepUp or StepDown,
 * which change currentPos and tween lavaObject to that target.
 */
using UnityEngine;

//Raises and lowers the lava between target positions, synced over the network
public class LavaControl : ChronosEffectedBehaviour
{
    public Transform[] targetPosition;
    public GameObject lavaObject;

    public float timeToNext = 10;
    public float stepDuration = 2;
    public float timeAtHighest = 6;
    public float warningTime = 2;
    public Vector2 movesBetweenHighest = new Vector2(3, 5);

    /// <summary>
    /// Number of ordinary moves between trips to the top. It is rolled once in Init, e.g. a roll of
    /// 3.6 from (3, 5) rounds to 4.
    /// </summary>
    int heightCycle;
    int moves;
    /// <summary>
    /// Index into targetPosition. StepUp with goToMax writes 2 here, so the array needs at least
    /// three entries.
    /// </summary>
    int currentPos;
    bool stepped;

    float soundMovingOffset = 0.5f;

    FMOD.Studio.PLAYBACK_STATE state;
    FMOD.Studio.EventInstance lavaBubble;
    FMOD.Studio.EventInstance lavaRising;
    string lavaBubbleSound = "event:/Ambience/Lava Bubbling";
    string lavaRisingSound = "event:/Environment/Lava Rising";

    PhotonView m_PhotonView;

    void Start()
    {
        lavaBubble = FMODUnity.RuntimeManager.CreateInstance(lavaBubbleSound);
        lavaRising = FMODUnity.RuntimeManager.CreateInstance(lavaRisingSound);
        lavaBubble.start();

        m_PhotonView = GetComponent<PhotonView>();

        if (PhotonNetwork.isMasterClient)
        {
            Init();
        }
    }

    void Init()
    {
        heightCycle = Mathf.RoundToInt(Random.Range(movesBetweenHighest.x, movesBetweenHighest.y));
        moves = 0;
        lavaObject.transform.position = targetPosition[currentPos].position;
        timeline.Plan(timeToNext, LavaStep);
    }

    void LavaStep()
    {
        // With heightCycle 4, calls one to four send ordinary steps and raise moves to 4. The
        // fifth call sends the jump to the top and resets moves to 0.
        if (moves == heightCycle)
        {
            moves = 0;
            m_PhotonView.RPC("RPC_Step", PhotonTargets.AllViaServer, true, true);
        }
        else
        {
            moves++;
            // Ordinary moves alternate: from index 0 the lava goes up, and from any other index,
            // the top included, it goes down one. After the top it walks 2, 1, 0, 1, 0.
            if (currentPos == 0)
            {
                m_PhotonView.RPC("RPC_Step", PhotonTargets.AllViaServer, true, false);
            }
            else
            {
                m_PhotonView.RPC("RPC_Step", PhotonTargets.AllViaServer, false, false);
            }
        }

        // currentPos is still the old value here, because RPC_Step applies the move later on a
        // timer, so moves tells whether the jump to the top was just sent.
        if (moves == 0)
        {
            timeline.Plan(timeAtHighest, LavaStep);
        }
        else
        {
            timeline.Plan(timeToNext, LavaStep);
            timeline.Plan(timeToNext - soundMovingOffset, PlayLavaMovingSound);
        }
    }

    void PlayLavaMovingSound()
    {
        FMODUnity.RuntimeManager.PlayOneShot(lavaRisingSound);
    }

    [PunRPC]
    void RPC_Step(bool up, bool max)
    {
        PlayLavaMovingSound();

        // GetPing is in milliseconds, so 80 ms becomes 0.08 s, and the move starts 0.5 + 0.08 =
        // 0.58 s after the sound plays.
        float pingDelay = PhotonNetwork.GetPing() * 0.001f;

        if (up)
        {
            timeline.Plan(soundMovingOffset + pingDelay, () => StepUp(max));
        }
        else
        {
            timeline.Plan(soundMovingOffset + pingDelay, StepDown);
        }
    }

    void StepUp(bool goToMax)
    {
        float shakeAmount;
        if (goToMax)
        {
            currentPos = 2;
            shakeAmount = 0.2f;
        }
        else
        {
            currentPos++;
            shakeAmount = 0.05f;
        }

        if (JuiceEffects.instance != null)
        {
            JuiceEffects.instance.CameraShake(shakeAmount, stepDuration);
        }

        iTween.MoveTo(lavaObject, iTween.Hash("position", targetPosition[currentPos].position, "time", stepDuration, "easetype", iTween.EaseType.easeInOutCubic));
    }

    void StepDown()
    {
        currentPos--;

        if (JuiceEffects.instance != null)
        {
            JuiceEffects.instance.CameraShake(0.05f, stepDuration);
        }

        iTween.MoveTo(lavaObject, iTween.Hash("position", targetPosition[currentPos].position, "time", stepDuration, "easetype", iTween.EaseType.easeInOutCubic));
    }

    void OnDisable()
    {
        lavaRising.getPlaybackState(out state);
        if (state == FMOD.Studio.PLAYBACK_STATE.PLAYING)
        {
            // Only instances that are still playing are stopped, with a fade-out; OnDestroy then
            // releases both.
            lavaRising.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        }

        lavaBubble.getPlaybackState(out state);
        if (state == FMOD.Studio.PLAYBACK_STATE.PLAYING)
        {
            lavaBubble.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        }
    }

    void OnDestroy()
    {
        lavaBubble.release();
        lavaRising.release();
    }
}
