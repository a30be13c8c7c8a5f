using UnityEngine;

/// <summary>
/// Tints particle systems with a player number's colour; with no targets set, the particle systems
/// on this object are used.
/// </summary>
public class PlayerDependantParticleColorSwapper : MonoBehaviour, IPlayerColorDependant
{
    public ParticleSystem[] targetParticles;

    public Color player1Color = Color.red;
    public Color player2Color = Color.blue;
    public Color player3Color = Color.yellow;
    public Color player4Color = Color.green;

    /// <summary>A player number outside 1 to 4 changes nothing.</summary>
    public void ChangeColorBasedOnPlayerNumber(int playerNumber)
    {
        Color color;
        switch (playerNumber)
        {
            case 1: color = player1Color; break;
            case 2: color = player2Color; break;
            case 3: color = player3Color; break;
            case 4: color = player4Color; break;
            default: return;
        }

        if (targetParticles == null || targetParticles.Length == 0)
            targetParticles = GetComponents<ParticleSystem>();

        for (int i = 0; i < targetParticles.Length; i++)
        {
            if (targetParticles[i] != null)
                targetParticles[i].startColor = color;
        }
    }
}
