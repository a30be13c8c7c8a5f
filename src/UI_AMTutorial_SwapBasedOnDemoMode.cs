/*
 * At start, treats the scene as demo mode when the animator reports a player lobby that is neither
 * arena nor arcade mode. It then enables the demo-only group and disables the lobby-only group, or
 * the reverse.
 */
using UnityEngine;

public class UI_AMTutorial_SwapBasedOnDemoMode : MonoBehaviour {
	public GameObject[] ObjectsActiveOnlyInDemoMode;
	public GameObject[] ObjectsActiveOnlyInLobbyMode;
	bool isDemoMode = false;
	// Use this for initialization
	void Start () {
		if (GameFlow.animator.GetBool ("isPlayerLobby") && !GameFlow.animator.GetBool ("isArenaMode") && !GameFlow.animator.GetBool ("isArcadeMode")) {
			isDemoMode = true;
		}
		if (isDemoMode) {
			ChangeStateOfObjects (ObjectsActiveOnlyInDemoMode, true);
			ChangeStateOfObjects (ObjectsActiveOnlyInLobbyMode, false);
		} else {
			ChangeStateOfObjects (ObjectsActiveOnlyInDemoMode, false);
			ChangeStateOfObjects (ObjectsActiveOnlyInLobbyMode, true);
		}
	}

	void ChangeStateOfObjects (GameObject[] targets, bool state) {
		// A null or empty array is skipped, so either group may be left unassigned.
		if (targets != null && targets.Length > 0) {
			for (int i = 0; i < targets.Length; i++) {
				targets [i].SetActive (state);
			}
		}
	}
}
