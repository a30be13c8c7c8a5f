/*
 * Empties MessageDisplayer's messages whenever the Animator enters the state carrying this
 * behaviour.
 */
using UnityEngine;

public class ClearMessageDisplayer : StateMachineBehaviour {

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        MessageDisplayer.ClearMessages();
    }


}
