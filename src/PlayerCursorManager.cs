using UnityEngine;
using InControl;

/// <summary>
/// Shows the mouse cursor while the mouse is in use and hides it once a pad is used, so menus can
/// tell mouse from pad (MouseAndControllerHighlightCorrector). Without this component the cursor
/// stays shown.
/// </summary>
public class PlayerCursorManager : MonoBehaviour
{
    public static bool showCursor = true;

    private Vector3 lastMousePosition;

    void Start()
    {
        lastMousePosition = Input.mousePosition;
    }

    void Update()
    {
        bool mouseUsed = Input.mousePosition != lastMousePosition
            || Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1);
        lastMousePosition = Input.mousePosition;

        // The shared joystick listener reads whichever pad was used last.
        bool padUsed = false;
        PlayerActions pad = PlayerInputManager.joystickListener;
        if (pad != null)
        {
            foreach (PlayerAction action in pad.Actions)
                padUsed |= action.IsPressed;
        }

        if (mouseUsed)
            showCursor = true;
        else if (padUsed)
            showCursor = false;

        Cursor.visible = showCursor;
    }
}
