using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The icon shown over a player or in the arcade notice when a power-up is given.
/// </summary>
public class PowerUpDisplay : MonoBehaviour
{
    public Image powerUpImageDisplay;

    /// <summary>One sprite per power-up, in PowerUpType order from BearTrap (1) on.</summary>
    public Sprite[] powerUpSprites;

    /// <summary>
    /// Shows the power-up's sprite; None hides the icon, and a type with no sprite keeps the last one.
    /// </summary>
    public void UpdateDisplay(PowerUpType type)
    {
        if (powerUpImageDisplay == null)
            return;

        if (type == PowerUpType.None)
        {
            powerUpImageDisplay.gameObject.SetActive(false);
            return;
        }

        int index = (int)type - 1;
        if (powerUpSprites != null && index < powerUpSprites.Length && powerUpSprites[index] != null)
            powerUpImageDisplay.sprite = powerUpSprites[index];
    }
}
