/// <summary>
/// What the cabinet does with tickets it could not pay out.
/// </summary>
public enum OutOfTicketsHandlingMethod
{
    // Saved as an int under "out of tickets" (ArcadeBackendSettings), so the numbers are fixed.
    Discard = 0,
    Save = 1
}
