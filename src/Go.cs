/*
 * Marks the start of play. On entering the state it swaps the pre-round "ready" text for "go",
 * plays the commentator's go line, asks each linked player to connect to its character, unpauses
 * the Players clock and sets GameFlow.mapStarted. Exiting hides both texts.
 */
using UnityEngine;
using Chronos;

public class Go : StateMachineBehaviour {

    GlobalClock players;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        players = Timekeeper.instance.Clock("Players");

        CanvasPreRound.instance.go.SetActive(true);
        CanvasPreRound.instance.ready.SetActive(false);

        AudioCalloutManager.instance.PlayCommentator("event:/Commentator/Ready Go/Go");

        foreach(PlayerSlot ps in PlayerManager.instance.PlayerSlots) {
            if(ps.m_ArrowHeadsPlayerLink != null) {
                ps.m_ArrowHeadsPlayerLink.RequestConnectToCharacter();
            }
        }

        players.paused = false;
        GameFlow.mapStarted = true;
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        CanvasPreRound.instance.go.SetActive(false);
        CanvasPreRound.instance.ready.SetActive(false);
    }
}
