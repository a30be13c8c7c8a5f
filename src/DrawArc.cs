/*
 * Each frame, draws a quadratic Bezier arc from start through curveCeiling to end with a
 * LineRenderer. The line stops at the first collider the arc crosses and a landing marker is
 * placed on that surface. When nothing is hit, the full arc is drawn and the marker is hidden.
 */
using UnityEngine;

public class DrawArc : MonoBehaviour {

    public Transform start;
    public Transform end;
    public Transform curveCeiling;
    public GameObject objectIndicatingLanding;
    private LineRenderer lineDisplay;
    private QuadBezierCurve curve;
    public int iterations = 5;

    private void Start() {
        lineDisplay = GetComponent<LineRenderer>();
        if (lineDisplay == null) {
            // Created only when the object has no LineRenderer of its own.
            lineDisplay = gameObject.AddComponent<LineRenderer>();
            lineDisplay.material = new Material(Shader.Find("Sprites/Default"));
            lineDisplay.SetWidth(0.1f, 0.1f);
        }
        if (objectIndicatingLanding) {
            // The marker's collider is removed so the marker does not block the arc's own
            // linecasts.
            Destroy(objectIndicatingLanding.GetComponent<Collider>());
        }
        curve = new QuadBezierCurve();
    }

    private void Update() {
        // With iterations = 5, samples are taken at t = 0.2, 0.4 and so on up to 1.0, giving 6
        // vertices. A hit on segment 3 cuts the line to 4 vertices, ending at the hit point.
        lineDisplay.SetVertexCount(iterations + 1);
        curve.SetPoints(start.position, curveCeiling.position, end.position);
        Vector3 lastPoint = start.position;
        bool noLanding = true;
        for (int i = 1; i <= iterations; i++) {
            float time = (float)i / iterations;
            Vector3 nextPoint = curve.GetPointAtTime(time);
            RaycastHit hit;
            if (Physics.Linecast(lastPoint, nextPoint, out hit)) {
                noLanding = false;
                lineDisplay.SetPosition(i - 1, lastPoint);
                lineDisplay.SetPosition(i, hit.point);
                if (objectIndicatingLanding) {
                    objectIndicatingLanding.SetActive(true);
                    // The 0.01 offset along the normal lifts the marker off the surface.
                    objectIndicatingLanding.transform.position = hit.point + hit.normal * 0.01f;
                    objectIndicatingLanding.transform.rotation = Quaternion.LookRotation(hit.normal);
                }
                lineDisplay.SetVertexCount(i + 1);
                break;
            } else {
                lineDisplay.SetPosition(i - 1, lastPoint);
                lineDisplay.SetPosition(i, nextPoint);
                lastPoint = nextPoint;
            }
        }
        if (objectIndicatingLanding && noLanding) {
            objectIndicatingLanding.SetActive(false);
        }
    }
}
