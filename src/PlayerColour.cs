/// <summary>
/// Player colours. The value is the player slot index (player number minus one): callers cast
/// slot indexes to it and use (int) or GetHashCode() as an index, so the numbers are fixed.
/// </summary>
public enum PlayerColour
{
    Red = 0,
    Blue = 1,
    Yellow = 2,
    Green = 3
}
