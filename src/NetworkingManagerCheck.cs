/*
 * Whenever this component is enabled, looks up the networking manager by name and instantiates the
 * prefab at the origin if none exists.
 */
using UnityEngine;

public class NetworkingManagerCheck : MonoBehaviour
{
	public GameObject networkingManagerPrefab;
	public string networkingManagerObjectName = "_NetworkingManager";
	
	
	void OnEnable()
	{
		FindNetworkingManager();
	}
	
	
	void FindNetworkingManager()
	{
		GameObject networkingManager = GameObject.Find(networkingManagerObjectName);
		
		if (!networkingManager)
		{
			networkingManager = (GameObject)Instantiate(networkingManagerPrefab, Vector3.zero, Quaternion.identity);
			// Giving the copy this name lets later checks find it and not spawn another one.
			networkingManager.name = networkingManagerObjectName;
		}
	}
}
