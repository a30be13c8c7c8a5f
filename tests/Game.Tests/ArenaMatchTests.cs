using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>J16: an arena match: kills, round and match end, places, post-match seeds.</summary>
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
        StatsManager.deathMatchScoreLimit = 1;
        GameObject canvas = new GameObject("Canvas - Round");
        canvas.AddComponent<CanvasPostRound>();
        EngineHost.RunFrames(2);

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
        PersistantData.NewPlayerJoined(0, () => CustomizationProfileManager.GetProfile(0, (id, profile) => before = profile.GetBalence()));
        GiveCustomizationDictionary();
        flow.SetBool("isMap", false);
        UI_PostMatch_Display_Arena[] panels = null;
        EngineHost.RegisterScene("PostMatchLobby", () => panels = PostMatchCanvas());
        UnityEngine.SceneManagement.SceneManager.LoadScene("PostMatchLobby");
        EngineHost.RunSeconds(10f);

        Assert.Empty(EngineHost.exceptions);
        Assert.True(panels[0].gameObject.activeSelf && panels[1].gameObject.activeSelf && !panels[2].gameObject.activeSelf);
        Assert.Equal(new[] { "1", "0", "54" }, new[] { 0, 1, 8 }.Select(i => panels[0].StatisticTexts[i].text));
        Assert.Equal(new[] { "0", "1", "45" }, new[] { 0, 1, 8 }.Select(i => panels[1].StatisticTexts[i].text));
        int balance = -1;
        CustomizationProfileManager.GetProfile(0, (id, profile) => balance = profile.GetBalence());
        Assert.Equal(before + 54, balance);
    }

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

    static T Child<T>(GameObject parent, string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go.AddComponent<T>();
    }

    static List<Sprite> Sprites(int n)
    {
        return Enumerable.Range(0, n).Select(i => new Sprite { name = "sprite " + i }).ToList();
    }

    /// <summary>The skins dictionary asset with skin 0 and its place poses.</summary>
    static void GiveCustomizationDictionary()
    {
        CustomizationDictionary dictionary = ScriptableObject.CreateInstance<CustomizationDictionary>();
        Sprite[] poses = Sprites(4).ToArray();
        dictionary.skinMasterList = new List<CustomizationDictionary.SkinEntry>
        {
            new CustomizationDictionary.SkinEntry { ID = 0, r_placeImages = poses, b_placeImages = poses, y_placeImages = poses, g_placeImages = poses }
        };
        SetStatic(typeof(CustomizationDictionary), "instance", dictionary);
    }
}
