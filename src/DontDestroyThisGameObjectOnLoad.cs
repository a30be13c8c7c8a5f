/*
 * Keeps this GameObject alive across scene loads, starting from its Awake.
 */
using UnityEngine;

public class DontDestroyThisGameObjectOnLoad : MonoBehaviour
{
    void Awake()
    {
        Object.DontDestroyOnLoad(gameObject);
    }
}
