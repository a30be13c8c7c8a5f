/// <summary>
/// How the cabinet works out ticket payouts.
/// </summary>
public enum ArcadeMachinePayoutOptionsType
{
    // Saved as an int under "payout options type", the backend toggle cycles 0 and 1, and
    // ArcadeBackendDisplayDependingOnOptionType shows the display object at this index, so the
    // numbers are fixed.
    FixedPayout = 0,
    Custom = 1
}
