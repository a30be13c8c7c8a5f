/*
 * Entering either elevator trigger object invokes elevatorStopped, and leaving either one invokes
 * elevatorMoving; objects with any other name are ignored.
 */
using UnityEngine;

public class AudioElevatorTriggers : MonoBehaviour
{
    public AnimationEvent elevatorMoving;
    public AnimationEvent elevatorStopped;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name == "TopElevatorTrigger" || other.gameObject.name == "BottomElevatorTrigger")
        {
            elevatorStopped.Invoke();
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.name == "TopElevatorTrigger" || other.gameObject.name == "BottomElevatorTrigger")
        {
            elevatorMoving.Invoke();
        }
    }


}
