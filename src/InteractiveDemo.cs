using UnityEngine;

/// <summary>
/// Interactive parameter state behaviour.
/// This class is attached to the necessary sub-state machine of the interactive music controller.
/// </summary>
public class InteractiveDemo : StateMachineBehaviour
{
	/// <summary>
	/// OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
	/// </summary>
	/// <param name="animator">Animator.</param>
	/// <param name="stateInfo">State info.</param>
	/// <param name="layerIndex">Layer index.</param>
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
        //turn on the continuous playing audio arrows when this state is entered
        foreach(PlayerSlot ps in PlayerManager.instance.PlayerSlots) {
            // Slots without a linked player are skipped. Every linked player has playback forced
            // on as soon as the state begins.
            if(ps.m_ArrowHeadsPlayerLink != null) {
                ps.m_ArrowHeadsPlayerLink.isPlaying = true;
            }
        }
	}

	/// <summary>
	/// OnStateUpdate is called at each Update frame between OnStateEnter and OnStateExit callbacks
	/// </summary>
	/// <param name="animator">Animator.</param>
	/// <param name="stateInfo">State info.</param>
	/// <param name="layerIndex">Layer index.</param>
	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
        //turn on the continuous playing audio arrows during this state 
        foreach(PlayerSlot ps in PlayerManager.instance.PlayerSlots) {
            // The flag is set again every frame, so it stays on for the whole state even if
            // something else switches it off in between.
            if(ps.m_ArrowHeadsPlayerLink != null) {
                ps.m_ArrowHeadsPlayerLink.isPlaying = true;
            }
        }

	}

	/// <summary>
	/// OnStateExit is called when a transition ends and the state machine finishes evaluating this state
	/// </summary>
	/// <param name="animator">Animator.</param>
	/// <param name="stateInfo">State info.</param>
	/// <param name="layerIndex">Layer index.</param>
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
        //turn off the continuous playing audio arrows when this state is exited
        foreach(PlayerSlot ps in PlayerManager.instance.PlayerSlots) {
            // Exit is the only place playback is switched off here. Leaving the state by any
            // transition stops it for every linked player.
            if(ps.m_ArrowHeadsPlayerLink != null) {
                ps.m_ArrowHeadsPlayerLink.isPlaying = false;
            }
        }
	}
}
