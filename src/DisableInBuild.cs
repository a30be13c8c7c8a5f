/*
 * Deactivates its own GameObject as soon as it awakes.
 */
using UnityEngine;

public class DisableInBuild : MonoBehaviour
{

	void Awake()
    {
        gameObject.SetActive(false);
    }
}
