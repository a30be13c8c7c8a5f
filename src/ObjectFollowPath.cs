/*
 * Carries the object once along the waypoint path per run, driven by pathPercent. While waiting,
 * it counts down startDelay until the map has started, then calls ResetCart to begin a run.
 * ResetCart goes through an RPC to all clients when a PhotonView exists and acts directly when
 * there is none. Update advances and places the object each frame and fires OnComplete once at the
 * end. StartOver plans another run after a delay.
 */
using UnityEngine;
using UnityEngine.Events;

public class ObjectFollowPath : ChronosEffectedBehaviour
{
    public Transform[] waypoints;
    public float movementTime;
    public bool faceMovementDirection;
    public float startDelay;

    public AnimationCurve speedCurve;
    public UnityEvent OnComplete;
    public UnityEvent OnReset;

    float pathPercent = 0;
    Vector3 lastPoint;
    bool finished = false;
    bool waitToStart;

    bool resetRequested;

    public FMOD.Studio.EventInstance moveCartSound;
    string cartMoving = "event:/Environment/Mine Cart";
    PhotonView m_PhotonView;

    void Awake()
    {
        waitToStart = true;

        moveCartSound = FMODUnity.RuntimeManager.CreateInstance(cartMoving);

        // OnComplete fires once here, before any run has started.
        OnComplete.Invoke();
        transform.position = waypoints[0].transform.position;
        transform.rotation = waypoints[0].transform.rotation;

        m_PhotonView = GetComponent<PhotonView>();
    }

    public void StartOver(float delay)
    {
        // Ignored until a first run has begun.
        if (!waitToStart)
        {
            timeline.Plan(delay, ResetCart);
        }
    }

    void ResetCart()
    {
        if (m_PhotonView)
        {
            if (!resetRequested)
            {
                resetRequested = true;
                m_PhotonView.RPC("RPC_ResetCart", PhotonTargets.AllViaServer);
            }
        }

        else
        {
            // Offline path: the same as RPC_ResetCart.
            moveCartSound.start();

            if (OnReset != null)
                OnReset.Invoke();

            finished = false;
            pathPercent = 0;
            waitToStart = false;
        }
    }

    private void Update()
    {
        if (waitToStart == false)
        {
            // With movementTime 8, progress rises by 1/8 per second, so a run takes 8 seconds.
            // speedCurve then maps that progress to a point along the path.
            pathPercent += 1f / movementTime * timeline.deltaTime;
            pathPercent = Mathf.Clamp01(pathPercent);

            iTween.PutOnPath(gameObject, waypoints, speedCurve.Evaluate(pathPercent));

            // Facing uses the direction from lastPoint, the previous frame's path point. It is
            // skipped for the first 5% of progress and at the end.
            if (pathPercent < 1 && pathPercent > 0.05f)
            {
                if (faceMovementDirection)
                    transform.rotation = Quaternion.LookRotation(transform.position - lastPoint);
            }
            else if (pathPercent == 1 && !finished)
            {
                if (OnComplete != null)
                    OnComplete.Invoke();
                finished = true;
            }

            // Stored after the rotation, so next frame's facing uses this frame's point.
            lastPoint = iTween.PointOnPath(waypoints, speedCurve.Evaluate(pathPercent));
        }

        else
        {
            startDelay -= timeline.deltaTime;
            // Runs every frame after the delay until ResetCart (or its RPC) sets waitToStart
            // false; resetRequested prevents repeat sends.
            if (startDelay <= 0 && GameFlow.mapStarted)
            {
                ResetCart();
            }
        }
    }

    [PunRPC]
    void RPC_ResetCart()
    {
        moveCartSound.start();

        if (OnReset != null)
            OnReset.Invoke();

        finished = false;
        pathPercent = 0;
        waitToStart = false;

        resetRequested = false;
    }

    void OnDrawGizmos()
    {
        if (waypoints.Length > 0)
            iTween.DrawPath(waypoints);
    }

    void OnDisable()
    {
        moveCartSound.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
    }

    void OnDestroy()
    {
        moveCartSound.release();
    }
}
