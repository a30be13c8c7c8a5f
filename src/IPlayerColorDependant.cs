/// <summary>
/// Something that takes on the colour of a player, by player number 1 to 4.
/// </summary>
public interface IPlayerColorDependant
{
    void ChangeColorBasedOnPlayerNumber(int playerNumber);
}
