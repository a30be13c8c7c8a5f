/*
 * Arrow that, once it reaches pointToScatter along its curve, replaces itself with
 * numberOfScatterArrows pooled arrows sharing its curve, progress, ignore target and shooter, fans
 * their end points sideways, plays detached particles and switches itself off.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScatterArrow : ArrowMovement
{
    public GameObject scatterArrow;
    public int numberOfScatterArrows;

    public ParticleSystem particles;

    // Between 0 and 1
    [Range(0, 1)]
    public float pointToScatter = 0.5f;

    public float scatterDistance = 1f;

    private ObjectPool arrowPool;

    // Use this for initialization
    void Start()
    {
        base.Start();

        arrowPool = ObjectPool.GetObjectPool(scatterArrow, numberOfScatterArrows);
    }

    // Update is called once per frame
    void Update()
    {
        base.Update();

        // Because the object is deactivated at the end of ScatterArrows, Update stops and the
        // split happens once per flight.
        if (timeOnCurve >= pointToScatter)
        {
            ScatterArrows();
        }
    }

    void ScatterArrows()
    {
        Debug.Log("Running ScatterArrows");

        int dir = 1;
        for(int i = 0; i < numberOfScatterArrows; i++)
        {
            // Pool an arrow and set its position to this one's
            GameObject newArrow = arrowPool.ReturnObject();
            newArrow.transform.position = transform.position;

            // Set up the new arrow's movement based on this 
            ArrowMovement arrowMovement = newArrow.GetComponent<ArrowMovement>();

            if (arrowMovement)
            {
                // Get Unique ID
                arrowMovement.GetArrowId();

                // Set properties
                // Copy Control poisition.
                arrowMovement.movementPath = new QuadBezierCurve();
                arrowMovement.movementPath.start = movementPath.start;
                arrowMovement.movementPath.curveCeiling = movementPath.curveCeiling;
                arrowMovement.movementPath.end = movementPath.end;

                arrowMovement.timeOnCurve = timeOnCurve;
                arrowMovement.ignoreTarget = ignoreTarget;
                arrowMovement.playerThatShotArrow = playerThatShotArrow;

                arrowMovement.CheckForTarget(arrowMovement.transform.position);

                // And turn it on
                arrowMovement.enabled = true;

                if (arrowMovement.onShot != null)
                    arrowMovement.onShot.Invoke();

                // The first copy keeps the original end; the others alternate sides with growing
                // offset: with scatterDistance 1, i=1 goes 1 unit right, i=2 goes 2 units left,
                // i=3 goes 3 units right.
                if(i > 0)
                {
                    arrowMovement.movementPath.end += ((transform.right * dir * i) * scatterDistance);

                    dir *= -1;
                }
            }
        }

        if(particles)
        {
            // Unparented so the particles keep playing where the split happened after this arrow
            // is deactivated.
            particles.transform.parent = null;
            particles.transform.position = transform.position;
            particles.Play();
        }
        

        DisableMovement();
        gameObject.SetActive(false);
    }
}
