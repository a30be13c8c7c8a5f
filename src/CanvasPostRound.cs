using UnityEngine;

/// <summary>
/// The end-of-round results canvas, dropped in by EndOfRoundStats. It registers in Awake and hides
/// until then, so it must start active.
/// </summary>
public class CanvasPostRound : MonoBehaviour
{
    public static CanvasPostRound instance;

    void Awake()
    {
        instance = this;
        gameObject.SetActive(false);
    }
}
