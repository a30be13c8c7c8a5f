/*
 * Attached to an Animator state, this fires the configured callout through CalloutManager each
 * time that state is exited.
 */
using UnityEngine;
using UnityEngine.Events;

public class CalloutOnAnimatorStateExit : StateMachineBehaviour {

    public CalloutType calloutType;

	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        CalloutManager.ActivateCallout(calloutType);
	}
}
