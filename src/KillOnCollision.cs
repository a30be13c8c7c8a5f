using UnityEngine;

/// <summary>
/// Kills a player it runs into (a car, a falling crate) while canKill is on. Subclasses override
/// Kill to record achievements or callouts first.
/// </summary>
public class KillOnCollision : MonoBehaviour
{
    public bool canKill = true;

    void OnCollisionEnter(Collision collision)
    {
        TryKill(collision.gameObject);
    }

    void OnTriggerEnter(Collider other)
    {
        TryKill(other.gameObject);
    }

    void TryKill(GameObject target)
    {
        if (!canKill || target == null)
            return;

        // Hits on a player's child colliders count as hits on the player.
        DeathManager deathManager = target.GetComponentInParent<DeathManager>();
        if (deathManager != null && deathManager.canDie)
            Kill(deathManager);
    }

    protected virtual void Kill(DeathManager deathManager)
    {
        deathManager.Die();
    }
}
