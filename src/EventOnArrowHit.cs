using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Serializable so the event shows up in the Inspector.
/// </summary>
[System.Serializable]
public class ArrowHit : UnityEvent
{
}

/// <summary>
/// This is a sample script provided to do trigger events based on arrow hits.
/// </summary>
public class EventOnArrowHit : MonoBehaviour, IArrowHitable {

    /// <summary>
    /// Trigger when arrow hits object.
    /// </summary>
    public ArrowHit onArrowHit;
    /// <summary>
    /// Bool to determine if arrow hits this object should continue arrow after the action?
    /// </summary>
    public bool stopArrowAfterHit = false;
        
    /// <summary>
    /// The playerHitBy and hitDirection values are not used.
    /// </summary>
    public void ArrowHit(ArrowMovement arrow, Vector3 hitDirection, int playerHitBy)
    {
        // Movement is stopped before the event so listeners see a stopped arrow.
        if (stopArrowAfterHit)
        {
            arrow.DisableMovement();
        }
        onArrowHit.Invoke();
    }
}
