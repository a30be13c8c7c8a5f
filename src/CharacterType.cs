/// <summary>
/// The kind of bird a character is, for its sounds.
/// </summary>
public enum CharacterType
{
    Bird,
    Hawk,
    Crow,
    Penguin,
    Cardinal,
    Owl
}
