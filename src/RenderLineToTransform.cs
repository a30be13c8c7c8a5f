using UnityEngine;

/// <summary>
/// Draws a line (a bowstring) from this object to the end transform; AnimationManager moves the end
/// between the drawing hand and the rest point and calls UpdateLine each frame.
/// </summary>
[RequireComponent(typeof(LineRenderer))]
public class RenderLineToTransform : MonoBehaviour
{
    public Transform end;

    private LineRenderer lineRenderer;

    public void UpdateLine()
    {
        if (lineRenderer == null)
            lineRenderer = GetComponent<LineRenderer>();
        if (lineRenderer == null || end == null)
            return;

        lineRenderer.positionCount = 2;
        lineRenderer.SetPosition(0, transform.position);
        lineRenderer.SetPosition(1, end.position);
    }
}
