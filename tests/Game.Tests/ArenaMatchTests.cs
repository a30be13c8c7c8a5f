/*
 * Plays whole arena rounds through the flow animator and StatsManager statics: kills, hazard
 * deaths, round and match end, places, currency shares, crowns and the post-match lobby that pays
 * seeds into a customization profile. Tests kill players through DeathManager.Die, run frames so
 * the flow reacts, then check scores, flow bools and analytics events. The post-match lobby is a
 * scene registered with EngineHost. Its builder stores the panels it creates, so the test can
 * check them after the scene loads.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>An arena match: kills, round and match end, places, post-match seeds.</summary>
public class ArenaMatchTests : ArenaTest
{
    [Fact]
    public void KillEndsTheMatchAndThePostMatchPanelsGiveSeedsByPlace()
    {
        PlayerInput p1 = null, p2 = null;
        LoadArena(() =>
        {
            p1 = Player(1, new Vector3(-5, 0, 0));
            p2 = Player(2, new Vector3(5, 0, 0));
        });
        // A score limit of 1 makes a single kill end the match.
        StatsManager.deathMatchScoreLimit = 1;
        GameObject canvas = new GameObject("Canvas - Round");
        canvas.AddComponent<CanvasPostRound>();
        EngineHost.RunFrames(2);

        // As the asserts show, Die with a direction and 1 credits the kill to player 1.
        p2.GetComponent<DeathManager>().Die(Vector3.right, 1);
        EngineHost.RunFrames(2);

        Assert.Equal(1, StatsManager.p1DeathmatchScore);
        Assert.Equal(1, StatsManager.p1Kills);
        Assert.Equal(1, StatsManager.p2Deaths);
        Assert.True(flow.GetBool("PlayerHasWon"));
        Assert.True(flow.GetBool("PlayersDead"));
        Assert.Contains("event:/Commentator/Post Match Results/Player Won/0", FMODUnity.RuntimeManager.startedEvents);
        Assert.Contains(UnityEngine.Analytics.Analytics.sentEvents, e => e.Key == "MatchEnd");
        Assert.True(flow.GetCurrentAnimatorStateInfo(0).IsName("Round Over"));
        EngineHost.RunSeconds(2.1f);
        Assert.True(canvas.activeSelf);

        // The post-match lobby: one panel per player, each counts its statistics up and gives its seeds.
        int before = -1;
        // Player 0's balance is read before the lobby through the profile callback, so the payout
        // can be checked as a difference.
        PersistantData.NewPlayerJoined(0, () => CustomizationProfileManager.GetProfile(0, (id, profile) => before = profile.GetBalence()));
        flow.SetBool("isMap", false);
        UI_PostMatch_Display_Arena[] panels = null;
        EngineHost.RegisterScene("PostMatchLobby", () => panels = PostMatchCanvas());
        UnityEngine.SceneManagement.SceneManager.LoadScene("PostMatchLobby");
        EngineHost.RunSeconds(10f);

        Assert.Empty(EngineHost.exceptions);
        // Only two players joined, so panels 0 and 1 show and panel 2 stays hidden.
        Assert.True(panels[0].gameObject.activeSelf && panels[1].gameObject.activeSelf && !panels[2].gameObject.activeSelf);
        // Statistic texts 0, 1 and 8 read 1, 0, 54 for the winner and 0, 1, 45 for the other
        // player. The 54 is what gets added to player 0's balance.
        Assert.Equal(new[] { "1", "0", "54" }, new[] { 0, 1, 8 }.Select(i => panels[0].StatisticTexts[i].text));
        Assert.Equal(new[] { "0", "1", "45" }, new[] { 0, 1, 8 }.Select(i => panels[1].StatisticTexts[i].text));
        int balance = -1;
        CustomizationProfileManager.GetProfile(0, (id, profile) => balance = profile.GetBalence());
        Assert.Equal(before + 54, balance);
    }

    [Fact]
    public void LastBirdGetsThePointEachRoundAndTrailingPlayersStartArmoured()
    {
        PlayerInput[] p = new PlayerInput[3];
        // The map setup is kept in a variable and handed to LoadArena, which builds the three
        // players.
        System.Action map = () => { for (int i = 0; i < 3; i++) p[i] = Player(i + 1, new Vector3(i * 4, 0, 0)); };
        LoadArena(map);
        for (int round = 1; round <= 3; round++)
        {
            if (round > 1)
            {
                // From round two the map is reloaded; two frames clear PlayersDead before the next
                // deaths.
                UnityEngine.SceneManagement.SceneManager.LoadScene(Map);
                EngineHost.RunFrame();
                EngineHost.RunFrame();
                Assert.False(flow.GetBool("PlayersDead"));
            }
            EngineHost.RunFrame();
            // Players 3 and then 2 die with no killer. Player 1 is the last bird each round, so
            // its score equals the round number.
            p[2].GetComponent<DeathManager>().Die(Vector3.up);   // a hazard, no killer
            EngineHost.RunFrame();
            p[1].GetComponent<DeathManager>().Die(Vector3.up);
            EngineHost.RunFrames(2);
            Assert.Equal(round, StatsManager.p1DeathmatchScore);
            Assert.True(flow.GetBool("PlayersDead"));
            Assert.False(flow.GetBool("PlayerHasWon"));
        }
        // After three rounds player 1 has three kills, and players 2 and 3 have three deaths each.
        Assert.Equal(3, StatsManager.p1Kills);
        Assert.Equal(new[] { 0, 3, 3 }, new[] { StatsManager.p1Deaths, StatsManager.p2Deaths, StatsManager.p3Deaths });
        Assert.Equal(3, Analytics().Count(e => e == "RoundEnd"));

        // Three points behind the leader: the next round starts with a layer of armour.
        UnityEngine.SceneManagement.SceneManager.LoadScene(Map);
        EngineHost.RunFrames(2);
        // Players 2 and 3, three points behind, start the fourth round armoured; player 1 does
        // not.
        Assert.Equal(new[] { false, true, true }, p.Select(x => x.GetComponent<DeathManager>().HasArmour()));
        Assert.Equal(4, StatsManager.numberOfRounds);
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void AceStreaksPlacesTiesAndCrowns()
    {
        PlayerInput[] p = new PlayerInput[4];
        LoadArena(() => { for (int i = 0; i < 4; i++) p[i] = Player(i + 1, new Vector3(i * 4, 0, 0)); });
        EngineHost.RunFrame();
        // Players 2, 3 and 4 are killed in turn by player 1, who scores 3 with an ace, a double
        // and a triple.
        for (int i = 1; i < 4; i++)
        {
            p[i].GetComponent<DeathManager>().Die(Vector3.up, 1);
            EngineHost.RunFrame();
        }
        EngineHost.RunFrame();
        Assert.Equal(new[] { 3, 1, 1, 1 }, new[] { StatsManager.p1DeathmatchScore, StatsManager.p1Aces, StatsManager.p1Doubles, StatsManager.p1Triples });
        Assert.True(flow.GetBool("PlayersDead"));

        // Places are zero-based: player 1 first, the other three tied second. Currency is 75 for
        // first and 30 for each tied player.
        Assert.Equal(new[] { 0, 1, 1, 1 }, stats.GetPlayerPlaces());
        Assert.Equal(new[] { 75, 30, 30, 30 }, new[] { 1, 2, 3, 4 }.Select(PlayerStats.GetPlayerCurrency));
        Assert.Equal(1, stats.HighestScoringPlayer_Arena());

        // A shared first place: no winner, both crowned, first and second shares split.
        StatsManager.p2DeathmatchScore = 3;
        StatsManager.p3DeathmatchScore = 1;
        Assert.Equal(0, stats.HighestScoringPlayer_Arena());
        Assert.Equal(new[] { 0, 0, 2, 3 }, stats.GetPlayerPlaces());
        Assert.Equal(new[] { 62, 62, 25, 15 }, new[] { 1, 2, 3, 4 }.Select(PlayerStats.GetPlayerCurrency));
        GameObject crowns = new GameObject("Crowns");
        // The crowns object is inactive while its slots are set. UI_CrownPlacement's startup runs
        // on SetActive(true) and shows only the two tied leaders' crowns.
        crowns.SetActive(false);
        UI_CrownPlacement placement = crowns.AddComponent<UI_CrownPlacement>();
        placement.crownSlots = Enumerable.Range(0, 4).Select(i => { GameObject c = new GameObject("Crown " + i); c.SetActive(false); return c; }).ToArray();
        crowns.SetActive(true);
        Assert.Equal(new[] { true, true, false, false }, placement.crownSlots.Select(c => c.activeSelf));
        Assert.Empty(EngineHost.exceptions);
    }

    /// <summary>
    /// Lists just the keys of the analytics events sent so far.
    /// </summary>
    static List<string> Analytics()
    {
        return UnityEngine.Analytics.Analytics.sentEvents.Select(e => e.Key).ToList();
    }

    /// <summary>
    /// Builds the lobby canvas with four panels and every image, text and sprite reference
    /// UI_PostMatch_Display_Arena uses. The canvas stays inactive until the manager's Displays are
    /// set, so its startup finds them.
    /// </summary>
    static UI_PostMatch_Display_Arena[] PostMatchCanvas()
    {
        GameObject canvas = new GameObject("Canvas - PostMatch");
        canvas.SetActive(false);
        UI_PostMatch_Display_Arena[] panels = new UI_PostMatch_Display_Arena[4];
        for (int p = 0; p < 4; p++)
        {
            GameObject go = new GameObject("Panel " + p);
            go.AddComponent<RectTransform>();
            go.transform.SetParent(canvas.transform);
            UI_PostMatch_Display_Arena d = go.AddComponent<UI_PostMatch_Display_Arena>();
            d.playerNameDisplay = go.AddComponent<Text>();
            d.m_Pose = Child<Image>(go, "Pose");
            d.m_PlayerHeader = Child<Image>(go, "Header");
            d.m_PlaceBadge = Child<Image>(go, "Place");
            d.m_Currency = Child<Image>(go, "Currency");
            d.m_DoubleBadge = Child<Image>(go, "Double");
            d.m_TripleBadge = Child<Image>(go, "Triple");
            d.m_Content = Child<RectTransform>(go, "Content");
            // Nine statistic texts per panel; the asserts read indexes 0, 1 and 8.
            for (int i = 0; i < 9; i++)
                d.StatisticTexts.Add(Child<Text>(go, "Stat " + i));
            d.PlayerHeaders = Sprites(4); d.PlaceBadges = Sprites(4); d.Currencies = Sprites(1);
            d.DoubleBadges = Sprites(4); d.TripleBadges = Sprites(4);
            panels[p] = d;
        }
        UI_PostMatch_Manager manager = canvas.AddComponent<UI_PostMatch_Manager>();
        manager.Displays = panels;
        canvas.SetActive(true);
        return panels;
    }

    /// <summary>
    /// Creates a child object under the parent and adds the requested component to it.
    /// </summary>
    static T Child<T>(GameObject parent, string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Makes a list of n sprites named by their index: four per player for headers and badges, one
    /// for currency.
    /// </summary>
    static List<Sprite> Sprites(int n)
    {
        return Enumerable.Range(0, n).Select(i => new Sprite { name = "sprite " + i }).ToList();
    }
}
