/*
 * A lobby dummy that counts arrow hits as a per-player stat and plays a stun spin when a dashing
 * player enters its trigger.
 */
using UnityEngine;

public class PlayerLobbyDummy : MonoBehaviour, IArrowHitable {

	private Animator anim;

	void Awake() {
		anim = GetComponent<Animator>();
	}

    public void ArrowHit(ArrowMovement arrow, Vector3 hitDir, int playerShotBy) {

		AchievementDataTracker.AddToStat(playerShotBy, "Arrows Shot at Dummy", 1);

	}

	void OnTriggerEnter(Collider other) {
		
		if (other.tag == "Player") {
			
			DashManager dm1 = other.gameObject.GetComponent<DashManager>();
			
			// A player who walks in without dashing plays no animation.
			if (dm1.dashing) {
				anim.Play("StunSpin");
			}
				
		}
		
	}
	
	void OnTriggerExit(Collider other) {
		
		if (other.tag == "Player") {

			// Any player leaving clears Stunned, even if no spin was played.
			anim.SetBool("Stunned", false);
			
		}
		
	}
	
}
