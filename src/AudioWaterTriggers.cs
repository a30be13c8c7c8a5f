/*
 * Entering an object named WaveIncomingTrigger invokes waveIncoming; leaving one named
 * WaveOutgoingTrigger invokes waveOutgoing.
 */
using UnityEngine;

public class AudioWaterTriggers : MonoBehaviour
{
    public AnimationEvent waveIncoming;
    public AnimationEvent waveOutgoing;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name == "WaveIncomingTrigger")
        {
            waveIncoming.Invoke();
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.name == "WaveOutgoingTrigger")
        {
            waveOutgoing.Invoke();
        }
    }
}
