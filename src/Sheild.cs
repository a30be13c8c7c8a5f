using UnityEngine;

/// <summary>
/// this script is special pairs to the shield bear with how arrows hit him
/// </summary>
public class Sheild : MonoBehaviour, IArrowHitable {

    public ArrowHit onArrowHit;

    public void ArrowHit(ArrowMovement arrow, Vector3 hitDirection, int playerHitBy)
    {
        arrow.DisableMovement();
        arrow.transform.SetParent(transform);
        onArrowHit.Invoke();
    }
}
