/*
 * Arcade-machine variant of the arcade post-match panel. It reorders the statistics so Currency
 * comes first and drops several rows. It takes the Currency value from a per-player-count reward
 * table. After the inherited coin payout it sends that value as tickets to the machine link, if
 * one exists. The badge sprite is left alone and the content never scrolls.
 */
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;
using ArrowHeads;

public class UI_PostMatch_Display_Arcade_AM : UI_PostMatch_Display_Arcade
{
    /// <summary>
    /// Hides the parent's enum inside this class, so indices 0 to 5 now mean these rows. The
    /// inherited counter still gets its target when the Kills row is read.
    /// </summary>
    private enum Statistic
    {
        Currency,
        Kills,
        LongestStreak,
        MultiplierPoints,
        PowerPebbles,
        Saviours
    }

    private enum ScoreModificationType
    {
        Multiplier,
        Addition,
        AddMultiply,
        NoEffect
    }

    protected override void Start()
    {
        // The parent's Start runs first and pays coins from the score keeper; tickets are sent
        // after that.
        base.Start();
        GiveTickets();
    }

    private void GiveTickets()
    {
        // Without a machine link no tickets are sent, and the panel still shows its statistics.
        if (ArcadeMachineCommunication.instance)
        {
            // Player number is 1-based; the amount is the Currency row, index 0.
            ArcadeMachineCommunication.instance.GivePlayerTickets((int)(m_PlayerColour) + 1, GetStatistic((int)Statistic.Currency));
        }
    }

    /// <summary>
    /// Empty so the parent's lives badge is not changed.
    /// </summary>
    protected override void UpdateGameModeSprites()
    {
    }

    protected override int GetLastStatisticIndex()
    {
        int temp = 0;
        Array temparray = System.Enum.GetValues(typeof(Statistic));
        // Six members give a last index of 5.
        temp = temparray.Length - 1;
        return temp;
    }

    protected override int GetStatistic(int _statistic)
    {
        Statistic _stat = (Statistic)_statistic;

        int r = 0;

        switch (_stat)
        {
            case Statistic.Kills:
                r = ArcadeScoreKeeper.playerPerformanceProfiles[m_PlayerColour.GetHashCode()].Kills;
                totalScore = PlayerStats.GetPlayerBaseScore((int)(m_PlayerColour) +1);
                break;
            case Statistic.LongestStreak:
                r = PlayerStats.GetPlayerLongestStreak((int)(m_PlayerColour) + 1);
                break;
            case Statistic.MultiplierPoints:
                r = PlayerStats.GetPlayerMultiplierPoints((int)(m_PlayerColour) + 1);
                break;
            case Statistic.PowerPebbles:
                r = PlayerStats.GetPlayerPowerPebbles((int)(m_PlayerColour) + 1);
                break;
            case Statistic.Saviours:
                r = PlayerStats.GetPlayerSaviours((int)(m_PlayerColour) + 1);
                break;
            case Statistic.Currency:
                // The reward list is looked up by how many players are playing and then indexed by
                // colour value. The float entry is truncated to int.
                r = (int)ArcadeCurrencyRewards.GetCurencyRewards(PlayerManager.numberOfPlayersPlaying)[m_PlayerColour.GetHashCode()];
                break;
        }

        return r;
    }

    protected override void CheckForPageAdvancement(int lastStat)
    {
        // Only advances; this layout keeps contentScroll where it is.
        if (m_CurrentStatistic.GetHashCode() < lastStat)
        {
            m_CurrentStatistic = (UI_PostMatch_Display.Statistic)(m_CurrentStatistic + 1);
        }
    }
}
