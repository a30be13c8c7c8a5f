using UnityEngine;

/// <summary>
/// Sets AM-PlayerInput after 0.3 s of continuous stick input and AM-NoPlayerInput after 6 s without
/// any.
/// </summary>
public class CheckForAMInput : StateMachineBehaviour {
	
	private float inputTimer = 0;
	private float noInputTimer = 0;
	private float inputsMagnitude;

	private readonly float inputTimerLimit = 0.3f;
	private readonly float noInputTimerLimit = 6;


	// OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		// Cleared on entry so timers and flags from an earlier visit to this state do not carry
		// over.
		inputTimer = 0;
		noInputTimer = 0;
		animator.SetBool("AM-NoPlayerInput", false);
		animator.SetBool("AM-PlayerInput", false);

	}

	// OnStateUpdate is called on each Update frame between OnStateEnter and OnStateExit callbacks
	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		// Sums move and aim magnitudes for player slots 0 to 3, so playerInput needs at least four
		// entries.
		inputsMagnitude = ArcadeMachineCommunication.instance.playerInput[0].RawMoveInput.magnitude + ArcadeMachineCommunication.instance.playerInput[0].RawAimInput.magnitude +
						  ArcadeMachineCommunication.instance.playerInput[1].RawMoveInput.magnitude + ArcadeMachineCommunication.instance.playerInput[1].RawAimInput.magnitude +
						  ArcadeMachineCommunication.instance.playerInput[2].RawMoveInput.magnitude + ArcadeMachineCommunication.instance.playerInput[2].RawAimInput.magnitude +
						  ArcadeMachineCommunication.instance.playerInput[3].RawMoveInput.magnitude + ArcadeMachineCommunication.instance.playerInput[3].RawAimInput.magnitude;
		// Input only counts when the sum exceeds 0.1. For example, two sticks at 0.05 each total
		// exactly 0.1 and still count as idle.
		if (inputsMagnitude > 0.1f) {
			// Input resets the idle timer and idle resets the input timer, so each flag needs an
			// unbroken stretch.
			noInputTimer = 0;
			animator.SetBool("AM-NoPlayerInput", false);
			inputTimer += Time.deltaTime;
			animator.SetBool("AM-PlayerInput", (inputTimer >= inputTimerLimit));
		} else {
			inputTimer = 0;
			animator.SetBool("AM-PlayerInput", false);
			noInputTimer += Time.deltaTime;
			animator.SetBool("AM-NoPlayerInput", (noInputTimer >= noInputTimerLimit));
		}
	}

	// OnStateExit is called when a transition ends and the state machine finishes evaluating this state
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		// Cleared on exit so the next state never sees a stale true flag.
		inputTimer = 0;
		noInputTimer = 0;
		animator.SetBool("AM-NoPlayerInput", false);
		animator.SetBool("AM-PlayerInput", false);
	}

}
