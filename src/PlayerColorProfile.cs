using UnityEngine;

/// <summary>
/// The colours, effects and UI sprites of one player number, applied by SetPlayerColors.
/// </summary>
[CreateAssetMenu(menuName = "Player Color Profile")]
public class PlayerColorProfile : ScriptableObject
{
    public Gradient aimLine;
    public Gradient aimLineFullyCharged;

    public GameObject playerSpawnEffect;
    public GameObject arrowShootParticles;
    public Color particleColor;

    public Sprite playerCircleBase;
    public Sprite playerCircleCharge;
    public Sprite playerReticleBase;
    public Sprite playerReticleCharged;

    /// <summary>
    /// Put on every swapped renderer while the player cannot be hurt.
    /// </summary>
    public Material Invulnerable;
}
