using UnityEngine;

/// <summary>
/// Something that reacts when a dashing character runs into it.
/// </summary>
public interface IDashHitable
{
    void DashHit(Vector3 dashDirection, DashManager dashSource);
}
