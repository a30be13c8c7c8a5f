using UnityEngine;
using UnityEngine.Events;

public class ExitIfSingleArenaPlayer : StateMachineBehaviour {

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        //if there is only 1 player join...play offline in the testing arena
        if (PlayerManager.numberOfPlayersPlaying == 1)
        {
            // With exactly one player, this starts offline play and jumps straight to the testing
            // arena state without waiting for a transition.
            NetworkingConnector.instance.StartCoroutine(NetworkingConnector.instance.PlayOffline());
            animator.Play("Testing Arena Mode");
        }
	}
}
