/*
 * Arena post-match panel for one player. On start it pays the player's match currency and checks a
 * few end-of-match achievements. It gives the base display nine arena statistics in a fixed order,
 * each read from PlayerStats with the 1-based player number. It also chooses the double and triple
 * badge sprites by colour. Stepping through statistics scrolls the content twice as later rows
 * appear.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;
using ArrowHeads;

public class UI_PostMatch_Display_Arena : UI_PostMatch_Display
{
    public Image m_DoubleBadge;
    public Image m_TripleBadge;

    /// <summary>
    /// Both lists are indexed by the colour's numeric value and need an entry per colour.
    /// </summary>
    public List<Sprite> DoubleBadges = new List<Sprite>();
    public List<Sprite> TripleBadges = new List<Sprite>();

    /// <summary>
    /// Member order is the display order; the base class passes these positions as ints.
    /// </summary>
    private enum Statistic
    {
        Kills,
        Deaths,
        Deflects,
        Accuracy,
        ArrowsFired,
        Doubles,
        Triples,
        Aces,
        Currency
    }

    protected override void Start()
    {
        base.Start();
        // The same value is shown later as the Currency row.
        GivePlayerCurrency(PlayerStats.GetPlayerCurrency((int)(m_PlayerColour) + 1));
        AchievementsCheck();
    }

    protected override void UpdateGameModeSprites()
    {
        m_DoubleBadge.sprite = DoubleBadges[(int)m_PlayerColour];
        m_TripleBadge.sprite = TripleBadges[(int)m_PlayerColour];
    }

    protected override int GetLastStatisticIndex()
    {
        int temp = 0;
        Array temparray = System.Enum.GetValues(typeof(Statistic));
        temp = temparray.Length - 1;
        // Nine members give a last index of 8.
        return temp;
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
                r = PlayerStats.GetPlayerCurrency((int)(m_PlayerColour) + 1);
                break;

        }

        return r;
    }

    protected override void CheckForPageAdvancement(int lastStat)
    {
        if (m_CurrentStatistic.GetHashCode() < lastStat)
        {
            m_CurrentStatistic = (UI_PostMatch_Display.Statistic)(m_CurrentStatistic + 1);
        }

        // Checked in sequence: indices 5 to 7 give scroll 1, and index 8 ends on scroll 2.
        if (m_CurrentStatistic.GetHashCode() > 4 && contentScroll != 1)
        {
            contentScroll = 1;
        }
        if (m_CurrentStatistic.GetHashCode() > 7 && contentScroll != 2)
        {
            contentScroll = 2;
        }
    }

    /// <summary>
    /// Achievement names are passed as string keys, so they must match the tracker's names exactly.
    /// </summary>
    private void AchievementsCheck()
    {
        // Sent for every player whatever their place; the tracker receives the value through its
        // max-submission call.
        AchievementDataTracker.SubmitStatMax((int)(m_PlayerColour) + 1, "Most Arrows Shot in One Match", PlayerStats.GetPlayerArrowsFired((int)(m_PlayerColour) + 1));
    
        // Only the first-placed player gets the accuracy submission and the two achievements
        // inside.
        if (GetPlace() == 1)
        {
            AchievementDataTracker.SubmitStatMax((int)(m_PlayerColour) + 1, "Best Accuracy In One Match", (PlayerStats.GetPlayerAccuracy((int)(m_PlayerColour) + 1) ));
            // Fires when the accuracy value is 5 or less.
            if (PlayerStats.GetPlayerAccuracy((int)(m_PlayerColour) + 1) <= 5)
            {
                AchievementDataTracker.ActivateAchievement((int)(m_PlayerColour) + 1, "Imperial Aim");
            }
            if(PlayerStats.GetPlayerDeaths((int)(m_PlayerColour) + 1) == 0)
            {
                AchievementDataTracker.ActivateAchievement((int)(m_PlayerColour) + 1, "GG EZ");
            }
        }
        // Checked for any place. Example: 10 deaths and 0 kills qualify, but 10 deaths and 1 kill
        // do not.
        if(PlayerStats.GetPlayerDeaths((int)(m_PlayerColour) + 1) >= 10 && PlayerStats.GetPlayerKills((int)(m_PlayerColour) + 1) == 0)
        {
            AchievementDataTracker.ActivateAchievement((int)(m_PlayerColour) + 1, "That's Embarrassing...");
        }
    }
}
