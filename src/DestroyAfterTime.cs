using Chronos;
using UnityEngine;

/// <summary>
/// Destroys its object after a delay, scaled by Chronos when a timeline is there.
/// </summary>
public class DestroyAfterTime : ChronosEffectedBehaviour
{
    /// <summary>
    /// Time before object is destroyed
    /// </summary>
    public float time = 1.0f;
    /// <summary>
    /// Should the object be destroyed upon spawning.
    /// </summary>
    public bool onStart = true;

    /// <summary>
    /// If set to On Start, call that function, otherwise destroy when called.
    /// </summary>
    void Start()
    {
        if (onStart)
        {
            Activate();
        }
    }

    /// <summary>
    /// Destroys object after a certain amount of time, scaled if a Chronos timeline is present.
    /// </summary>
    public void Activate()
    {
        // Without a timeline it falls back to Invoke, which uses unscaled Unity time.
        if (timeline)
        {
            timeline.Plan(time, Destroy);
        }
        else
        {
            Invoke("Destroy", time);
        }
    }

    void Destroy()
    {
        PhotonView photon = GetComponent<PhotonView>();
        // A networked object is destroyed only by its owner; on other clients nothing happens
        // here.
        if (photon != null && photon.isMine)
        {
            PhotonNetwork.Destroy(gameObject);
        }
        else if (photon == null)
            Destroy(gameObject);
    }
}
