/*
 * A pickup that is thrown upward when spawned. When a player touches it, it reports that player's
 * number and position to PowerPebbleManager, plays a pickup sound and destroys itself.
 */
using UnityEngine;
using Chronos;

public class PowerPebble : MonoBehaviour, ISpawnEffect {
	private Rigidbody physics;
    private Collider m_Collider;
	private float onSpawnForce = 20;
	private float onSpawnForceRandomization = 0.2f;
    private float moveDelay = 1;
    private float moveTime = 0.2f;
    private float checkRadius = 2;
	private float checkInterval = 0.3f;
    private GameObject targetPlayer;
    private int targetPlayerNumber;
	private void Awake ()
	{
        physics = GetComponent<Rigidbody> ();
        m_Collider = GetComponent<Collider>();
	}

	public void OnSpawn ()
    {
        // Randomisation adds sideways jitter to a unit upward direction; the whole is scaled by the spawn force.
        Vector3 force = (Vector3.up + Random.onUnitSphere * (onSpawnForceRandomization)) * (onSpawnForce);
        // With the current values y is at least 0.8 before scaling, so this only matters if the
        // randomization exceeds 1. It keeps the throw from pointing downward.
        force.y = Mathf.Abs(force.y);
        physics.AddForce(force, ForceMode.Impulse);
    }

    
    void OnTriggerEnter(Collider target)
    {
        // Players tagged "Invulnerable" while respawning can collect pebbles too.
        if(target.tag == "Player" || target.tag == "Invulnerable")
        {
            targetPlayer = target.gameObject;
            targetPlayerNumber = GetPlayerNumber(targetPlayer);
            DestroySelf();
            FMODUnity.RuntimeManager.PlayOneShot("event:/Power Ups/Power Pebble Pickup");
        }
    }
    
    int GetPlayerNumber(GameObject target)
    {
        PlayerInput input = target.gameObject.GetComponent<PlayerInput>();
        if (input)
        {
            return input.playerNumber;
        }
        // Returns 0 when the object has no PlayerInput.
        return 0;
    }
    void DestroySelf()
    {
        // Reports a point one unit above the player, which is where the pickup particles are
        // placed.
        PowerPebbleManager.instance.PebbleObtained(targetPlayer.transform.position + Vector3.up, targetPlayerNumber);
        Destroy(gameObject);
    }
}
