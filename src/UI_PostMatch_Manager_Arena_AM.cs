/*
 * Arena variant of the results manager for the arcade machine. It fixes the player count before
 * the base layout runs. When it starts, it charges each playing slot the credits for one game
 * through the machine link, if present.
 */
using UnityEngine;
using ArrowHeads;

public class UI_PostMatch_Manager_Arena_AM : UI_PostMatch_Manager
{
    private int numberOfPlayers;

    protected override void Awake()
    {
        // Must come before base.Awake, which lays out panels through the NumberOfPlayers override;
        // otherwise the count would still be 0 and no panels would show.
        GetNumberOfPlayers();
        base.Awake();
    }

    void Start()
    {
        SubtractCurrency();
    }

    protected override int NumberOfPlayers()
    {
        return numberOfPlayers;
    }

    void GetNumberOfPlayers()
    {
        numberOfPlayers = PlayerManager.numberOfPlayersPlaying;
    }

    void SubtractCurrency()
    {
        if (ArcadeMachineCommunication.instance)
        {
            for (int i = 0; i < PlayerManager.instance.PlayerSlots.Length; i++)
            {
                // Only slots with a linked player that is playing are charged, using the 1-based
                // slot number.
                if (PlayerManager.instance.PlayerSlots[i].m_ArrowHeadsPlayerLink && PlayerManager.instance.PlayerSlots[i].m_ArrowHeadsPlayerLink.isPlaying)
                {
                    ArcadeMachineCommunication.instance.SubtractFromPlayerPayment(i + 1, ArcadeBackendSettings.machineSettings.creditsPerGame);
                }
            }
        }
    }
}
