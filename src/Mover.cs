/*
 * Each MoveToTarget call tweens to one of two points fixed at Start, first moveTarget's position
 * and then the start position, and swaps them so calls alternate back and forth.
 */
using UnityEngine;

public class Mover : MonoBehaviour
{
    public Transform moveTarget;
    public float time;
    Vector3 target;
    Vector3 lastTarget;

    void Start()
    {
        target = moveTarget.position;
        lastTarget = transform.position;
    }

    public void MoveToTarget()
    {
        iTween.Stop(gameObject);
        iTween.MoveTo(gameObject, iTween.Hash("position", target, "time", time, "easetype", iTween.EaseType.easeInOutQuad));
        Vector3 previous = lastTarget;
        lastTarget = target;
        target = previous;
    }
}
