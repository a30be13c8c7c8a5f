using UnityEngine;


/// <summary>
/// Draws the aim arc as a quadratic Bezier through three transforms, stopped at the first hit.
/// </summary>
public class CurveDrawer : MonoBehaviour {

    //Points that define the curve
    public Transform start;
    public Transform end;
    public Transform curveCeiling;

    //Used to mark ends
    [HideInInspector]public GameObject reticleIndicator;

    //How far to draw the player should be from the player, for indication
    public float targetDistanceFromPlayer;

    [HideInInspector]
    public LineRenderer lineDisplay;        //Array ot line renders that drawing our curve

    [HideInInspector]
    public QuadBezierCurve curve;           //Curve element that we are drawing

    public int iterations = 5;              //How many steps it takes to draw 

    LayerMask rayCastCheckMask;             //Our raycast mask for ends

    float mainTextureScaleX = 1; //orignal maintexture

    void Awake()
    {
        //Initialize references
        lineDisplay = GetComponent<LineRenderer>();
        if(lineDisplay == null)
        {
            //give line renderer if not there
            lineDisplay = gameObject.AddComponent<LineRenderer>();

            lineDisplay.material = new Material(Shader.Find("Sprites/Default"));
            lineDisplay.startWidth = 0.1f;
            lineDisplay.endWidth = 0.05f;
        }

        // Copying the material lets the texture scale change per drawer without affecting others
        // using the source.
        lineDisplay.material = new Material(lineDisplay.material);
        mainTextureScaleX = lineDisplay.material.mainTextureScale.x;
        curve = new QuadBezierCurve();
    }

    // Use this for initialization
    void Start () {
        // Hits on these layers don't stop the arc.
        rayCastCheckMask = ~(
                                (1 << LayerMask.NameToLayer("NoCollisionWithEnemy"))
                                           | (1 << LayerMask.NameToLayer("Ignore Raycast"))
                                           | (1 << LayerMask.NameToLayer("Cloth"))
                                    );

}

    /// <summary>
    /// Updates the displays for the bow curve and its visibility
    /// </summary>
    /// <param name="aiming">Are we aiming our bow?</param>
    public void AimUpdate(bool aiming)
    {
        if (aiming)
        {
            lineDisplay.enabled = true;
            DrawLine();
        }
        else
        {
            lineDisplay.enabled = false;

            //Turn off reticle indicator if we have one on
            if (reticleIndicator)
            {
                reticleIndicator.SetActive(false);
            }
        }

    }

    /// <summary>
    /// Draws our line and its end using its raycasting method
    /// </summary>
    void DrawLine()
    {
        //Enable indicators
        if (reticleIndicator)
        {
            reticleIndicator.SetActive(true); //turn on the reticle
            reticleIndicator.transform.SetParent(transform);

        }

        // Vertex count is iterations + 1; a hit shortens it to end at the hit point.
        lineDisplay.SetVertexCount(iterations + 1); //Set vert counts our draw needs

        //Update our curve our start, curve and end points
        curve.SetPoints(start.position, curveCeiling.position, end.position);

        //declare start
        Vector3 startPosition = start.position;
        Vector3 currentPos = startPosition;
        Vector3 nextPos = startPosition;
        bool didntCollide = true;
        float time = 0;

        //Begins drawing our line
        for (int i = 1; i <= iterations; i++)
        {
            time = i / (float)iterations;
            nextPos = curve.GetPointAtTime(time);
            RaycastHit rayHit;

            // Hits on anything under this character's own root are ignored so the arc doesn't stop
            // on the shooter.
            if (Physics.Linecast(currentPos, nextPos, out rayHit, rayCastCheckMask)
                 && rayHit.transform.root != transform.root)
            {
                didntCollide = false;
                lineDisplay.SetPosition(i - 1, currentPos);
                lineDisplay.SetPosition(i, rayHit.point); 

                //If we have reticle indicator, update this info
                if (reticleIndicator)
                {
                    reticleIndicator.transform.position = rayHit.point + rayHit.normal * 0.01f;
                    reticleIndicator.transform.rotation = Quaternion.LookRotation(rayHit.normal);
                }

                //mark end
                lineDisplay.SetVertexCount(i + 1);
                // Setting i past iterations ends the loop after this pass.
                i = iterations + 1;
            }

            //Move forward if we have not reached end collider
            else
            {
                lineDisplay.SetPosition(i - 1, currentPos);
                lineDisplay.SetPosition(i, nextPos);
                currentPos = nextPos;
            }

            nextPos = currentPos;
        }

        //scale the length so that it does not strech or get warped
        lineDisplay.material.mainTextureScale
            = new Vector2(mainTextureScaleX * curve.GetApproximateLength(3, time), lineDisplay.material.mainTextureScale.y);

        if (reticleIndicator && didntCollide)
        {
            reticleIndicator.SetActive(false);
        }

    }

    /// <summary>
    /// Get our reticle position
    /// </summary>
    /// <returns>Reticle position</returns>
    public Vector3 GetReticalPos()
    {
        if (reticleIndicator)
        {
            return reticleIndicator.transform.position;
        }
        else
        {
            // Without a reticle, the curve's end point is used even if the arc was blocked
            // earlier.
            return curve.GetPointAtTime(1);
        }

    }

    private void OnDestroy()
    {
        // The original texture scale is restored when the drawer is destroyed.
        lineDisplay.material.mainTextureScale
             = new Vector2(mainTextureScaleX, lineDisplay.material.mainTextureScale.y);
    }
}
