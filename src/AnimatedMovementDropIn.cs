using UnityEngine;

/// <summary>
/// A panel that drops into its start position whenever it is enabled and can be pulled back up,
/// each move taking slideTime seconds.
/// </summary>
public class AnimatedMovementDropIn : MonoBehaviour
{
    public float slideTime = 0.5f;
    /// <summary>How far above the start position the panel drops from and is pulled up to.</summary>
    public float dropHeight = 600f;

    private Vector3 startPosition;
    private bool hasStartPosition;

    private Vector3 moveFrom;
    private Vector3 moveTo;
    private float moveTimer;
    private bool moving;

    void Awake()
    {
        if (!hasStartPosition)
            SetStartPosition();
    }

    void OnEnable()
    {
        if (!hasStartPosition)
            SetStartPosition();
        MoveBetween(startPosition + Vector3.up * dropHeight, startPosition);
    }

    void Update()
    {
        if (!moving)
            return;

        moveTimer += Time.deltaTime;
        float t = slideTime > 0f ? Mathf.Clamp01(moveTimer / slideTime) : 1f;
        transform.localPosition = Vector3.Lerp(moveFrom, moveTo, t);
        if (t >= 1f)
            moving = false;
    }

    public Vector3 GetStartPosition()
    {
        return startPosition;
    }

    /// <summary>
    /// Where the panel sits now becomes where it drops to; during a slide the position it rests at
    /// is kept.
    /// </summary>
    public void SetStartPosition()
    {
        if (!moving)
            startPosition = transform.localPosition;
        hasStartPosition = true;
    }

    public void SetStartPosition(Vector3 position)
    {
        startPosition = position;
        hasStartPosition = true;
    }

    /// <summary>Slides the panel from where it is up out of view.</summary>
    public void PullUp()
    {
        MoveBetween(transform.localPosition, startPosition + Vector3.up * dropHeight);
    }

    void MoveBetween(Vector3 from, Vector3 to)
    {
        moveFrom = from;
        moveTo = to;
        moveTimer = 0f;
        moving = true;
        transform.localPosition = from;
    }
}
