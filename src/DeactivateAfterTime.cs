/*
 * Deactivates its GameObject waitTime after Activate is called, and Start calls Activate
 * automatically when onStart is set.
 */
using UnityEngine;

public class DeactivateAfterTime : ChronosEffectedBehaviour
{
    public float waitTime = 1f;
    public bool onStart = true;

    void Start()
    {
        if (onStart)
        {
            Activate();
        }
    }

    public void Activate()
    {
        if (timeline != null)
        {
            timeline.Plan(waitTime, DeActivate);
        }
        else
        {
            // Without a timeline, Unity's Invoke finds DeActivate by its name, so renaming that
            // method breaks this path.
            Invoke("DeActivate", waitTime);
        }
    }

    void DeActivate()
    {
        gameObject.SetActive(false);
    }

}
