/// <summary>
/// Something that reacts when a flopping player lands on it.
/// </summary>
public interface IFlopHitable
{
    void FlopHit(PlayerFlopController floppedBy);
}
