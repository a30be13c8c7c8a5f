/*
 * Lifts players and rigged bodies inside its trigger. While a player is inside, a per-player
 * update sets their Y velocity toward a height above this object, with Perlin-noise wobble. It
 * also compares their score with the score on entry to detect kills made while airborne. Exiting
 * removes the handlers and restores the velocity override. Any special-tracking death while inside
 * requests an achievement for the killer.
 */
using UnityEngine;
using System.Collections.Generic;

public class WindBlower : ChronosEffectedBehaviour {
	
	[HideInInspector]
	public List<PlayerInput> playersAffected;

	//Custom later if needed
	public float height = 5f;

	int[] startScore;

	void Start() {
		playersAffected = new List<PlayerInput>();
		startScore = new int[4];
	}
	
	void OnTriggerEnter(Collider target) {
		if(target.tag == "Player") {
			PlayerInput playerInput = target.GetComponent<PlayerInput>();
			if(playerInput) {
				playersAffected.Add (playerInput);

				playerInput.SpecialUpdate += ForceUpdate;
				playerInput.deathManager.OnSpecialTrackingDeath += KilledCheck;
				playerInput.movementController.DisableYVelocityOverride();

				startScore[playerInput.playerNumber-1] = StatsManager.GetPlayerScore(playerInput.playerNumber);
			}
		} else if(target.tag == "Rig") {
			Rigidbody rigidBody = target.GetComponent<Rigidbody>();
			if(rigidBody) {
				// Bodies tagged Rig get one upward impulse of height*10 and have gravity turned
				// off.
				rigidBody.AddForce(Vector3.up * height * 10, ForceMode.Impulse);
				rigidBody.useGravity = false;
			}
		}
	}

	void OnTriggerExit(Collider target) {
		if(target.tag == "Player") {
			PlayerInput playerInput = target.GetComponent<PlayerInput>();
			if(playerInput && playersAffected.Count > 0) {
				for(int i = playersAffected.Count-1; i >= 0; i--) {
					if(playersAffected[i] == playerInput) {
						playerInput.SpecialUpdate -= ForceUpdate;
						playerInput.deathManager.OnSpecialTrackingDeath -= KilledCheck;
						playerInput.movementController.EnableYVelocityOverride();

						playersAffected.RemoveAt(i);
					}
				}
			}
		}
	}

	

	void KilledCheck(int playerNumber, int killedBy) {
		AchievementDataTracker.ActivateAchievement(killedBy, "Doom from Below");
	}

	void ForceUpdate (BaseCharacterInput target) {	
		float t = height * Mathf.PerlinNoise(0f, timeline.time);
		// The velocity is the gap to the target height. For example, with the blower at y 0,
		// height 5 and noise 0.5, the target is 7.5, so a player at 6 gets 1.5.
		target.movementController.SetOverrideYVelocity(transform.position.y + height + t - target.transform.position.y);

		int newScore = StatsManager.GetPlayerScore(target.deathManager.playerNumber);
		// startScore is raised to the new score, so each further point triggers the check again.
		if(newScore > startScore[target.deathManager.playerNumber-1]) {
			AchievementDataTracker.ActivateAchievement(target.deathManager.playerNumber, "Death from Above");
			startScore[target.deathManager.playerNumber-1] = newScore;
		}
	}
}
