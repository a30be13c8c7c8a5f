/*
 * Debug panel hooks for the arcade machine link. While enabled, it lends its text fields and
 * transforms to the ArcadeMachineCommunication singleton for debug output. Its public methods
 * cycle the debug target player, the bonus percentages and the player status, or grant tickets, by
 * calling into that singleton.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArcadeMachineDebugFunctions : MonoBehaviour
{
    public Text frameDataInput;
    public Text frameDataOutput;
    public Text playerInfo;
    public Transform debugMoveObject;
    
    public Transform debugAimObject;

    private void OnEnable() {
        ArcadeMachineCommunication.instance.debugTextIN = frameDataInput;
        ArcadeMachineCommunication.instance.debugTextOUT = frameDataOutput;
        ArcadeMachineCommunication.instance.debugTextPlayer = playerInfo;
        ArcadeMachineCommunication.instance.debugRotationMove = debugMoveObject;
        ArcadeMachineCommunication.instance.debugRotationAim = debugAimObject;
    }
    /// <summary>
    /// Clears every reference handed over in OnEnable, so the singleton no longer points at this
    /// object's UI once it is disabled.
    /// </summary>
    private void OnDisable() {
        ArcadeMachineCommunication.instance.debugTextIN = null;
        ArcadeMachineCommunication.instance.debugTextOUT = null;
        ArcadeMachineCommunication.instance.debugTextPlayer = null;
        ArcadeMachineCommunication.instance.debugRotationMove = null;
        ArcadeMachineCommunication.instance.debugRotationAim = null;
    }

    /// <summary>
    /// Cycles the target through 1 to 4; the step after 4 wraps to 1.
    /// </summary>
    public void IterateTargetPlayer() {
        int targetPlayers = ArcadeMachineCommunication.instance.targetDebugPlayer;
        targetPlayers++;
        if (targetPlayers > 4) {
            targetPlayers = 1;
        }
        ArcadeMachineCommunication.instance.targetDebugPlayer = targetPlayers;
    }
    public void GiveTickets(int amount) {
        ArcadeMachineCommunication.instance.GivePlayerTickets(amount);
    }
    int arcadeBonus = 0;
    int arenaBonus = 0;
    /// <summary>
    /// Steps the bonus by 10 through 0 to 100 and sends it. The first call sends 10, and from 100
    /// the sum 110 wraps to 0. The arena counter below works the same way.
    /// </summary>
    public void IterateArcadeBonus() {
        arcadeBonus += 10;
        if (arcadeBonus > 100) {
            arcadeBonus = 0;
        }
        ArcadeMachineCommunication.instance.SetArcadeBonus(arcadeBonus);
    }
    public void IterateArenaBonus() {
        arenaBonus += 10;
        if (arenaBonus > 100) {
            arenaBonus = 0;
        }
        ArcadeMachineCommunication.instance.SetTournamentBonus(arenaBonus);
    }
    /// <summary>
    /// The target is 1-based, so the status is read at index target-1. The value is stepped and
    /// anything above 5 wraps to 1, so 5 gives 1. SetStatus takes the 1-based player number.
    /// </summary>
    public void IteratePlayerStatus() {
        int status = (int)ArcadeMachineCommunication.instance.playerInput[ArcadeMachineCommunication.instance.targetDebugPlayer-1].playerStatus;
        status++;
        if (status > 5) {
            status = 1;
        }
        ArcadeMachineCommunication.instance.SetStatus(ArcadeMachineCommunication.instance.targetDebugPlayer, status);
    }
}
