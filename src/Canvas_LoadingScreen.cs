using UnityEngine;

/// <summary>
/// The loading screen canvas, shown by ArrowHeadsSceneManager while a scene loads. It registers in
/// Awake and hides, so it must start active; keep it on an object that survives scene loads.
/// </summary>
public class Canvas_LoadingScreen : MonoBehaviour
{
    public static Canvas_LoadingScreen instance;

    void Awake()
    {
        instance = this;
        gameObject.SetActive(false);
    }
}
