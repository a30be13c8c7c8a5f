/*
 * A hit grill activates, then spreads activation to its left and right neighbours, adding
 * activateAdjacentDelay at each step. The fire ripples down the row with delays 0, 0.2, 0.4 and so
 * on.
 */
using UnityEngine;

public class RestaurantGrill : MonoBehaviour 
{
    public Fire fire;
    public float fireActivateDelay = .2f;
    public float timeToDeactivate = 4;

    public GameObject hitEffect;
    public GameObject leftGrill;
    public GameObject rightGrill;

    RestaurantGrill left;
    RestaurantGrill right;

    public bool active = false;
    public float activateAdjacentDelay = .2f;

    int playerNumber;

	void Start ()
    {
        if(leftGrill != null)
            left = leftGrill.GetComponent<RestaurantGrill>();
        if(rightGrill != null)
            right = rightGrill.GetComponent<RestaurantGrill>();
	}

    public void Activate(float delay, int playerActivatedBy)
    {
        // Set before recursing, so neighbours see this grill as active and do not call back into
        // it.
        active = true;
        // Invoke names methods by string, so renaming ActivateAll, SpawnFire or DeactivateAll
        // needs these strings changed too.
        Invoke("ActivateAll", delay);
        playerNumber = playerActivatedBy;
        if(left && !left.active)
        {
            left.Activate(activateAdjacentDelay + delay, playerActivatedBy);
        }
        if(right && !right.active)
        {
            right.Activate(activateAdjacentDelay + delay, playerActivatedBy);
        }
    }

    void SpawnFire()
    {
        fire.gameObject.SetActive(true);
        fire.Claim(playerNumber);
    }

    void ActivateAll()
    {
        hitEffect.SetActive(true);
        FMODUnity.RuntimeManager.PlayOneShot ("event:/Environment/Big Pollo/BBQ - Restaurant");
        Invoke("SpawnFire", fireActivateDelay);
        // Both timers start when ActivateAll runs, so with the defaults the fire shows from 0.2 to
        // 4 seconds after it.
        Invoke("DeactivateAll", timeToDeactivate);
    }

    void DeactivateAll()
    {
        active = false;
        hitEffect.SetActive(false);
        fire.gameObject.SetActive(false);
    }
}
