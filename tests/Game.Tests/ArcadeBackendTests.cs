/*
 * Drives the operator backend of a cabinet built by CabinetBoardTests.BuildCabinet through the
 * simulated engine host. Panel bytes and key presses move the animator flow into the backend
 * state. Buttons and text displays are wired to ArcadeBackendSettings by hand, and the static
 * machine and payout settings are read back after toggles. Each test builds its scene, then runs
 * EngineHost for seconds or frames so components start and the flow leaves boot. It then checks
 * displayed text, the flow state name, the log or the statics. The settings component is found
 * with FindObjectOfType, so it is looked up only after the cabinet is built.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityUSB;
using Xunit;

/// <summary>The operator backend: opened by the test button or M, settings toggled by its buttons, shown,
/// saved; bookkeeping and payout estimates.</summary>
public class ArcadeBackendTests : EngineTest
{
    /// <summary>
    /// Builds a Button under the menu whose click runs the given action. The object's name follows
    /// the menu's name in UIScreen.Click paths such as "Backend/Credits Per Game", so the label
    /// must match the path the test clicks.
    /// </summary>
    static Button SettingButton(Transform menu, string label, UnityEngine.Events.UnityAction call)
    {
        GameObject go = new GameObject(label);
        go.transform.SetParent(menu);
        Button b = go.AddComponent<Button>();
        b.onClick.AddListener(call);
        return b;
    }

    /// <summary>
    /// Builds a Text plus an ArcadeBackendTextDisplay that writes the chosen option into it. It
    /// returns the Text so the test can read what the display shows once frames have run.
    /// </summary>
    static Text Display(Transform menu, ArcadeBackendTextDisplay.ArcadeOption option)
    {
        GameObject go = new GameObject(option.ToString());
        go.transform.SetParent(menu);
        Text t = go.AddComponent<Text>();
        ArcadeBackendTextDisplay d = go.AddComponent<ArcadeBackendTextDisplay>();
        d.displayText = t;
        d.optionToDisplay = option;
        return t;
    }

    [Fact]
    public void TestButtonOpensBackendWhereSettingsAreToggledShownAndSaved()
    {
        Animator flow = CabinetBoardTests.BuildCabinet();
        new GameObject("_InputManager").AddComponent<PlayerInputManager>();
        new GameObject("CommandButtonListener").AddComponent<CommandButtonListener>();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        ArcadeBackendSettings abs = Object.FindObjectOfType<ArcadeBackendSettings>();
        Transform menu = new GameObject("Backend").transform;
        SettingButton(menu, "Credits Per Game", () => abs.ToggleSetting("Credits Per Game"));
        SettingButton(menu, "Free Play", () => abs.ToggleSetting("Free Play"));
        SettingButton(menu, "Save", abs.SaveSettings);
        Text perGame = Display(menu, ArcadeBackendTextDisplay.ArcadeOption.CreditsPerGame);
        Text freePlay = Display(menu, ArcadeBackendTextDisplay.ArcadeOption.FreePlay);
        // 1.5 s of running lets the flow leave boot and reach the attract state before the panel
        // is touched.
        EngineHost.RunSeconds(1.5f);
        Assert.Equal("AM Attract", CabinetBoardTests.StateName(flow));

        // The panel byte is held for three frames before being cleared, so the flow has frames in
        // which to react to the press.
        UnityUSBPanel.Set(2, 0x80);                  // operator's test button on the panel
        EngineHost.RunFrames(3);
        UnityUSBPanel.Set(2, 0);
        Assert.Equal("AM Backend Interface", CabinetBoardTests.StateName(flow));
        // Before any toggle the displays show the defaults: one credit per game, free play off.
        Assert.Equal("1", perGame.text);
        Assert.Equal("OFF", freePlay.text);

        // Each click toggles one setting: credits per game goes from 1 to 2 and free play from OFF
        // to ON. The displays show the change only after a frame runs.
        Assert.True(UIScreen.Click("Backend/Credits Per Game"));
        Assert.True(UIScreen.Click("Backend/Free Play"));
        EngineHost.RunFrame();
        Assert.Equal("2", perGame.text);
        Assert.Equal("ON", freePlay.text);
        // Save is a plain button too; its effect shows as the "Settings Saved" log line.
        Assert.True(UIScreen.Click("Backend/Save"));
        Assert.Contains(EngineHost.log, l => l.Contains("Settings Saved"));

        // Defaults, then the saved settings, as the boot state does.
        ArcadeBackendSettings.AssignDefaults();
        // AssignDefaults resets the static settings to 1 credit per game, so the 2 and the free
        // play read next can only come from what SaveSettings stored.
        Assert.Equal(1, ArcadeBackendSettings.machineSettings.creditsPerGame);
        ArcadeBackendSettings.LoadSettings();
        Assert.Equal(2, ArcadeBackendSettings.machineSettings.creditsPerGame);
        Assert.True(ArcadeBackendSettings.machineSettings.freePlay);

        // In the attract state M opens the backend too.
        flow.Play("AM Attract");
        // Playing the attract state puts the flow back there without rebuilding the cabinet; one
        // frame lets it enter the state before M is pressed.
        EngineHost.RunFrame();
        EngineHost.SetKey(KeyCode.M, true);
        EngineHost.RunFrames(2);
        EngineHost.SetKey(KeyCode.M, false);
        Assert.Equal("AM Backend Interface", CabinetBoardTests.StateName(flow));
        // Checks that nothing in the whole sequence threw.
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void BookkeepingCountsCoinsAndTicketsAndClears()
    {
        CabinetBoardTests.BuildCabinet();
        ArcadeBackendSettings abs = Object.FindObjectOfType<ArcadeBackendSettings>();
        Text book = new GameObject("Bookkeeping").AddComponent<Text>();
        EngineHost.RunSeconds(1.2f);
        ArcadeMachineCommunication amc = ArcadeMachineCommunication.instance;
        // Each coin value is set on panel byte 11 and then cleared, two frames apiece, so three
        // separate coins are counted.
        foreach (byte coins in new byte[] { 0x80, 0, 0x80, 0, 0x08, 0 })   // P1 twice, P3 once
        {
            UnityUSBPanel.Set(11, coins);
            EngineHost.RunFrames(2);
        }
        UnityUSBPanel.Set(13, 0x20);                 // P3 dispenser ready
        // Four tickets are asked for player 3, but only the two pulses that follow come back on
        // byte 13. So the bookkeeping counts two tickets out, not four.
        amc.GivePlayerTickets(3, 4);
        EngineHost.RunFrame();
        foreach (byte pulse in new byte[] { 0xA0, 0x20, 0xA0, 0x20 })      // two tickets out
        {
            UnityUSBPanel.Set(13, pulse);
            EngineHost.RunFrame();
        }

        // The two P1 coins show under "Red: 2", and total coins in is 3 across both players.
        abs.DisplayBookeepingData(book);
        Assert.Contains("Red: 2", book.text);
        Assert.Contains("Total Tickets Out: 2", book.text);
        Assert.Contains("Total Coins In: 3", book.text);

        // After clearing, a fresh display reads zero for both tickets and coins.
        abs.ClearBookeepingData(book);
        abs.DisplayBookeepingData(book);
        Assert.Contains("Total Tickets Out: 0", book.text);
        Assert.Contains("Total Coins In: 0", book.text);

        // An unknown setting name is only logged; the test checks the log line rather than an
        // exception.
        abs.ToggleSetting("No Such Setting");
        Assert.Contains(EngineHost.log, l => l.Contains("Arcade Backend Setting No Such Setting does not exist"));
    }

    [Fact]
    public void PayoutEstimatesFollowPayoutSettings()
    {
        CabinetBoardTests.BuildCabinet();
        ArcadeBackendSettings abs = Object.FindObjectOfType<ArcadeBackendSettings>();
        GameObject screen = new GameObject("Payout");
        Text perCredit = new GameObject("Fixed").AddComponent<Text>();
        perCredit.gameObject.AddComponent<AM_FixedPayoutDisplayAverageTickets>().displayText = perCredit;
        Text arcade = new GameObject("Arcade").AddComponent<Text>();
        arcade.gameObject.AddComponent<AM_ArcadeDisplayAverageTicketsAndScore>().displayText = arcade;
        ArcadeBackendDisplayDependingOnOptionType byType = screen.AddComponent<ArcadeBackendDisplayDependingOnOptionType>();
        byType.targetDisplayObjects = new[] { new GameObject("Fixed Options"), new GameObject("Custom Options") };
        EngineHost.RunSeconds(1.2f);

        // With the default payout type, the fixed display shows 30 tickets per credit and the
        // arcade estimate is score 462 for 23 tickets. The first target object (fixed options) is
        // active and the second (custom options) hidden.
        Assert.Equal("Tickets given out per credit: 30 Tickets", perCredit.text);
        Assert.Contains("NEW PLAYER\nScore: 462\nTickets: 23", arcade.text);
        Assert.True(byType.targetDisplayObjects[0].activeSelf);
        Assert.False(byType.targetDisplayObjects[1].activeSelf);

        // Switching to Custom swaps which target object is active. Raising grunt score from 2 to 5
        // lifts the estimate from 462 to 531 points and from 23 to 26 tickets, shown after one
        // frame.
        abs.ToggleSetting("Payout Options Type");
        abs.ToggleSetting("Grunt Score");            // 2 -> 5
        EngineHost.RunFrame();
        Assert.Equal(ArcadeMachinePayoutOptionsType.Custom, ArcadeBackendSettings.payoutSettings.payoutOptionsType);
        Assert.False(byType.targetDisplayObjects[0].activeSelf);
        Assert.True(byType.targetDisplayObjects[1].activeSelf);
        Assert.Contains("NEW PLAYER\nScore: 531\nTickets: 26", arcade.text);
    }

    [Fact]
    public void ArenaPayoutTakesTheOperatorsJackpots()
    {
        CabinetBoardTests.BuildCabinet();
        Text arena = new GameObject("Arena").AddComponent<Text>();
        arena.gameObject.AddComponent<AM_ArenaDisplayAverageTicketsAndScore>().displayText = arena;
        EngineHost.RunSeconds(1.2f);
        // After the toggle and one frame, the arena display reads 150 tickets for first place with
        // four players and 45 with two.
        Object.FindObjectOfType<ArcadeBackendSettings>().ToggleSetting("Jackpot 4 Player");   // 150 -> 200
        EngineHost.RunFrame();
        Assert.Contains("4 Players Playing:\n1st: 150 Tickets", arena.text);
        Assert.Contains("2 Players Playing:\n1st: 45 Tickets", arena.text);
        // The reward pools are static, so they are written after the asserts and later tests in
        // the same process see these values.
        ArenaCurrencyRewards.rewardPool_2player = 60f;
        ArenaCurrencyRewards.rewardPool_3player = 80f;
        ArenaCurrencyRewards.rewardPool_4player = 100f;
    }
}
