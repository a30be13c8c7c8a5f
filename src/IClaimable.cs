/// <summary>
/// A spawned object that is credited to the player who caused it.
/// </summary>
public interface IClaimable
{
    void Claim(int playerNumber);
}
