using UnityEngine;

//Information to instatiate a new character
[CreateAssetMenu(menuName = "Customizables/Skin")]
[System.Serializable]
public class CharacterSkin : ScriptableObject
{
    /// <summary>
    /// The rig used to build this skin's character, paired with its ragdoll.
    /// </summary>
    public CharacterMap baseCharacter;
    public GameObject ragdollPrefab;
}
