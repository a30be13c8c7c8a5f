using InControl;

/// <summary>
/// The game's InControl action set: one per pad player, plus the shared joystick and keyboard
/// listeners that PlayerInputManager makes. The keyboard set's bindings can be rebound and saved
/// (KeyRebindMenu), so action names are what the rebind menu shows and what the save text holds.
/// </summary>
public class PlayerActions : PlayerActionSet
{
    public PlayerAction MoveUp;
    public PlayerAction MoveDown;
    public PlayerAction MoveLeft;
    public PlayerAction MoveRight;
    public PlayerTwoAxisAction Move;

    public PlayerAction AimUp;
    public PlayerAction AimDown;
    public PlayerAction AimLeft;
    public PlayerAction AimRight;
    public PlayerTwoAxisAction Aim;

    public PlayerAction Fire;
    public PlayerAction Jump;
    public PlayerAction Dash;
    public PlayerAction Interact;
    public PlayerAction Taunt;
    public PlayerAction Taunt2;
    public PlayerAction Taunt3;
    public PlayerAction Taunt4;

    public PlayerAction Submit;
    public PlayerAction Cancel;
    public PlayerAction Start;

    private bool isKeyboard;

    /// <summary>
    /// The names "Submit", "Cancel", "Start", "Fire", "Aim …" and "Taunt2" to "Taunt4" are the ones
    /// KeyRebindMenu leaves out of the rebind list.
    /// </summary>
    public PlayerActions()
    {
        MoveUp = CreatePlayerAction("Move Up");
        MoveDown = CreatePlayerAction("Move Down");
        MoveLeft = CreatePlayerAction("Move Left");
        MoveRight = CreatePlayerAction("Move Right");
        Jump = CreatePlayerAction("Jump");
        Dash = CreatePlayerAction("Dash");
        Interact = CreatePlayerAction("Interact");
        Taunt = CreatePlayerAction("Taunt");
        Taunt2 = CreatePlayerAction("Taunt2");
        Taunt3 = CreatePlayerAction("Taunt3");
        Taunt4 = CreatePlayerAction("Taunt4");
        AimUp = CreatePlayerAction("Aim Up");
        AimDown = CreatePlayerAction("Aim Down");
        AimLeft = CreatePlayerAction("Aim Left");
        AimRight = CreatePlayerAction("Aim Right");
        Fire = CreatePlayerAction("Fire");
        Submit = CreatePlayerAction("Submit");
        Cancel = CreatePlayerAction("Cancel");
        Start = CreatePlayerAction("Start");

        Move = CreateTwoAxisPlayerAction(MoveLeft, MoveRight, MoveDown, MoveUp);
        Aim = CreateTwoAxisPlayerAction(AimLeft, AimRight, AimDown, AimUp);
    }

    /// <summary>
    /// Pad bindings: left stick moves, right stick aims (letting it go fires), A jumps and submits,
    /// B cancels, X interacts, the bumpers and left trigger dash, the d-pad taunts, Start is Start.
    /// </summary>
    public static PlayerActions CreateWithDefaultControllerBindings()
    {
        PlayerActions actions = new PlayerActions();

        actions.MoveUp.AddDefaultBinding(InputControlType.LeftStickUp);
        actions.MoveDown.AddDefaultBinding(InputControlType.LeftStickDown);
        actions.MoveLeft.AddDefaultBinding(InputControlType.LeftStickLeft);
        actions.MoveRight.AddDefaultBinding(InputControlType.LeftStickRight);

        actions.AimUp.AddDefaultBinding(InputControlType.RightStickUp);
        actions.AimDown.AddDefaultBinding(InputControlType.RightStickDown);
        actions.AimLeft.AddDefaultBinding(InputControlType.RightStickLeft);
        actions.AimRight.AddDefaultBinding(InputControlType.RightStickRight);

        // Shots leave when the aim stick is let go, so Fire is the aim stick itself.
        actions.Fire.AddDefaultBinding(InputControlType.RightStickUp);
        actions.Fire.AddDefaultBinding(InputControlType.RightStickDown);
        actions.Fire.AddDefaultBinding(InputControlType.RightStickLeft);
        actions.Fire.AddDefaultBinding(InputControlType.RightStickRight);

        actions.Jump.AddDefaultBinding(InputControlType.Action1);
        actions.Dash.AddDefaultBinding(InputControlType.LeftBumper);
        actions.Dash.AddDefaultBinding(InputControlType.RightBumper);
        actions.Dash.AddDefaultBinding(InputControlType.LeftTrigger);
        actions.Interact.AddDefaultBinding(InputControlType.Action3);

        actions.Taunt.AddDefaultBinding(InputControlType.DPadUp);
        actions.Taunt2.AddDefaultBinding(InputControlType.DPadRight);
        actions.Taunt3.AddDefaultBinding(InputControlType.DPadDown);
        actions.Taunt4.AddDefaultBinding(InputControlType.DPadLeft);

        actions.Submit.AddDefaultBinding(InputControlType.Action1);
        actions.Cancel.AddDefaultBinding(InputControlType.Action2);
        actions.Start.AddDefaultBinding(InputControlType.Command);

        return actions;
    }

    /// <summary>
    /// Keyboard bindings: WASD moves, the arrow keys aim (in play the mouse aims, see PlayerInput),
    /// the left mouse button fires, Space jumps and submits, Left Shift dashes, E interacts, 1 to 4
    /// taunt, Escape or Backspace cancels, Return is Start.
    /// </summary>
    public static PlayerActions CreateWithDefaultKeyboardBindings()
    {
        PlayerActions actions = new PlayerActions();
        actions.isKeyboard = true;

        actions.MoveUp.AddDefaultBinding(Key.W);
        actions.MoveDown.AddDefaultBinding(Key.S);
        actions.MoveLeft.AddDefaultBinding(Key.A);
        actions.MoveRight.AddDefaultBinding(Key.D);

        actions.AimUp.AddDefaultBinding(Key.UpArrow);
        actions.AimDown.AddDefaultBinding(Key.DownArrow);
        actions.AimLeft.AddDefaultBinding(Key.LeftArrow);
        actions.AimRight.AddDefaultBinding(Key.RightArrow);

        actions.Fire.AddDefaultBinding(Mouse.LeftButton);
        actions.Jump.AddDefaultBinding(Key.Space);
        actions.Dash.AddDefaultBinding(Key.LeftShift);
        actions.Interact.AddDefaultBinding(Key.E);

        actions.Taunt.AddDefaultBinding(Key.Key1);
        actions.Taunt2.AddDefaultBinding(Key.Key2);
        actions.Taunt3.AddDefaultBinding(Key.Key3);
        actions.Taunt4.AddDefaultBinding(Key.Key4);

        actions.Submit.AddDefaultBinding(Key.Space);
        actions.Cancel.AddDefaultBinding(Key.Escape);
        actions.Cancel.AddDefaultBinding(Key.Backspace);
        actions.Start.AddDefaultBinding(Key.Return);

        return actions;
    }

    /// <summary>
    /// True for the set made by CreateWithDefaultKeyboardBindings (the one keyboard player).
    /// </summary>
    public bool IsKeyboard()
    {
        return isKeyboard;
    }

    /// <summary>
    /// The name shown for an action in menus, e.g. "Move Up"; an empty string for no action.
    /// </summary>
    public static string GetActionName(PlayerAction action)
    {
        if (action == null)
            return string.Empty;

        return action.Name;
    }
}
