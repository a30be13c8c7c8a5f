/// <summary>
/// The player actions an EventOnActionPressed can listen for.
/// </summary>
public enum GameplayActions
{
    AimAndShoot,
    Cancel,
    Confirm,
    Dash,
    Interact,
    Jump,
    Menu,
    Move,
    Taunt
}
