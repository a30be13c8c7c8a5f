using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds one set of arrow pools per team colour, keyed 1 to 4 in allArrowPools (red, green, yellow,
/// blue). Each set has one pool per prefab slot.
/// </summary>
public class MasterObjectPool : Photon.PunBehaviour
{
	/// <summary>
	/// Set in Awake with no duplicate check, so the last MasterObjectPool to wake wins.
	/// </summary>
	public static MasterObjectPool instance;
	private ObjectPool[] myObjectPools;

	public GameObject[] redArrowTypePrefabs = new GameObject[6];
	public GameObject[] greenArrowTypePrefabs = new GameObject[6];
	public GameObject[] yellowArrowTypePrefabs = new GameObject[6];
	public GameObject[] blueArrowTypePrefabs = new GameObject[6];

	[HideInInspector]
	public int maximumAmountOfArrowsInScene = 25;
	[HideInInspector]
	public int powerUpAmmo = 3;

	/// <summary>
	/// Key is the team number from 1 to 4. The value is indexed by arrow type, where slot 0 is the
	/// normal arrow and the rest are power-up arrows.
	/// </summary>
	public Dictionary<int, ObjectPool[]> allArrowPools = new Dictionary<int, ObjectPool[]>();

	private void Awake()
	{
		MasterObjectPool.instance = this;
		// Outside a Photon room no pools are built and myObjectPools stays unset.
		if(PhotonNetwork.inRoom)
		{
			if(PhotonNetwork.isMasterClient)
			{
				//Master Client creates all the arrows and assigns it to the pools
				CreateArrowPools(this.maximumAmountOfArrowsInScene, powerUpAmmo);
			}
			else
			{
				//Non master clients just create empty pools.
				CreateArrowPools(0, 0);
			}
			// Collects every ObjectPool on this object after creation, including the ones just
			// added.
			myObjectPools = GetComponents<ObjectPool>();
			if(!PhotonNetwork.isMasterClient)
			{
				FindReferencesForArrowPools();
			}
		}

		Debug.Log("Finished making all the arrow pools.", this);
	}

	private void Update()
	{
		
	}

	public override void OnJoinedRoom()
	{
	}
	/// <summary>
	/// Builds all four colour sets in a fixed order. Calling it twice throws, because
	/// Dictionary.Add rejects the keys 1 to 4 a second time.
	/// </summary>
	public void CreateArrowPools(int arrowPoolSize, int powerUpPoolSize)
	{
		ObjectPool[] redPools = new ObjectPool[redArrowTypePrefabs.Length];
		for(int i = 0; i < redArrowTypePrefabs.Length; i++)
		{
			int amount = 0;
			// Slot 0 gets the normal-arrow capacity. Every other slot gets the power-up capacity,
			// so on the master the defaults give 25 normal and 3 of each power-up.
			if(i == 0)
			{
				//fill up pool with max amount of normal arrows
				amount = arrowPoolSize;
			}
			else
				//Fill up pool with max amount of power up arrows
				amount = powerUpPoolSize;

			ObjectPool pool = ObjectPool.GetObjectPool(redArrowTypePrefabs[i], amount);
			redPools[i] = pool;

			//assign the pool to the photon network broadcast list - So slaves can have their own references
			photonView.ObservedComponents.Add(pool);
		}

		allArrowPools.Add(1, redPools);

		ObjectPool[] greenPools = new ObjectPool[greenArrowTypePrefabs.Length];
		for(int i = 0; i < greenArrowTypePrefabs.Length; i++)
		{
			int amount = 0;
			if(i == 0)
			{
				//fill up pool with max amount of normal arrows
				amount = arrowPoolSize;
			}
			else
				//Fill up pool with max amount of power up arrows
				amount = powerUpPoolSize;

			ObjectPool pool = ObjectPool.GetObjectPool(greenArrowTypePrefabs[i], amount);
			greenPools[i] = pool;

			// Each pool is observed by this PhotonView so its state is serialised to the other
			// clients.
			photonView.ObservedComponents.Add(pool);
		}

		allArrowPools.Add(2, greenPools);

		ObjectPool[] yellowPools = new ObjectPool[yellowArrowTypePrefabs.Length];
		for(int i = 0; i < yellowArrowTypePrefabs.Length; i++)
		{
			int amount = 0;
			if(i == 0)
			{
				//fill up pool with max amount of normal arrows
				amount = arrowPoolSize;
			}
			else
				//Fill up pool with max amount of power up arrows
				amount = powerUpPoolSize;

			ObjectPool pool = ObjectPool.GetObjectPool(yellowArrowTypePrefabs[i], amount);
			yellowPools[i] = pool;
			photonView.ObservedComponents.Add(pool);
		}
		allArrowPools.Add(3, yellowPools);

		ObjectPool[] bluePools = new ObjectPool[blueArrowTypePrefabs.Length];
		for(int i = 0; i < blueArrowTypePrefabs.Length; i++)
		{
			int amount = 0;
			if(i == 0)
			{
				//fill up pool with max amount of normal arrows
				amount = arrowPoolSize;
			}
			else
				//Fill up pool with max amount of power up arrows
				amount = powerUpPoolSize;

			ObjectPool pool = ObjectPool.GetObjectPool(blueArrowTypePrefabs[i], amount);
			bluePools[i] = pool;
			photonView.ObservedComponents.Add(pool);
		}

		allArrowPools.Add(4, bluePools);
	}

	public void FindReferencesForArrowPools()
	{
		// Only pools that arrived empty are touched.
		foreach(ObjectPool pool in myObjectPools)
		{
			if(pool.objectArray.Count == 0)
			{
				GameObject[] poolObjects = pool.objectArray.ToArray();
				Debug.Log("I found " + poolObjects.Length + " arrows.");
				for(int i = 0; i < poolObjects.Length; i++)
				{
					pool.objectArray.Add(poolObjects[i]);
				}
			}
		}
	}
}
