/*
 * Deactivates the pause menu canvas's GameObject whenever the Animator enters this behaviour's
 * state.
 */
using UnityEngine;

public class DisablePauseOnStateEnter : StateMachineBehaviour {

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        CanvasPauseMenu.instance.gameObject.SetActive(false);
    }
}
