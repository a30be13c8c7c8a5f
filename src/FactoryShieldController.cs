/*
 * Builds a fixed ring of shields as children, then every shieldSpawnTimeOffset timeline seconds
 * raises the next one and lowers it 3.33 seconds later.
 */
using UnityEngine;

/// <summary>
/// Control Factory shields as they spawn
/// </summary>
public class FactoryShieldController : ChronosEffectedBehaviour {

    [SerializeField]
    public GameObject shieldPrefab;

    public float shieldSpawnTimeOffset;
    FactoryShield[] allShields;

    int currentShield;
    public int poolSize = 10;

    protected void Start()
    {
        timeline.Plan(shieldSpawnTimeOffset, CallNewShield);
        allShields = new FactoryShield[poolSize];
        for (int i = 0; i < poolSize; i++)
        {
            GameObject instance = Instantiate(shieldPrefab, transform.position, Quaternion.identity) as GameObject;

            instance.transform.SetParent(gameObject.transform);

            FactoryShield shield = instance.GetComponent<FactoryShield>();

            allShields[i] = shield;
        }
        currentShield = 0;

    }

    void CallNewShield()
    {
        FactoryShield raisedShield = allShields[currentShield];
        raisedShield.MoveShield(true);
        // The lambda captures this shield, so it is the one lowered even after the index has moved
        // on.
        timeline.Plan(3.33f, ()=> { raisedShield.MoveShield(false); });

        // Wraps the index: with poolSize 10, index 9 goes back to 0.
        if (currentShield == poolSize - 1)
        {
            currentShield = 0;
        }
        else
        {
            currentShield++;
        }

        timeline.Plan(shieldSpawnTimeOffset, CallNewShield);
    }
}
