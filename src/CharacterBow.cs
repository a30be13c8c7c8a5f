using UnityEngine;


/// <summary>
/// Bow data used by the bow string drawers and the pick-up prefab.
/// </summary>
public class CharacterBow : MonoBehaviour {

    //Bow name
    public string bowName;
    
    //Renders our bow string
    public RenderLineToTransform[] bowStringDrawers;

    //Point where we draw our bow string when it's not pulled back
    public Transform bowStringNeutralPoint;

    //Bow prefab for rigidbody picking up
    public GameObject rigidbodyBowPrefab;
}
