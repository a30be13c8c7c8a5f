using UnityEngine;

/// <summary>
/// Something that reacts when an arrow hits it; an arrow calls every one on the object it hits.
/// </summary>
public interface IArrowHitable
{
    void ArrowHit(ArrowMovement arrow, Vector3 hitDirection, int playerHitBy);
}
