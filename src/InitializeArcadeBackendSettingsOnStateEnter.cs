/*
 * On entering the state, resets backend settings to defaults, loads saved settings, then restores
 * saved credits.
 */
using UnityEngine;

public class InitializeArcadeBackendSettingsOnStateEnter : StateMachineBehaviour {

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		ArcadeBackendSettings.AssignDefaults();
		ArcadeBackendSettings.LoadSettings();
		ArcadeMachineCommunication.instance.LoadSavedCradits();
    }
}
