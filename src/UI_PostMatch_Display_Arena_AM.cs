/*
 * Arcade-machine arena panel that puts Currency first in the statistic order. It otherwise keeps
 * the parent's payout, achievements and badges. The content does not scroll between rows.
 */
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using ArrowHeads;

public class UI_PostMatch_Display_Arena_AM : UI_PostMatch_Display_Arena
{
    /// <summary>
    /// Same nine members as the parent's enum, reordered. The inherited GetLastStatisticIndex
    /// counts the parent's enum, and its 8 still fits this one.
    /// </summary>
    private enum Statistic
    {
        Currency,
        Kills,
        Deaths,
        Deflects,
        Accuracy,
        ArrowsFired,
        Doubles,
        Triples,
        Aces
    }

    protected override int GetStatistic(int _statistic)
    {
        Statistic _stat = (Statistic)_statistic;

        int r = 0;

        switch (_stat)
        {
            case Statistic.Kills:
                r = PlayerStats.GetPlayerKills((int)(m_PlayerColour) + 1);
                break;
            case Statistic.Deaths:
                r = PlayerStats.GetPlayerDeaths((int)(m_PlayerColour) + 1);
                break;
            case Statistic.Deflects:
                r = PlayerStats.GetPlayerDeflects((int)(m_PlayerColour) + 1);
                break;
            case Statistic.Accuracy:
                r = PlayerStats.GetPlayerAccuracy((int)(m_PlayerColour) + 1);
                break;
            case Statistic.ArrowsFired:
                r = PlayerStats.GetPlayerArrowsFired((int)(m_PlayerColour) + 1);
                break;
            case Statistic.Doubles:
                r = PlayerStats.GetPlayerDoubles((int)(m_PlayerColour) + 1);
                break;
            case Statistic.Triples:
                r = PlayerStats.GetPlayerTriples((int)(m_PlayerColour) + 1);
                break;
            case Statistic.Aces:
                r = PlayerStats.GetPlayerAces((int)(m_PlayerColour) + 1);
                break;
            case Statistic.Currency:
                // Index 0 here, so currency is the first row shown.
                r = PlayerStats.GetPlayerCurrency((int)(m_PlayerColour) + 1);
                break;
        }

        return r;
    }

    protected override void CheckForPageAdvancement(int lastStat)
    {
        // Only advances; contentScroll is not touched in this layout.
        if (m_CurrentStatistic.GetHashCode() < lastStat)
        {
            m_CurrentStatistic = (UI_PostMatch_Display.Statistic)(m_CurrentStatistic + 1);
        }
    }
}
