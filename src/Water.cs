/*
 * Handles players entering and leaving a water trigger. It flags their animation and audio as in
 * water, attaches a pooled splash effect held at the surface height, and subscribes to the
 * player's special-death event to count water kills. The surface height comes from a downward
 * raycast against this collider at Start. Each entering player gets an entry in playersAffected,
 * and leaving removes it, stops its particles and unsubscribes. Objects tagged Fire are destroyed
 * on entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class Water : MonoBehaviour {

	struct PlayerParticles {
		public Transform target;
		public GameObject particles;
		public PlayerInput playerInput;
		public PlayerParticles(Transform _target, GameObject _particles, PlayerInput _playerInput) {
			target = _target;
			particles = _particles;
			playerInput = _playerInput;
		}
	}
	List<PlayerParticles> playersAffected;

	public GameObject playerParticles;
	ObjectPool particlePool;

    public float waterSurfaceY;

	/// <summary>
	/// Indexed by the killer's player number minus 1, for four players.
	/// </summary>
	int [] waterKills;
	
	void Start () {
		waterKills = new int[4];
		if(playerParticles) {
			// A pool of 4 effect objects, created only when a prefab is set. Player handling on
			// enter and exit runs only in that case.
			particlePool = ObjectPool.GetObjectPool(playerParticles, 4);
		}

        

		playersAffected = new List<PlayerParticles>();


        // Casts from 100 units above down over 1000 units. The 0.1 offset puts the particles just
        // above the hit point. If the ray misses, the inspector value stays.
        Ray ray = new Ray(transform.position + Vector3.up * 100, Vector3.up * -1);
        RaycastHit hit;
        if(this.GetComponent<Collider>().Raycast(ray, out hit, 1000)){
            waterSurfaceY = hit.point.y + 0.1f;
        }





	}
	
	void OnTriggerEnter (Collider target) {

        if (target.tag == "Fire"){
            Destroy(target.gameObject);
        }
        
		if(target.tag == "Player" && playerParticles) {
			PlayerInput playerInput = target.GetComponent<PlayerInput>();
			playersAffected.Add (new PlayerParticles(target.transform, particlePool.ReturnObject(), playerInput));

			PlayerParticles p = playersAffected[playersAffected.Count-1];

			AnimationManager playerAnimationManager = p.target.gameObject.GetComponent<AnimationManager>();
			if(playerAnimationManager) {
				playerAnimationManager.m_Animator.SetBool("InWater", true);
			}

			CharacterAudioManager playerAudioManager = target.GetComponent<CharacterAudioManager>();
			if (playerAudioManager)
			{
				playerAudioManager.inWater = true;
			}


			ParticleSystem pSys = p.particles.GetComponent<ParticleSystem>();
			p.particles.SetActive(true);
			if(pSys) {
				pSys.Play ();
			} else {
				p.particles.SetActive(false);
			}

			// The particles are parented to the player, and Update re-pins their Y to the surface
			// every frame while the player moves.
			p.particles.transform.position = new Vector3(p.target.position.x, waterSurfaceY, p.target.position.z);
			p.particles.transform.SetParent(p.target);
			playerInput.deathManager.OnSpecialTrackingDeath += WaterKillTrack;
		}
	
	}

	/// <summary>
	/// For example, a player's second kill counted here unlocks the achievement, and later kills
	/// only raise the count. Non-positive player numbers on either side are ignored.
	/// </summary>
	void WaterKillTrack(int playerKilled, int playerkilledby) {
		if(playerKilled > 0 && playerkilledby > 0) {
			waterKills[playerkilledby-1]++;
			if(waterKills[playerkilledby-1] == 2) {
				AchievementDataTracker.ActivateAchievement(playerkilledby, "Like Fish in a Barrel");
			}
		}
	}

	void OnTriggerExit (Collider target) {
		if(target.tag == "Player" && playerParticles) {
			target.gameObject.GetComponent<AnimationManager>().m_Animator.SetBool("InWater", false);
			RemoveIfAffected(target.gameObject);
   		}
	}

	void Update() {
		if(playersAffected.Count > 0) {
			for(int i = 0; i < playersAffected.Count; i++) {
				playersAffected[i].particles.transform.position = new Vector3(playersAffected[i].particles.transform.position.x, waterSurfaceY, playersAffected[i].particles.transform.position.z);
			}
		}
	}


	void RemoveIfAffected(GameObject target) {
		if(playersAffected.Count > 0) {
			for(int i = 0; i < playersAffected.Count; i++) {
				if(target == playersAffected[i].target.gameObject) {

					CharacterAudioManager playerAudioManager = target.GetComponent<CharacterAudioManager>();
					if (playerAudioManager)
					{
						playerAudioManager.inWater = false;
					}


					ParticleSystem pSys = playersAffected[i].particles.GetComponent<ParticleSystem>();
					if(pSys) {
						pSys.Stop();
					} else {
						playersAffected[i].particles.SetActive(false);
					}

					AnimationManager playerAnimationManager = target.gameObject.GetComponent<AnimationManager>();
					if(playerAnimationManager) {
						playerAnimationManager.m_Animator.speed = 1f;
					}

					// Unsubscribing here means kills after leaving the water are no longer
					// counted.
					playersAffected[i].playerInput.deathManager.OnSpecialTrackingDeath -= WaterKillTrack;
					playersAffected[i].particles.transform.SetParent(null);

					playersAffected.RemoveAt(i);
				}
			}
		}
	}

}
