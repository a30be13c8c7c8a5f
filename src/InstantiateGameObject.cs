/*
 * Clones the assigned object once, either when the Animator enters this state or when it exits it,
 * as onState selects.
 */
using UnityEngine;

public class InstantiateGameObject : StateMachineBehaviour {

    public enum OnState { Enter, Exit }
    public OnState onState;

    public GameObject gameObject;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (onState == OnState.Enter)
        {
            Instantiate(gameObject);
        }
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (onState == OnState.Exit)
        {
            Instantiate(gameObject);
        }
    }
}
