using UnityEngine;

public class NetworkingManagerCheck : MonoBehaviour
{
	public GameObject networkingManagerPrefab;
	public string networkingManagerObjectName = "_NetworkingManager";
	
	
	void OnEnable()
	{
		FindTimeKeeper();
	}
	
	
	void FindTimeKeeper()
	{
		// The object is found by name, so the prefab instance is renamed to match and a second
		// copy is not created.
		GameObject tk = GameObject.Find(networkingManagerObjectName);
		
		if (!tk)
		{
			tk = (GameObject)Instantiate(networkingManagerPrefab, Vector3.zero, Quaternion.identity);
			tk.name = networkingManagerObjectName;
		}
	}
}
