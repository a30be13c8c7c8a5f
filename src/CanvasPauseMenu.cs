using UnityEngine;

/// <summary>
/// The pause menu canvas; states that must not be paused hide it (DisablePauseOnStateEnter).
/// </summary>
public class CanvasPauseMenu : MonoBehaviour
{
    public static CanvasPauseMenu instance;

    void Awake()
    {
        instance = this;
    }
}
