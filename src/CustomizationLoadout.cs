/// <summary>
/// The skin, bow and arrow that a customization code stands for; a field is null when its ID was
/// not found.
/// </summary>
public class CustomizationLoadout
{
    public CharacterSkin characterSkin;
    public CharacterBow characterBow;
    public CharacterArrow characterArrow;
}
