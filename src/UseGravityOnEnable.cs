/*
 * Whenever the object is enabled, turns on gravity for its Rigidbody if one exists.
 */
using UnityEngine;

public class UseGravityOnEnable : MonoBehaviour
{
    void OnEnable()
    {
        Rigidbody rb = GetComponent<Rigidbody>();

        if (rb)
        {
            if (!rb.useGravity)
            {
                rb.useGravity = true;
            }
        }
    }
}
