using UnityEngine;

/// <summary>
/// Something whose arrow hits are settled over the network by arrow id rather than locally.
/// </summary>
public interface IArrowNeworkHitable
{
    void ArrowHit_Network(int arrowId, Vector3 hitDirection, int playerHitBy);
}
