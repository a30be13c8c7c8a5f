/*
 * Drives one shared vehicle object across shuffled lanes on a repeating timer, with only the
 * Photon master client choosing lanes and timing. The master sends an RPC to all clients. Each
 * client places the vehicle at the lane's spawn point, tweens it toward the destination for
 * timeToCarStop seconds, then hides it, and the master then plans the next car. The spawn interval
 * is randomized once in Init and reused for every later car.
 */
using UnityEngine;
using System.Collections.Generic;

public class StreetCarController : ChronosEffectedBehaviour {

	public Transform[] spawns;
	public Transform[] destinations;

    public GameObject vehicle;

    public float timeToNext = 10f;
	public List<int> laneCycleOrder;
	int nextLane;
	float thisTimeToNext;
	public float carSpawnVariation = 4f;

	public float timeToCarStop = 1f;

	PhotonView m_PhotonView;

	void Awake () {
		m_PhotonView = GetComponent<PhotonView>();
		vehicle.SetActive(false);
		if(PhotonNetwork.isMasterClient) {
			Init ();
		}
	}

	void Init() {
		for(int i = 0; i < spawns.Length; i++) {
			laneCycleOrder.Add (i);
		}
		Shuffle (laneCycleOrder);

		nextLane = laneCycleOrder[0];

		// For example, timeToNext 10 and carSpawnVariation 4 give an interval between 6 and 14,
		// which stays fixed for the session.
		thisTimeToNext = timeToNext + Random.Range(-carSpawnVariation, carSpawnVariation);


		timeline.Plan(thisTimeToNext, delegate {
			QueueCar(laneCycleOrder[nextLane]);
        });
	}


	void QueueCar(int lane) {
		m_PhotonView.RPC("RPC_SendCar", PhotonTargets.AllViaServer, lane);
	}
    
    [PunRPC]
    void RPC_SendCar(int lane) {
		FMODUnity.RuntimeManager.PlayOneShot("event:/Environment/Big Pollo/Car Driving Past");
		Transform spawnT = spawns[lane];
		vehicle.SetActive(true);
		vehicle.transform.position = spawnT.position;
		vehicle.transform.rotation = spawnT.rotation;
		iTween.MoveTo(vehicle, iTween.Hash("position", destinations[lane], "time", timeToCarStop, "easetype", iTween.EaseType.linear));
		timeline.Plan(timeToCarStop, StopCar);

		if(PhotonNetwork.isMasterClient) {
			QueueNext ();
		}

    }

	void QueueNext() {
		
		// Wraps back to 0 after the last entry, so the shuffled order repeats.
		nextLane++;
		if(nextLane >= laneCycleOrder.Count) {
			nextLane = 0;
		}
		
		timeline.Plan(thisTimeToNext, delegate {
			QueueCar(laneCycleOrder[nextLane]);
		});
	}

	void StopCar() {
		iTween.Stop (vehicle);
		vehicle.SetActive(false);

	}

	/// <summary>
	/// Swaps each position with a random one at or after it, so every ordering of the lanes is
	/// possible.
	/// </summary>
	void Shuffle<T>(List<T> shuffleList) {
		int n = shuffleList.Count;  
		for (int i = 0; i < (n - 1); i++) {
			// Use Range rather than next, otherwise the last value will no 
			// longer be an option and will never be chosen
			int r =  Random.Range(i,n);  
			T tmp = shuffleList[i];
			shuffleList[i] = shuffleList[r];
			shuffleList[r] = tmp;
		}
	}

	
}
