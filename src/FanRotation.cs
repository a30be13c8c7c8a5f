/*
 * Spins the object about local z at speed degrees per second, on the Chronos timeline's delta when
 * present, else Unity's.
 */
using UnityEngine;

/// <summary>
/// Time Scaled fan
/// </summary>
public class FanRotation : ChronosEffectedBehaviour {

    public float speed;

    private void Update()
    {
        if (timeline)
        {
            gameObject.transform.Rotate(0.0f, 0.0f, speed * timeline.deltaTime);
        }
        else
        {
            gameObject.transform.Rotate(0.0f, 0.0f, speed * Time.deltaTime);
        }

    }
}
