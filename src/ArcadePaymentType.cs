/// <summary>
/// What the cabinet takes as payment.
/// </summary>
public enum ArcadePaymentType
{
    // Saved as an int under "payment type", and the backend toggle cycles the values 0 to 3
    // (ArcadeBackendSettings), so the numbers are fixed.
    Bill = 0,
    Card = 1,
    Coin = 2,
    Token = 3
}
