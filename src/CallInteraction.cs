using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Chronos;

/// <summary>
/// Handles the Halftime minigame which can be an event or a random event in factory.
/// </summary>
[RequireComponent(typeof(PhotonView))]
public class CallInteraction : ChronosEffectedBehaviour
{
    //Time between waves pre-warning
    public float timeToNext;
    //Variation from the next wave
    public float callTimeVariation;
    //Time to prewarn.
    public float warningTime;

    public string animationName;

    /// <summary>
    /// Delay until the next queue, already cut by warningTime once QueueAnimation sets it.
    /// </summary>
    float thisTimeToNext;
    bool hasBeenCalled;

    private Animator anim;
    /// <summary>
    /// Audio warning onject.
    /// </summary>
    public UnityEvent warning;
    /// <summary>
    /// If there is no PhotonView the scheduling runs locally with no networking.
    /// </summary>
    PhotonView m_PhotonView;

    private void Awake()
    {


        anim = GetComponent<Animator>();

        m_PhotonView = GetComponent<PhotonView>();
        int checker = (int) Time.realtimeSinceStartup;
        // Only the master client, or a local-only object, plans the waves; other clients wait for
        // the RPC.
        if (m_PhotonView == null || PhotonNetwork.isMasterClient)
        {
            Init();
        }

    }
    /// <summary>
    /// Start the call up.
    /// </summary>
    private void Init()
    {
        float diff = Random.Range(-callTimeVariation, callTimeVariation);
        thisTimeToNext = timeToNext + diff;
        // The first warning fires warningTime before the wave, so a wave lands on average at
        // timeToNext.
        timeline.Plan(thisTimeToNext - warningTime, QueueAnimation);
    }


    private void QueueAnimation()
    {
        float diff = Random.Range(-callTimeVariation, callTimeVariation);
        // warningTime is taken off here because CallWarning adds it back before the wave.
        thisTimeToNext = timeToNext + diff - warningTime;
        if (m_PhotonView)
        {
            // Going through the server makes the master client run the RPC like everyone else.
            m_PhotonView.RPC("RPC_QueueAnimation", PhotonTargets.AllViaServer);
        }
        else
        {
            RPC_QueueAnimation();
        }
    }

    /// <summary>
    /// Call the warning.
    /// </summary>
    [PunRPC]
    private void RPC_QueueAnimation()
    {
        CallWarning();
    }

    /// <summary>
    /// Play the animation after warning time and then play again after time to next with variation.
    /// </summary>
    private void CallWave()
    {
        // Every client plays the wave; only the scheduler plans the next queue.
        anim.Play(animationName);
        if (m_PhotonView == null || PhotonNetwork.isMasterClient)
        {
            timeline.Plan(thisTimeToNext, QueueAnimation);
        }
    }

    /// <summary>
    /// Play a sound and after warningtime has elapsed, play the call.
    /// </summary>
    private void CallWarning()
    {
        warning.Invoke();
        // Ping in milliseconds as seconds: 120 ms gives 0.12, which is taken off the warning
        // delay.
        float pingVariability = (PhotonNetwork.GetPing()) * .001f;
        // If ping takes up the whole warning, the wave plays at once.
        if (warningTime - pingVariability <= 0)
        {
            CallWave();
        }
        else
        {
            timeline.Plan(warningTime - pingVariability, CallWave);
        }
    }


}
