/*
 * Destroys any entering object whose layer bit is set in objectsToDestroy.
 */
using UnityEngine;

public class DestroyTrigger : MonoBehaviour {

public LayerMask objectsToDestroy;
private void OnTriggerEnter(Collider target)
    {
        if ((objectsToDestroy.value & 1 << target.gameObject.layer) != 0)
        {
            Destroy(target.gameObject);
        }

    }
}
