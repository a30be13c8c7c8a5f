/*
 * Works out how many tickets each player seat earns at the end of an arcade game and keeps a saved
 * currency bonus pool. GetCurencyRewards uses a fixed pot split by score share when the backend
 * payout type is FixedPayout, and otherwise converts each score directly into tickets. In fixed
 * payout mode a fraction of the pot is held back, and AddToCurrencyPool adds that same fraction to
 * the persisted "currency bonus" integer. ClearArcadeBonus resets that integer to zero.
 */
using UnityEngine;

public class ArcadeCurrencyRewards : MonoBehaviour
{
    public static int currencyBonus = 500;
    public static int fixedPayout_minimumCurrencyBonus = 100;
    static float fixedPayout_reservePercentageForCurrencyBonus = .1f; //set this so it's never uner the minium amount to get a currency bonus

    static PersistantData.DataAction LoadedCurrencyBonusData;
    static PersistantData.DataAction ClearCurrencyBonusData;

    public static float[] GetCurencyRewards(int numberOfPlayersPlaying)
    {
        if (ArcadeBackendSettings.payoutSettings.payoutOptionsType == ArcadeMachinePayoutOptionsType.FixedPayout)
            return FixedPayout(numberOfPlayersPlaying);
        return CustomSettings();
    }

    /// <summary>
    /// Tickets come from score times the conversion rate plus bonus tickets, raised to mercyTickets
    /// if lower. For example, a score of 200 at a rate of 0.5 with 10 bonus tickets gives 110.
    /// </summary>
    static float[] CustomSettings()
    {
        float[] tickets = new float[ArcadeScoreKeeper.playerPerformanceProfiles.Length];

        for (int i = 0; i < tickets.Length; i++)
        {
            tickets[i] = (ArcadeScoreKeeper.playerPerformanceProfiles[i].BaseScore) * ArcadeScoreKeeper.ticketConversionRate + ArcadeScoreKeeper.playerPerformanceProfiles[i].bonusTickets; //add bonus score
            if (tickets[i] < ArcadeBackendSettings.payoutSettings.mercyTickets)
                tickets[i] = ArcadeBackendSettings.payoutSettings.mercyTickets; //player gets mercy...
        }

        return tickets;
    }

    static float[] FixedPayout(int numberOfPlayersPlaying)
    {
        float[] tickets = new float[ArcadeScoreKeeper.playerPerformanceProfiles.Length];

        float totalPayoutInTickets = ArcadeBackendSettings.payoutSettings.TicketsPerPlayer() * numberOfPlayersPlaying;
        // With 25 tickets per player and 2 players, the pot is 50, and 5 is held back, which
        // leaves 45.
        totalPayoutInTickets = totalPayoutInTickets - (totalPayoutInTickets * fixedPayout_reservePercentageForCurrencyBonus);//move it to the currency bonus pool

        // Only seats flagged as playing count, so idle seats do not dilute the shares. This
        // assumes the profile array has at least four entries.
        float totalScore = 0;
        if (PlayerManager.player1IsPlaying)
            totalScore += ArcadeScoreKeeper.playerPerformanceProfiles[0].BaseScore;
        if (PlayerManager.player2IsPlaying)
            totalScore += ArcadeScoreKeeper.playerPerformanceProfiles[1].BaseScore;
        if (PlayerManager.player3IsPlaying)
            totalScore += ArcadeScoreKeeper.playerPerformanceProfiles[2].BaseScore;
        if (PlayerManager.player4IsPlaying)
            totalScore += ArcadeScoreKeeper.playerPerformanceProfiles[3].BaseScore;

        for (int i = 0; i < tickets.Length; i++)
        {
            float percentageOfTotalScore = 0;

            // If every playing score is zero, every share stays 0 and each playing seat falls
            // through to mercy tickets.
            if (totalScore > 0)
                percentageOfTotalScore = ArcadeScoreKeeper.playerPerformanceProfiles[i].BaseScore / totalScore;

            if ((i == 0 && PlayerManager.player1IsPlaying) || (i == 1 && PlayerManager.player2IsPlaying) || (i == 2 && PlayerManager.player3IsPlaying) || (i == 3 && PlayerManager.player4IsPlaying))
            {
                // With 45 tickets and a 300 of 400 score share, this seat gets 33.75.
                tickets[i] = totalPayoutInTickets * percentageOfTotalScore;
                if (tickets[i] == 0)  //mercy currency so everyone gets something
                {
                    int ticketsToAdd = ArcadeBackendSettings.payoutSettings.mercyTickets;
                    tickets[i] = ticketsToAdd;
                }
            }
            else
                tickets[i] = 0;
        }

        return tickets;
    }

    static int LoadPool()
    {
        int poolAmount = 0;
        PersistantData.GameData_GetInt("currency bonus", ref poolAmount);
        return poolAmount;
    }

    public static void AddToCurrencyPool(int numberOfPlayersPlaying)
    {
        int poolAmount = LoadPool();
        // This is the same reserve fraction that FixedPayout withholds. The int cast truncates, so
        // 2 players at 25 tickets each add 5.
        poolAmount += (int)(ArcadeBackendSettings.payoutSettings.TicketsPerPlayer() * numberOfPlayersPlaying * fixedPayout_reservePercentageForCurrencyBonus);

        PersistantData.GameData_StoreInt("currency bonus", poolAmount);
        PersistantData.SaveGameData(GameDataSaved);
    }

    /// <summary>
    /// This is an empty completion callback for SaveGameData.
    /// </summary>
    static void GameDataSaved()
    {
    }

    public static int ArcadeBonus()
    {
        // This returns the static currencyBonus value, not the saved pool.
        return currencyBonus;
    }

    public static void ClearArcadeBonus()
    {
        LoadPool();

        PersistantData.GameData_StoreInt("currency bonus", 0);
        PersistantData.SaveGameData(GameDataSaved);
    }
}
