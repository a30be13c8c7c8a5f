/// <summary>
/// Which pad's button prompts are shown.
/// </summary>
public enum ControllerDisplayType
{
    // Saved as an int under "controllerDisplay" (ArrowheadsOptionsData), so the numbers must stay
    // as they are; 0 is the PC default.
    Xbox360 = 0,
    XboxOne = 1,
    Playstation4 = 2
}
