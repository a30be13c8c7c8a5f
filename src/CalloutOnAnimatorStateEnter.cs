/*
 * Attached to an Animator state, this fires the configured callout through CalloutManager each
 * time that state is entered.
 */
using UnityEngine;
using UnityEngine.Events;

public class CalloutOnAnimatorStateEnter : StateMachineBehaviour {

    public CalloutType calloutType;
    
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        CalloutManager.ActivateCallout(calloutType);
	}
}
