using UnityEngine;

/// <summary>
/// One shield of the factory line: rises out of the floor and sinks back when told, taking
/// moveTime seconds each way.
/// </summary>
public class FactoryShield : MonoBehaviour
{
    public float raiseHeight = 2f;
    public float moveTime = 0.5f;

    private Vector3 loweredPosition;
    private bool raised;
    /// <summary>0 lowered, 1 raised.</summary>
    private float progress;

    void Awake()
    {
        loweredPosition = transform.localPosition;
    }

    public void MoveShield(bool up)
    {
        raised = up;
    }

    void Update()
    {
        float step = moveTime > 0f ? Time.deltaTime / moveTime : 1f;
        progress = Mathf.MoveTowards(progress, raised ? 1f : 0f, step);
        transform.localPosition = Vector3.Lerp(loweredPosition, loweredPosition + Vector3.up * raiseHeight, progress);
    }
}
