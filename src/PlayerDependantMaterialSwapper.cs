using UnityEngine;

/// <summary>
/// Gives groups of renderers the materials of a player number: group i gets entry i of that
/// player's materials. SetPlayerColors also reads the groups to put the invulnerable material on.
/// </summary>
public class PlayerDependantMaterialSwapper : MonoBehaviour, IPlayerColorDependant
{
    public MaterialSwapDefinition[] materialSwapDefinitions;

    public Material[] player1Materials;
    public Material[] player2Materials;
    public Material[] player3Materials;
    public Material[] player4Materials;

    /// <summary>A player number outside 1 to 4 changes nothing.</summary>
    public void ChangeColorBasedOnPlayerNumber(int playerNumber)
    {
        Material[] materials = null;
        switch (playerNumber)
        {
            case 1: materials = player1Materials; break;
            case 2: materials = player2Materials; break;
            case 3: materials = player3Materials; break;
            case 4: materials = player4Materials; break;
        }

        if (materials == null || materialSwapDefinitions == null)
            return;

        for (int i = 0; i < materialSwapDefinitions.Length && i < materials.Length; i++)
        {
            Renderer[] renderers = materialSwapDefinitions[i].targetRenderers;
            if (materials[i] == null || renderers == null)
                continue;

            for (int j = 0; j < renderers.Length; j++)
            {
                if (renderers[j] != null)
                    renderers[j].material = materials[i];
            }
        }
    }
}
