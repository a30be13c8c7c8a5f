/*
 * Shows one value from the ArcadeMachineCommunication singleton in a UI text and refreshes it each
 * frame; the inspector-set attribute chooses which value.
 */
using UnityEngine;
public class ArcadeMachineAtrributeDisplay : MonoBehaviour
{
    public enum Attribute
{
        DebugPlayer,
        Status,
        ArcadeBonus,
        ArenaBonus
}
    public UnityEngine.UI.Text targetText;
    public Attribute targetAttribute;

    void Update()
    {
        // Appending to an empty string turns numbers and enum values into their text form.
        string displayValue = string.Empty;

        switch (targetAttribute)
        {
            case Attribute.ArcadeBonus:

                displayValue += ArcadeMachineCommunication.instance.GetArcadeBonus();

                break;
            case Attribute.ArenaBonus:

                displayValue += ArcadeMachineCommunication.instance.GetTournamentBonus();

                break;
            case Attribute.DebugPlayer:

                displayValue += ArcadeMachineCommunication.instance.targetDebugPlayer;

                break;
            case Attribute.Status:

                // playerInput is indexed by targetDebugPlayer - 1, so player numbers start at 1
                // and a value of 0 would index -1.
                displayValue += ArcadeMachineCommunication.instance.playerInput[ArcadeMachineCommunication.instance.targetDebugPlayer - 1].playerStatus;

                break;
            default:
                break;

        }

        targetText.text = displayValue;
    }
}
