/// <summary>
/// The cabinet's aim assist strength.
/// </summary>
public enum ArcadeMachinePlayerAssistAmount
{
    // Saved as an int under "aim assist", and the backend toggle cycles the values 0 to 2
    // (ArcadeBackendSettings), so the numbers are fixed.
    Low = 0,
    Medium = 1,
    High = 2
}
