/*
 * Copies the Start button, from joystick or keyboard, into GameFlow's animator each frame. On
 * arcade machines it also lets the test button or the M key trigger the backend interface state.
 */
using UnityEngine;

public class CommandButtonListener : MonoBehaviour
{
    bool arcadeMachine;

    void Awake()
    {
        // Read only once, so the animator's isArcadeMachine value must already be set when this
        // Awake runs.
        arcadeMachine = GameFlow.animator.GetBool("isArcadeMachine");
    }

    void Update()
    {
        if (PlayerInputManager.joystickListener.Start.IsPressed || PlayerInputManager.keyboardListener.Start.IsPressed)
        {
            GameFlow.animator.SetBool("CommandButtonPressed", true);
            // Returning while Start is held leaves CommandButtonReleased and the backend check
            // untouched for that frame.
            return;
        }
        else
        {
            GameFlow.animator.SetBool("CommandButtonPressed", false);
        }

        if (PlayerInputManager.joystickListener.Start.WasReleased || PlayerInputManager.keyboardListener.Start.WasReleased)
        {
            GameFlow.animator.SetBool("CommandButtonReleased", true);
            return;
        }
        else
        {
            GameFlow.animator.SetBool("CommandButtonReleased", false);
        }

        if (arcadeMachine)
        {
            // While layer 0 is already in the AM Backend Interface state, the trigger is not set
            // again.
            if (!GameFlow.animator.GetCurrentAnimatorStateInfo(0).IsName("AM Backend Interface"))
            {
                if (ArcadeMachineCommunication.instance.TestButton || Input.GetKeyDown(KeyCode.M))
                {
                    GameFlow.animator.SetTrigger("AM-Backend");
                }
            }
        }
    }
}
