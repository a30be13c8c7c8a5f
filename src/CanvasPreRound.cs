using UnityEngine;

/// <summary>
/// The round-start canvas with its "Ready" and "Go" prompts, which the Go state shows and hides.
/// </summary>
public class CanvasPreRound : MonoBehaviour
{
    public static CanvasPreRound instance;

    public GameObject ready;
    public GameObject go;

    void Awake()
    {
        instance = this;
    }
}
