/*
 * Lays out the post-match panels. Awake hides every display, then turns on one per playing player
 * and centres them for 1 to 3 players. It assigns each active panel a colour from the joined
 * players in Red, Blue, Yellow, Green order. Each LateUpdate it shows a ready-gated object only on
 * the master client once all playing players are ready.
 */
using UnityEngine;
using System.Collections.Generic;
using ArrowHeads;

public class UI_PostMatch_Manager : ChronosEffectedBehaviour
{
    public GameObject disableIfPlayersAreNotReady;
    /// <summary>
    /// Four slots, one per possible player; all must be assigned, because Initialize touches every
    /// entry.
    /// </summary>
    public UI_PostMatch_Display[] Displays = new UI_PostMatch_Display[4];

    protected virtual void Awake()
    {
        // Hiding all panels first means only the ones switched on below stay visible.
        Initialize();
        ActivatePlayerPanels();
    }

    protected void Initialize()
    {
        foreach (UI_PostMatch_Display PostMatchdisplay in Displays)
        {
            PostMatchdisplay.gameObject.SetActive(false);
        }
    }

    protected virtual void ActivatePlayerPanels()
    {
        List<UI_PostMatch_Display> displaysToActivate = new List<UI_PostMatch_Display>();
        // Filled in player-slot order, so colours are packed. Example: with players 1 and 3
        // playing, display 0 gets Red and display 1 gets Yellow.
        List<PlayerColour> PlayersInGame = new List<PlayerColour>();

        if (PlayerManager.player1IsPlaying)
        {
            PlayersInGame.Add(PlayerColour.Red);
        }
        if (PlayerManager.player2IsPlaying)
        {
            PlayersInGame.Add(PlayerColour.Blue);
        }
        if (PlayerManager.player3IsPlaying)
        {
            PlayersInGame.Add(PlayerColour.Yellow);
        }
        if (PlayerManager.player4IsPlaying)
        {
            PlayersInGame.Add(PlayerColour.Green);
        }

        // Takes the first N displays by array position. N comes from NumberOfPlayers, which
        // subclasses may replace with a cached count.
        for (int i = 0; i < NumberOfPlayers(); i++)
        {
            displaysToActivate.Add(Displays[i]);
            Displays[i].gameObject.SetActive(true);
        }

        // With four panels no branch runs, and the positions set in the scene are kept.
        if (displaysToActivate.Count == 3)
        {
            // Three panels sit 246 units apart with the middle one centred.
            displaysToActivate[0].GetComponent<RectTransform>().anchoredPosition = new Vector2(-246, 0);
            displaysToActivate[1].GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            displaysToActivate[2].GetComponent<RectTransform>().anchoredPosition = new Vector2(246, 0);
        }
        else if (displaysToActivate.Count == 2)
        {
            displaysToActivate[0].GetComponent<RectTransform>().anchoredPosition = new Vector2(-123, 0);
            displaysToActivate[1].GetComponent<RectTransform>().anchoredPosition = new Vector2(123, 0);
        }
        else if (displaysToActivate.Count == 1)
        {
            displaysToActivate[0].GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        }

        for (int i = 0; i < displaysToActivate.Count; i++)
        {
            displaysToActivate[i].gameObject.SetActive(true);
            // Set in the same call as activation, before Unity runs the panel's Start, so Start
            // sees the right colour. It needs at least as many joined colours as active displays.
            displaysToActivate[i].m_PlayerColour = PlayersInGame[i];
        }
    }

    protected virtual int NumberOfPlayers()
    {
        return PlayerManager.numberOfPlayersPlaying;
    }

    void LateUpdate()
    {
        if (disableIfPlayersAreNotReady)
        {
            // Runs every frame, so the object appears or disappears as players ready up or
            // unready.
            if (PlayerManager.instance.numberOfPlayersReady == PlayerManager.numberOfPlayersPlaying && PhotonNetwork.isMasterClient)
            {
                disableIfPlayersAreNotReady.SetActive(true);
            }
            else
            {
                disableIfPlayersAreNotReady.SetActive(false);
            }
        }
    }
}
