using UnityEngine;

public class BearDoorController : ChronosEffectedBehaviour
{
    public GameObject leftDoor;
    public GameObject rightDoor;
    /// <summary>
    /// Delay, in timeline time, between the most recent enemy entering and the door closing;
    /// enemies entering at 0 and 0.3 close it at 0.8.
    /// </summary>
    public float timeLeftAloneToClose = 0.5f;

    /// <summary>
    /// Pending close, kept so a later entry can cancel it; it holds only the latest plan.
    /// </summary>
    private Chronos.Occurrence doorCloseOccurance;
    private Animator animator;

    private void Start()
    {
        animator = GetComponent<Animator>();
    }

    private void OnTriggerEnter(Collider bear)
    {
        if (bear.gameObject.layer == LayerMask.NameToLayer("Enemy"))
        {
            animator.Play("OpenBearDoor");

            // Cancelling before planning again means repeated entries push the close back instead
            // of stacking several closes.
            if (doorCloseOccurance != null)
            {
                timeline.TryCancel(doorCloseOccurance);
            }

            doorCloseOccurance = timeline.Plan(timeLeftAloneToClose, CloseDoor);
        }
    }

    private void CloseDoor()
    {
        // Each value this returns, 1 to 3, plays the same closing animation.
        switch (Random.Range(1,4))
        {
            case 1:
                animator.Play("CloseBearDoor");
                break;
            case 2:
                animator.Play("CloseBearDoor");
                break;
            case 3:
                animator.Play("CloseBearDoor");
                break;
            case 4:
                animator.Play("CloseBearDoor");
                break;
            default:
                break;
        }
    }
}
