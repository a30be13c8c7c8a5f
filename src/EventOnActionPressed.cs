/*
 * Invokes a UnityEvent on any frame the chosen gameplay action fires on the shared keyboard
 * listener or the shared joystick listener. Each check uses WasReleased, so the event fires when
 * the control is let go, except for aiming, which also accepts the left mouse button going down.
 * The check runs every frame in Update.
 */
using UnityEngine;
using UnityEngine.Events;

public class EventOnActionPressed : MonoBehaviour
{
    public GameplayActions targetAction;
    public UnityEvent OnButtonPressed;

	// Update is called once per frame
	void Update ()
    {
	    if( CheckForAction() )
        {
            // The event is called only when it has been assigned.
            if(OnButtonPressed != null)
            {
                OnButtonPressed.Invoke();
            }
        }
	}

    private bool CheckForAction()
    {
        switch(targetAction)
        {
            case GameplayActions.AimAndShoot:
                // AimAndShoot reads the mouse instead of the keyboard listener: a left-click press
                // or a joystick Fire release.
                if(Input.GetMouseButtonDown(0) || PlayerInputManager.joystickListener.Fire.WasReleased)
                {
                    return true;
                }
                return false;
            case GameplayActions.Cancel:
                if (PlayerInputManager.keyboardListener.Cancel.WasReleased || PlayerInputManager.joystickListener.Cancel.WasReleased)
                {
                    return true;
                }
                return false;
            case GameplayActions.Confirm:
                if (PlayerInputManager.keyboardListener.Submit.WasReleased || PlayerInputManager.joystickListener.Submit.WasReleased)
                {
                    return true;
                }
                return false;
            case GameplayActions.Dash:
                if (PlayerInputManager.keyboardListener.Dash.WasReleased || PlayerInputManager.joystickListener.Dash.WasReleased)
                {
                    return true;
                }
                return false;
            case GameplayActions.Interact:
                if (PlayerInputManager.keyboardListener.Interact.WasReleased || PlayerInputManager.joystickListener.Interact.WasReleased)
                {
                    return true;
                }
                return false;
            case GameplayActions.Jump:
                if (PlayerInputManager.keyboardListener.Jump.WasReleased || PlayerInputManager.joystickListener.Jump.WasReleased)
                {
                    return true;
                }
                return false;
            case GameplayActions.Menu:
                // Menu maps to the Start control on both listeners.
                if (PlayerInputManager.keyboardListener.Start.WasReleased || PlayerInputManager.joystickListener.Start.WasReleased)
                {
                    return true;
                }
                return false;
            case GameplayActions.Move:
                if (PlayerInputManager.keyboardListener.Move.WasReleased || PlayerInputManager.joystickListener.Move.WasReleased)
                {
                    return true;
                }
                return false;
            case GameplayActions.Taunt:
                if (PlayerInputManager.keyboardListener.Taunt.WasReleased || PlayerInputManager.joystickListener.Taunt.WasReleased)
                {
                    return true;
                }
                return false;
            // Any other action value logs an error on every frame it is polled.
            default:
                Debug.LogError("NO Valid Action Selected");
                return false;
        }
    }
}
