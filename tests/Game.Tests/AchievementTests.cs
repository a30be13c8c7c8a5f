using System.Collections.Generic;
using System.Reflection;
using Steamworks;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

/// <summary>Achievements and stats kept on Steam for the machine's first player, and analytics events.</summary>
public class AchievementTests : EngineTest
{
    /// <summary>
    /// Both public and non-public static fields are covered, so private session state can be reset.
    /// </summary>
    const BindingFlags Statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

    static void SetStatic(System.Type type, string field, object value)
    {
        // If a field name no longer matches, GetField returns null and this line throws, so the
        // test fails at construction.
        type.GetField(field, Statics).SetValue(null, value);
    }

    /// <summary>
    /// The save data, customization profiles and achievement sets are static and load once a session;
    /// each test starts a new session.
    /// </summary>
    public AchievementTests()
    {
        // Without these resets, one test's loaded achievement sets, save data or joined player
        // would carry into the next test.
        SetStatic(typeof(AchievementDataTracker), "achievementSets", null);
        SetStatic(typeof(AchievementDataTracker), "dataLoaded", false);
        SetStatic(typeof(PersistantData), "primaryUser", -1);
        SetStatic(typeof(PersistantData), "playerJoinedYet", false);
        SetStatic(typeof(PersistantData), "userSpecificSaveData", true);
        SetStatic(typeof(PersistantData), "initialized", false);
        SetStatic(typeof(PersistantData), "gameData", null);
        SetStatic(typeof(PersistantData), "settingsData", null);
        SetStatic(typeof(CustomizationProfileManager), "profileDictionary", new Dictionary<int, CustomizationProfile>());
        GameFlow.isMap = GameFlow.isPlayerLobby = false;
        // Both sent-event lists are static and keep growing across tests; clearing them lets
        // Assert.Single and Assert.Empty count only this test's events.
        Analytics.sentEvents.Clear();
        UnityAnalyticsHeatmap.HeatmapEvent.sentEvents.Clear();
    }

    /// <summary>The first scene's Steam and player managers, the offline room, and a local player joining it.</summary>
    static ArrowHeadsPlayerLink JoinFirstPlayer()
    {
        new GameObject("PlatformManager").AddComponent<PlatformManager>();
        new GameObject("PlayerManager").AddComponent<PlayerManager>();
        // In offline mode CreateRoom succeeds without a server; the frame lets the managers start
        // before the link exists.
        PhotonNetwork.offlineMode = true;
        PhotonNetwork.CreateRoom("Offline room", null, null);
        EngineHost.RunFrame();
        ArrowHeadsPlayerLink link = new GameObject("Arrow Heads Player Link").AddComponent<ArrowHeadsPlayerLink>();
        // The first test checks that after these two frames the link sits in slot 0 and has its
        // data loaded.
        EngineHost.RunFrames(2);
        return link;
    }

    static int Stat(string apiName)
    {
        int value;
        SteamUserStats.GetUserStat(SteamUser.GetSteamID(), apiName, out value);
        return value;
    }

    static bool Achieved(string apiName)
    {
        bool achieved;
        SteamUserStats.GetAchievement(apiName, out achieved);
        return achieved;
    }

    [Fact]
    public void ArrowsAtTheLobbyDummyUnlockSpinItRealGood()
    {
        ArrowHeadsPlayerLink link = JoinFirstPlayer();
        Assert.Same(link, PlayerManager.instance.PlayerSlots[0].m_ArrowHeadsPlayerLink);
        Assert.True(link.DataLoaded());
        PlayerLobbyDummy dummy = new GameObject("Dummy").AddComponent<PlayerLobbyDummy>();
        EngineHost.RunFrame();

        // Forty-nine hits leave the achievement locked; the two hits below take the stat to 51 and
        // unlock it.
        for (int i = 0; i < 49; i++)
            ((IArrowHitable)dummy).ArrowHit(null, Vector3.forward, 1);
        Assert.Equal(49, Stat("arrowsDummy"));
        Assert.False(Achieved("spinItRealGood"));
        ((IArrowHitable)dummy).ArrowHit(null, Vector3.forward, 1);
        ((IArrowHitable)dummy).ArrowHit(null, Vector3.forward, 1);

        Assert.Equal(51, Stat("arrowsDummy"));
        Assert.True(Achieved("spinItRealGood"));
        // A single event shows the unlock is reported once, not again on the 51st hit.
        KeyValuePair<string, Dictionary<string, object>> sent = Assert.Single(Analytics.sentEvents);
        Assert.Equal("AchievmentUnlocked", sent.Key);
        Assert.Equal("Spin It Real Good", sent.Value["acheivement"]);
        Assert.False(EngineHost.quitRequested);
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void StoredAchievementSetOfAnotherVersionWipesSteamStatsOnce()
    {
        // The account already has a stat and an achievement; the save holds another set's ID.
        SteamAPI.Init();
        SteamUserStats.SetStat("arrowsDummy", 12);
        SteamUserStats.SetAchievement("ggEz");
        // The older set ID is written to the save file; resetting initialized and gameData below
        // forces the join to read it back from disk.
        PersistantData.InitializeSaveData(null);
        PersistantData.StoreString(0, SaveDataStorageType.GameData, "achievementSetID", "an older set");
        PersistantData.SaveData(0, SaveDataStorageType.GameData, null);
        SetStatic(typeof(PersistantData), "initialized", false);
        SetStatic(typeof(PersistantData), "gameData", null);

        JoinFirstPlayer();
        // The mismatch wipes the stat set above (12 becomes 0) and the achievement, and logs the
        // reset.
        Assert.Equal(0, Stat("arrowsDummy"));
        Assert.False(Achieved("ggEz"));
        Assert.Contains("RESET ACHIEVEMENTS", EngineHost.log);

        // The next session finds its own set's ID saved and keeps what Steam has.
        SteamUserStats.SetStat("arrowsDummy", 7);
        // Clearing the tracker and save statics simulates a new session; NewPlayerJoined with
        // LoadStats repeats the join's load without building the managers again.
        SetStatic(typeof(AchievementDataTracker), "dataLoaded", false);
        SetStatic(typeof(AchievementDataTracker), "achievementSets", null);
        SetStatic(typeof(PersistantData), "initialized", false);
        SetStatic(typeof(PersistantData), "gameData", null);
        PersistantData.NewPlayerJoined(0, () => AchievementDataTracker.LoadStats(0));
        string stored = null;
        Assert.True(PersistantData.GetString(0, SaveDataStorageType.GameData, "achievementSetID", ref stored));
        // The wipe stored the current set's ID, so this session finds a match.
        Assert.NotEqual("an older set", stored);
        // The 7 survives, so the wipe happens only when the IDs differ.
        Assert.Equal(7, Stat("arrowsDummy"));
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void OnlyTheFirstLocalPlayerReachesSteamAndMaxStatsOnlyRise()
    {
        JoinFirstPlayer();
        ArrowHeadsPlayerLink second = new GameObject("Arrow Heads Player Link").AddComponent<ArrowHeadsPlayerLink>();
        EngineHost.RunFrames(2);
        Assert.Equal(1, second.m_UserId);

        // A call for 2 changes nothing on Steam and sends no event, while the calls for 1 below
        // do.
        AchievementDataTracker.AddToStat(2, "Arrows Shot at Dummy", 60);
        AchievementDataTracker.ActivateAchievement(2, "GG EZ");
        Assert.Equal(0, Stat("arrowsDummy"));
        Assert.False(Achieved("ggEz"));
        Assert.Empty(Analytics.sentEvents);

        // A round's deflects are submitted as a best: a lower count leaves it, three unlock.
        AchievementDataTracker.SubmitStatMax(1, "Most Deflects In One Round", 2);
        // A lower submission leaves the best at 2, and 2 is not enough for the achievement.
        AchievementDataTracker.SubmitStatMax(1, "Most Deflects In One Round", 1);
        Assert.Equal(2, Stat("deflectsRound"));
        Assert.False(Achieved("getThoseWeakShotsOutOfMyFace"));
        AchievementDataTracker.SubmitStatMax(1, "Most Deflects In One Round", 3);
        Assert.Equal(3, Stat("deflectsRound"));
        Assert.True(Achieved("getThoseWeakShotsOutOfMyFace"));
        // A float best, the match accuracy, only rises too.
        AchievementDataTracker.SubmitStatMax(1, "Best Accuracy In One Match", 40f);
        AchievementDataTracker.SubmitStatMax(1, "Best Accuracy In One Match", 25f);
        float accuracy;
        SteamUserStats.GetUserStat(SteamUser.GetSteamID(), "accuracyBest", out accuracy);
        Assert.Equal(40f, accuracy);
        // The one event is the unlock from the third submission; the calls for 2 sent none.
        Assert.Single(Analytics.sentEvents);
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void MatchAnalyticsComeOnlyFromTheMasterClient()
    {
        // Outside a room only the seeds event is sent; the round and death calls are dropped.
        AnalyticsCall.EndRoundCall(42f);
        AnalyticsCall.PlayerDied(Vector3.one);
        AnalyticsCall.SeedsEarned_Arcade(30);
        Assert.Equal(new[] { "SeedsEarned_Arcade" }, Analytics.sentEvents.ConvertAll(e => e.Key));
        Assert.Empty(UnityAnalyticsHeatmap.HeatmapEvent.sentEvents);

        // In Photon's offline mode the local client is the master client, so the same calls now
        // send. Index 1 is used because index 0 holds the seeds event.
        PhotonNetwork.offlineMode = true;
        PhotonNetwork.CreateRoom("Offline room", null, null);
        AnalyticsCall.EndRoundCall(42f);
        AnalyticsCall.PlayerDied(Vector3.one);
        Assert.Equal(42f, Analytics.sentEvents[1].Value["round_time"]);
        Assert.Equal("PlayerDeath", Assert.Single(UnityAnalyticsHeatmap.HeatmapEvent.sentEvents).Key);
    }
}
