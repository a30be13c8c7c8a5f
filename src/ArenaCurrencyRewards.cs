/*
 * Computes arena ticket payouts from a pool chosen by player count and a fixed share for each
 * finishing place. Players tied on a place pool the shares of the places they jointly occupy and
 * split them evenly. The pools can be replaced by arcade-machine backend settings each time a pool
 * is read.
 */
using UnityEngine;

public class ArenaCurrencyRewards : MonoBehaviour
{
    /// <summary>
    /// These are static and public, so values written by SetArcadeMachineBackendSettings persist
    /// for the rest of the session.
    /// </summary>
    public static float rewardPool_2player = 60f;
    public static float rewardPool_3player = 80f;
    public static float rewardPool_4player = 100f;

    public static float firstPlacePercentage = .75f;
    public static float secondPlacePercentage = .5f;
    public static float thirdPlacePercentage = .25f;
    public static float fourthPlacePercentage = .15f;

    /// <summary>
    /// place is 1-based, and the shares of places left empty move up. With 2 players (pool 60),
    /// first gets 45+9=54 and second gets 30+15=45. With 3 players (pool 80), first gets 60+12=72.
    /// With 4 players (pool 100), the places get 75, 50, 25 and 15. Any place outside 1–4 logs an
    /// error and earns 0.
    /// </summary>
    public static float GetTicketsEarned(int place, int numberOfplayersPlaying)
    {
        float tickets = 0;

        switch (place)
        {
            case 1:
                tickets = GetRewardPool(numberOfplayersPlaying) * firstPlacePercentage;

                if (numberOfplayersPlaying < 4)
                    tickets += GetRewardPool(numberOfplayersPlaying) * fourthPlacePercentage;
                return tickets;
            case 2:
                tickets = GetRewardPool(numberOfplayersPlaying) * secondPlacePercentage;

                if (numberOfplayersPlaying < 3)
                    tickets += GetRewardPool(numberOfplayersPlaying) * thirdPlacePercentage;
                return tickets;
            case 3:
                return GetRewardPool(numberOfplayersPlaying) * thirdPlacePercentage;
            case 4:
                return GetRewardPool(numberOfplayersPlaying) * fourthPlacePercentage;
            default:
                Debug.LogError("Place number " + place + " does not exist");
                return 0;
        }
    }

    /// <summary>
    /// allPlayerPlaces holds 0-based places. Each extra tied player adds the next place's reward,
    /// capped at the fourth place, and the total is divided by the tie count. For example, two
    /// players both at place 0 in a 2-player game each get (54+45)/2 = 49.5.
    /// </summary>
    public static float GetTicketsEarned(int playerIndex, int[] allPlayerPlaces, int numberOfPlayersPlaying)
    {
        float tickets = GetTicketsEarned(allPlayerPlaces[playerIndex] + 1, numberOfPlayersPlaying);

        int numberOfIdenticalPlaces = 0;

        int position = allPlayerPlaces[playerIndex];

        for (int i = 0; i < allPlayerPlaces.Length; i++)
        {
            if (allPlayerPlaces[i] == allPlayerPlaces[playerIndex])
            {
                numberOfIdenticalPlaces++;
                if (numberOfIdenticalPlaces > 1)
                {
                    position++;
                    if (position <= 3)
                    {
                        tickets += GetTicketsEarned(position + 1, numberOfPlayersPlaying);
                    }
                }
            }
        }

        // The loop always counts playerIndex itself, so the count here is at least 1.
        if (numberOfIdenticalPlaces > 0)
        {
            tickets /= numberOfIdenticalPlaces;
        }

        return tickets;
    }

    /// <summary>
    /// Refreshes the pools before choosing one. More than 3 players uses the 4-player pool (so 5
    /// players still get 100), and 2 or fewer use the 2-player pool.
    /// </summary>
    public static float GetRewardPool(int playersPlaying)
    {
        SetArcadeMachineBackendSettings();
        if (playersPlaying > 3)
            return rewardPool_4player;
        if (playersPlaying > 2)
            return rewardPool_3player;
        return rewardPool_2player;
    }

    public static void SetArcadeMachineBackendSettings()
    {
        if (GameFlow.animator.GetBool("isArcadeMachine"))
        {
            rewardPool_2player = ArcadeBackendSettings.payoutSettings.jackpot2p;
            rewardPool_3player = ArcadeBackendSettings.payoutSettings.jackpot3p;
            rewardPool_4player = ArcadeBackendSettings.payoutSettings.jackpot4p;
        }
    }
}
