using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Resets all player payments when a state is entered or exited.
/// </summary>
public class ResetPlayerPayments : StateMachineBehaviour
{
    /// <summary>
    /// Only one callback performs the reset, so a state resets payments once, on entry or on exit,
    /// never both.
    /// </summary>
    public enum OnState { Enter, Exit }
    public OnState onState;

    /// <param name="animator">Animator.</param>
    /// <param name="stateInfo">State info.</param>
    /// <param name="layerIndex">Layer index.</param>
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Runs on every entry, including a self-transition back into the same state.
        if (onState == OnState.Enter)
        {
            ArcadeMachineCommunication.instance.ResetAllPlayerPayments();
        }
    }

    /// <param name="animator">Animator.</param>
    /// <param name="stateInfo">State info.</param>
    /// <param name="layerIndex">Layer index.</param>
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (onState == OnState.Exit)
        {
            ArcadeMachineCommunication.instance.ResetAllPlayerPayments();
        }
    }
}
