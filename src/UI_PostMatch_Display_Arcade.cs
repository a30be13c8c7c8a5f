/*
 * Arcade post-match panel for one player. It pays the player's coins when it starts and animates a
 * total-score counter toward the player's base score. It supplies the base display with ten arcade
 * statistics in a fixed order. The Kills statistic loads the base score into totalScore, and the
 * counter in Update then eases from 0 up to that value and punches the text when it lands. Each
 * step through the statistics also moves contentScroll down as later rows come into view.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;
using ArrowHeads;

public class UI_PostMatch_Display_Arcade : UI_PostMatch_Display
{
    public Text m_TotalScore;

    /// <summary>
    /// Value the counter heads toward; it stays 0 until GetStatistic is asked for Kills, so the
    /// counter sits at 0 until then.
    /// </summary>
    protected float totalScore = 0;

    private int totalScoreTarget = 0;
    private float totalScoreCurrent = 0f;
    /// <summary>
    /// Interpolation factor fed to Mathf.Lerp. It only grows and is never reset, so once it passes
    /// 1 (Lerp clamps it) any later change to totalScore shows at once.
    /// </summary>
    private float totalScoreLerpPercentage = 0f;

    /// <summary>
    /// Set while the shown value differs from the target, so the punch plays once per arrival
    /// instead of every frame.
    /// </summary>
    private bool needPunch = false;

    public Image m_LivesRemainingBadge;

    /// <summary>
    /// One sprite per player colour, indexed by the colour's numeric value, so it needs an entry
    /// for every colour that can play.
    /// </summary>
    public List<Sprite> LivesRemainingBadges = new List<Sprite>();

    /// <summary>
    /// Member order is the order the statistics are shown in; the base class passes these positions
    /// to GetStatistic as plain ints.
    /// </summary>
    private enum Statistic
    {
        Kills,
        LongestStreak,
        MultiplierPoints,
        ArrowsFired,
        Accuracy,
        PowerPebbles,
        Saviours,
        TimeBonus,
        LivesRemaining,
        Currency
    }

    protected override void Start()
    {
        base.Start();
        m_TotalScore.text = totalScore.ToString();

        // Profiles are indexed 0-based by colour, and the enum's hash code is its numeric value.
        // Example: BaseScore 1000 at a rate of 0.05 gives (int)50.0 = 50, plus 3 bonus tickets,
        // for 53 coins. The cast truncates before the bonus is added.
        int amountOfCoinsToGive = (int)(ArcadeScoreKeeper.playerPerformanceProfiles[
            m_PlayerColour.GetHashCode()].BaseScore * ArcadeScoreKeeper.ticketConversionRate) 
            + ArcadeScoreKeeper.playerPerformanceProfiles[
                m_PlayerColour.GetHashCode()].bonusTickets;

        GivePlayerCurrency(amountOfCoinsToGive);
    }

    protected override void Update()
    {
        base.Update();

        UpdateTotalScore();
    }

    private void UpdateTotalScore()
    {
        Text TotalScoreText = m_TotalScore;

        // Re-read each frame, so the counter follows totalScore as soon as the Kills statistic
        // sets it.
        totalScoreTarget = (int)totalScore;

        // Grows by about one per second. At 60 fps it is about 0.0167 after the first frame, so
        // with a target of 500 the first value shown is about 8.
        totalScoreLerpPercentage += 1.0f * Time.deltaTime;

        // Lerping from the current value with a rising factor gives a fast start and a slow
        // finish. When the factor reaches 1, current equals target exactly, which lets the
        // equality test below pass.
        totalScoreCurrent = Mathf.Lerp(totalScoreCurrent, totalScoreTarget, totalScoreLerpPercentage);

        TotalScoreText.text = ((int)totalScoreCurrent).ToString();

        // While the target is 0 the two values start equal and needPunch is still false, so no
        // punch plays before the score is loaded.
        if (totalScoreCurrent == totalScoreTarget)
        {
            if (needPunch)
            {
                iTween.PunchScale(TotalScoreText.gameObject, (Vector3.one * 3), 1f);
                needPunch = false;
            }
        }
        else
        {
            needPunch = true;
        }
    }

    protected override void UpdateGameModeSprites()
    {
        // Swaps in the colour-specific lives badge.
        m_LivesRemainingBadge.sprite = LivesRemainingBadges[(int)m_PlayerColour];
    }

    protected override int GetLastStatisticIndex()
    {
        int temp = 0;
        Array temparray = System.Enum.GetValues(typeof(Statistic));
        // Ten members give a last index of 9.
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
                // PlayerStats takes a 1-based player number, hence colour + 1, unlike the 0-based
                // profile array above.
                totalScore = PlayerStats.GetPlayerBaseScore((int)(m_PlayerColour) + 1);
                break;
            case Statistic.LongestStreak:
                r = PlayerStats.GetPlayerLongestStreak((int)(m_PlayerColour) + 1);
                break;
            case Statistic.MultiplierPoints:
                r = PlayerStats.GetPlayerMultiplierPoints((int)(m_PlayerColour) + 1);
                break;
            case Statistic.ArrowsFired:
                r = PlayerStats.GetPlayerArrowsFired((int)(m_PlayerColour) + 1);
                break;
            case Statistic.Accuracy:
                r = PlayerStats.GetPlayerAccuracy((int)(m_PlayerColour) + 1);
                break;
            case Statistic.PowerPebbles:
                r = PlayerStats.GetPlayerPowerPebbles((int)(m_PlayerColour) + 1);
                break;
            case Statistic.Saviours:
                r = PlayerStats.GetPlayerSaviours((int)(m_PlayerColour) + 1);
                break;
            case Statistic.TimeBonus:
                r = PlayerStats.GetPlayerTimeBonus((int)(m_PlayerColour) + 1);
                break;
           case Statistic.LivesRemaining:
                r = PlayerStats.GetPlayerLivesRemaining((int)(m_PlayerColour) + 1);
                break;
            case Statistic.Currency:
                // Same formula as the payout in Start, so the Currency row matches the coins
                // given.
                r = (int)(ArcadeScoreKeeper.playerPerformanceProfiles[
            m_PlayerColour.GetHashCode()].BaseScore * ArcadeScoreKeeper.ticketConversionRate)
            + ArcadeScoreKeeper.playerPerformanceProfiles[
                m_PlayerColour.GetHashCode()].bonusTickets;
                break;
        }

        return r;
    }

    protected override void CheckForPageAdvancement(int lastStat)
    {
        // Steps one statistic at a time and stops at lastStat.
        if (m_CurrentStatistic.GetHashCode() < lastStat)
        {
            m_CurrentStatistic = (UI_PostMatch_Display.Statistic)(m_CurrentStatistic + 1);
        }

        // The checks run in sequence, so the highest threshold passed wins. Example: index 7 sets
        // 1, then 2, then 3, and ends on scroll 3. Index 9 ends on 4.
        if (m_CurrentStatistic.GetHashCode() > 2 && contentScroll != 1)
        {
            contentScroll = 1;
        }
        if (m_CurrentStatistic.GetHashCode() > 4 && contentScroll != 2)
        {
            contentScroll = 2;
        }
        if (m_CurrentStatistic.GetHashCode() > 6 && contentScroll != 3)
        {
            contentScroll = 3;
        }
        if (m_CurrentStatistic.GetHashCode() > 8 && contentScroll != 4)
        {
            contentScroll = 4;
        }
    }
}
