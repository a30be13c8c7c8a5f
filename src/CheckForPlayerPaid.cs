/*
 * While the state runs, grants free-play credits on free-play machines each update, then fires the
 * AM-PlayerPaid trigger if any of players 1 to 4 has credit, and otherwise clears it.
 */
using UnityEngine;

public class CheckForPlayerPaid : StateMachineBehaviour {

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

        if (ArcadeBackendSettings.machineSettings.freePlay) {
            FreePlayCreditUpdate();
        }

        if (ArcadeMachineCommunication.instance.PlayerHasCredit(1) ||
            ArcadeMachineCommunication.instance.PlayerHasCredit(2) ||
            ArcadeMachineCommunication.instance.PlayerHasCredit(3) ||
            ArcadeMachineCommunication.instance.PlayerHasCredit(4)) {

            animator.SetTrigger("AM-PlayerPaid");
        } else {
            animator.ResetTrigger("AM-PlayerPaid");
        }

    }

	private void FreePlayCreditUpdate() {

		// Player numbers start at one, so input slot i belongs to player i + 1.
		for (int i = 0; i < ArcadeMachineCommunication.instance.playerInput.Length; i++) {
			if (!ArcadeMachineCommunication.instance.PlayerHasCredit(i + 1)) {
				// A player without credit gets free credits by pressing dash, jump or shoot.
				if (ArcadeMachineCommunication.instance.playerInput[i].DashDown || 
					ArcadeMachineCommunication.instance.playerInput[i].JumpDown || 
					ArcadeMachineCommunication.instance.playerInput[i].ShootDown) {

					ArcadeMachineCommunication.instance.GiveFreePlayCredits(i + 1);
				}
			}
		}
	}
}
