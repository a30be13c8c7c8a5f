using UnityEngine;

/// <summary>
/// The character model beside a player's customization panel: wears the selected loadout in the
/// player's colour and turns with the player's aim input.
/// </summary>
public class CustomizationUI_CharacterPreview : MonoBehaviour
{
    public CustomizationApplication previewCharacter;
    /// <summary>Degrees a second at full aim input.</summary>
    public float rotationSpeed = 180f;

    public void UpdateCharacterPreview(int customizationCode, PlayerColour playerColour)
    {
        if (previewCharacter == null)
            previewCharacter = GetComponentInChildren<CustomizationApplication>();
        if (previewCharacter == null)
            return;

        // Player numbers are 1-based, colours 0-based.
        previewCharacter.ApplyCustomization(customizationCode, (int)playerColour + 1);
    }

    /// <summary>Turns the model about its up axis, input -1 to 1.</summary>
    public void Rotate(float input)
    {
        Transform target = previewCharacter != null ? previewCharacter.transform : transform;
        target.Rotate(Vector3.up, -input * rotationSpeed * Time.deltaTime);
    }
}
