/*
 * On entering the state, this deducts valueToSubtract (default 1) through
 * ArcadeMachineCommunication's SubtractFromAllPlayerPayements.
 */
using UnityEngine;

public class SubtractFromCreditsOnStateEnter : StateMachineBehaviour {

    public int valueToSubtract = 1;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        ArcadeMachineCommunication.instance.SubtractFromAllPlayerPayements(valueToSubtract);
    }
}
