using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds arrow prefabs per player colour for the flying arrow, the rig and the quiver.
/// </summary>
[CreateAssetMenu(menuName = "Customizables/Arrow")]
public class CharacterArrow : ScriptableObject
{
    public CharacterArrowType arrowType;

    // Base arrow prefab for enemy
    [HideInInspector] public GameObject arrowPrefab;

    // Colors of arrouws
    [HideInInspector] public GameObject redPrefab;
    [HideInInspector] public GameObject bluePrefab;
    [HideInInspector] public GameObject yellowPrefab;
    [HideInInspector] public GameObject greenPrefab;

    // The arrows that are attached to the rig of the player
    [HideInInspector] public GameObject redPrefab_OnRig;
    [HideInInspector] public GameObject bluePrefab_OnRig;
    [HideInInspector] public GameObject yellowPrefab_OnRig;
    [HideInInspector] public GameObject greenPrefab_OnRig;
    
    // The arrows that are in the quiver of the player
    [HideInInspector] public GameObject redPrefab_InQuiver;
    [HideInInspector] public GameObject bluePrefab_InQuiver;
    [HideInInspector] public GameObject yellowPrefab_InQuiver;
    [HideInInspector] public GameObject greenPrefab_InQuiver;

    // What arrow type
    public enum CharacterArrowType
    {
        Player,
        Enemy,
        StandardPlayerArrow
    }

    // Gets the full arrow prefab
    public GameObject GetPrefab(int playerNumber)
    {
        // For standard player arrow
        if(arrowType == CharacterArrowType.Player || arrowType == CharacterArrowType.StandardPlayerArrow)
        {
            // Return the correct colored arrow
            if (playerNumber - 1 == 0)
            {
                return redPrefab;
            }
            else if (playerNumber - 1 == 1)
            {
                return bluePrefab;
            }
            else if (playerNumber - 1 == 3)
            {
                return greenPrefab;
            }
            else if (playerNumber - 1 == 2)
            {
                return yellowPrefab;
            }
            else
            {
                Debug.LogError("Invalid Player Number (Do you want to switch to a single arrow type?)");
                return null;
            }
        }
        else
            // Return basic arrow
            return arrowPrefab;
    }
    
    // Gets the full arrow prefab
    public GameObject GetPrefab()
    {
        // This passes 0, which player-type arrows reject with null; only types outside the colour
        // check get a prefab.
        return GetPrefab(0);
    }

    // The arrows that are attached to the rig of the player
    public GameObject GetPrefab_OnRig(int playerNumber)
    {
        // If this player has a custom arrow
        if(arrowType == CharacterArrowType.StandardPlayerArrow)
        {
            // Return the correct colored arrow
            if (playerNumber - 1 == 0)
            {
                return redPrefab_OnRig;
            }
            else if (playerNumber - 1 == 1)
            {
                return bluePrefab_OnRig;
            }
            else if (playerNumber - 1 == 3)
            {
                return greenPrefab_OnRig;
            }
            else if (playerNumber - 1 == 2)
            {
                return yellowPrefab_OnRig;
            }
            else
            {
                Debug.LogError("Invalid Player Number (Do you want to switch to a enemy arrow type?)");
                return null;
            }
        }

        Debug.LogError("Try Switching to Standard Player Arrow");
        return null;
    }

    // The arrows that are attached to the quiver of the player
    public GameObject GetPrefab_InQuiver(int playerNumber)
    {
        // If this player has a custom arrow
        if (arrowType == CharacterArrowType.StandardPlayerArrow)
        {
            // Return the correct colored arrow
            if (playerNumber - 1 == 0)
            {
                // Quiver falls back to the rig arrow of the same colour when none is set.
                if (redPrefab_InQuiver != null)
                    return redPrefab_InQuiver;
                else
                    return redPrefab_OnRig;
            }
            else if (playerNumber - 1 == 1)
            {
                if (bluePrefab_InQuiver != null)
                    return bluePrefab_InQuiver;
                else
                    return bluePrefab_OnRig;
            }
            else if (playerNumber - 1 == 3)
            {
                if (greenPrefab_InQuiver != null)
                    return greenPrefab_InQuiver;
                else
                    return greenPrefab_OnRig;
            }
            else if (playerNumber - 1 == 2)
            {
                if (yellowPrefab_InQuiver != null)
                    return yellowPrefab_InQuiver;
                else
                    return yellowPrefab_OnRig;
            }
            else
            {
                Debug.LogError("Invalid Player Number (Do you want to switch to a enemy arrow type?)");
                return null;
            }
        }

        Debug.LogError("Try Switching to Standard Player Arrow");
        return null;
    }
}
