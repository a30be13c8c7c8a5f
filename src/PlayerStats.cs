/*
 * Static lookups that turn a 1-based player number into per-player stats. Kills, deaths, deflects,
 * arrows fired, doubles, triples and aces come from numbered StatsManager fields through a switch
 * and return -1 for numbers outside 1 to 4. Accuracy is derived from arrows fired and hit.
 * Currency comes from StatsManager's ticket count. The arcade stats index
 * ArcadeScoreKeeper.playerPerformanceProfiles at player number minus one, with no range check and
 * no -1 fallback.
 */
using UnityEngine;

public class PlayerStats : MonoBehaviour {

    //STORES TO BE GATHERED TO UPDATE STATS
    public static int GetPlayerKills(int _playerNumber)
    {
        // -1 is returned for any player number other than 1 to 4.
        int num = -1;

        switch (_playerNumber)
        {
            case 1:
                // Kills are read from the deathmatch score field.
                num = StatsManager.p1DeathmatchScore;
                break;
            case 2:
                num = StatsManager.p2DeathmatchScore;
                break;
            case 3:
                num = StatsManager.p3DeathmatchScore;
                break;
            case 4:
                num = StatsManager.p4DeathmatchScore;
                break;
        }

        return num;
    }

    /// <summary>
    /// Same pattern as kills: a numbered StatsManager field for players 1 to 4, otherwise -1.
    /// </summary>
    public static int GetPlayerDeaths(int _playerNumber)
    {
        int num = -1;

        switch (_playerNumber)
        {
            case 1:
                num = StatsManager.p1Deaths;
                break;
            case 2:
                num = StatsManager.p2Deaths;
                break;
            case 3:
                num = StatsManager.p3Deaths;
                break;
            case 4:
                num = StatsManager.p4Deaths;
                break;
        }

        return num;
    }

    public static int GetPlayerDeflects(int _playerNumber)
    {
        int num = -1;

        switch (_playerNumber)
        {
            case 1:
                num = StatsManager.p1Deflects;
                break;
            case 2:
                num = StatsManager.p2Deflects;
                break;
            case 3:
                num = StatsManager.p3Deflects;
                break;
            case 4:
                num = StatsManager.p4Deflects;
                break;
        }

        return num;
    }

    /// <summary>
    /// Percentage computed as 100 / fired * hit and truncated to int. Example: 7 hits from 9 arrows
    /// gives 100 / 9 * 7 ≈ 77.8, returned as 77.
    /// </summary>
    public static int GetPlayerAccuracy(int _playerNumber)
    {
        int num = -1;

        switch (_playerNumber)
        {
            case 1:
                // The 100f literal makes the division floating-point, so the fired and hit counts
                // are not integer-divided.
                num = (int)(100f / StatsManager.p1ArrowsFired * StatsManager.p1ArrowsHit);
                break;
            case 2:
                num = (int)(100f / StatsManager.p2ArrowsFired * StatsManager.p2ArrowsHit);
                break;
            case 3:
                num = (int)(100f / StatsManager.p3ArrowsFired * StatsManager.p3ArrowsHit);
                break;
            case 4:
                num = (int)(100f / StatsManager.p4ArrowsFired * StatsManager.p4ArrowsHit);
                break;
        }

        // Negative results, including the -1 for an unknown player number, are reported as 0.
        if (num < 0)
        {
            num = 0; 
        }

        return num;
    }

    public static int GetPlayerArrowsFired(int _playerNumber)
    {
        int num = -1;

        switch (_playerNumber)
        {
            case 1:
                num = StatsManager.p1ArrowsFired;
                break;
            case 2:
                num = StatsManager.p2ArrowsFired;
                break;
            case 3:
                num = StatsManager.p3ArrowsFired;
                break;
            case 4:
                num = StatsManager.p4ArrowsFired;
                break;
        }

        return num;
    }

    public static int GetPlayerDoubles(int _playerNumber)
    {
        int num = -1;

        switch (_playerNumber)
        {
            case 1:
                num = StatsManager.p1Doubles;
                break;
            case 2:
                num = StatsManager.p2Doubles;
                break;
            case 3:
                num = StatsManager.p3Doubles;
                break;
            case 4:
                num = StatsManager.p4Doubles;
                break;
        }

        return num;
    }

    public static int GetPlayerTriples(int _playerNumber)
    {
        int num = -1;

        switch (_playerNumber)
        {
            case 1:
                num = StatsManager.p1Triples;
                break;
            case 2:
                num = StatsManager.p2Triples;
                break;
            case 3:
                num = StatsManager.p3Triples;
                break;
            case 4:
                num = StatsManager.p4Triples;
                break;
        }

        return num;
    }

    public static int GetPlayerAces(int _playerNumber)
    {
        int num = -1;

        switch (_playerNumber)
        {
            case 1:
                num = StatsManager.p1Aces;
                break;
            case 2:
                num = StatsManager.p2Aces;
                break;
            case 3:
                num = StatsManager.p3Aces;
                break;
            case 4:
                num = StatsManager.p4Aces;
                break;
        }

        return num;
    }

    public static int GetPlayerCurrency(int _playerNumber)
    {
        int num = -1;

        // The ticket count is cast to int, so the initial -1 is always overwritten.
        num = (int)StatsManager.instance.GetTicketsEarned(_playerNumber);

        return num;
    }

    public static int GetPlayerLongestStreak (int _playerNumber) {
        int num = -1;

        // Profiles are indexed from 0, so player 1 reads entry 0. The same indexing is used by
        // every arcade lookup below.
        num = ArcadeScoreKeeper.playerPerformanceProfiles[_playerNumber - 1].longestStreak;

        return num;
    }

    public static int GetPlayerMultiplierPoints (int _playerNumber) {
        int num = -1;

        // The value is cast to int, as are the time bonus and base score below.
        num = (int)ArcadeScoreKeeper.playerPerformanceProfiles[_playerNumber - 1].scoreFromMultiplier;

        return num;
    }

    public static int GetPlayerPowerPebbles (int _playerNumber) {
        int num = -1;

        num = ArcadeScoreKeeper.playerPerformanceProfiles[_playerNumber - 1].pebblesCollected;

        return num;
    }

    public static int GetPlayerSaviours (int _playerNumber) {
        int num = -1;

        num = ArcadeScoreKeeper.playerPerformanceProfiles[_playerNumber - 1].savioursAchieved;

        return num;
    }

    public static int GetPlayerTimeBonus (int _playerNumber) {
        int num = -1;

        num = (int)ArcadeScoreKeeper.playerPerformanceProfiles[_playerNumber - 1].TimeBounus;

        return num;
    }

    public static int GetPlayerLivesRemaining (int _playerNumber) {
        int num = -1;

        num = ArcadeScoreKeeper.playerPerformanceProfiles[_playerNumber - 1].livesRemaining;

        return num;
    }

    public static int GetPlayerBaseScore (int _playerNumber) {
       

        int num = -1;

        num = (int)ArcadeScoreKeeper.playerPerformanceProfiles[_playerNumber - 1].BaseScore;

        return num;

    }

}
