/*
 * Sets AM-TicketsPaidOut true when nothing remains to pay out, ticket output is disabled, or the
 * machine lets players continue after a ticket error.
 */
using UnityEngine;

public class CheckForTicketsPaidOut : StateMachineBehaviour {
	
	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		bool ticketsPaid = false;

		if (!ArcadeMachineCommunication.instance.AreThereTicketsToBePaidOutByTheMachine() || !ArcadeBackendSettings.machineSettings.ticketsOut || ArcadeBackendSettings.machineSettings.allowPlayersToContinueAfterTicketError) {
			ticketsPaid = true;
		}

		animator.SetBool("AM-TicketsPaidOut", ticketsPaid);
	}
}
