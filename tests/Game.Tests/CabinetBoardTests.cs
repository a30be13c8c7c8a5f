/*
 * Drives the cabinet's I/O board link through a simulated panel: each test sets bytes in the
 * board's reply with UnityUSBPanel.Set, runs engine frames or seconds, and then checks credits,
 * stick input, ticket counts, UI objects or the GameFlow animator state. BuildCabinet recreates
 * the first scene's cabinet objects and must be called again after EngineHost.Reset, because the
 * restart tests depend on save data in dataDir surviving that reset. Ticket tests read the request
 * the game last sent to the board with UnityUSBPanel.LastRequest. StateName turns the animator's
 * current state back into one of the five cabinet state names.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityUSB;
using Xunit;

/// <summary>The cabinet's I/O board link: panel signals in the board's replies decoded by the game into
/// credits, stick input, tickets and animator parameters on the GameFlow cabinet states.</summary>
public class CabinetBoardTests : EngineTest
{
    /// <summary>The first scene's cabinet objects: GameFlow animator (isArcadeMachine) with the cabinet states,
    /// audio managers, backend settings and the board link object.</summary>
    internal static Animator BuildCabinet()
    {
        // The panel, the communication singleton and the save data are cleared first, so that no
        // reply bytes, instance or credits carry over from an earlier test or from before a
        // restart.
        UnityUSBPanel.Reset();
        ArcadeMachineCommunication.instance = null;
        PersistantData.InitializeSaveData();

        RuntimeAnimatorController c = new RuntimeAnimatorController();
        // The parameter defaults to true, so the flow runs in cabinet mode from its first frame.
        c.AddParameter("isArcadeMachine", AnimatorControllerParameterType.Bool).defaultBool = true;
        foreach (string p in new[] { "AM-PlayerInput", "AM-NoPlayerInput", "AM-TicketsPaidOut" })
            c.AddParameter(p, AnimatorControllerParameterType.Bool);
        c.AddParameter("AM-PlayerPaid", AnimatorControllerParameterType.Trigger);
        c.AddParameter("AM-Backend", AnimatorControllerParameterType.Trigger);
        c.AddParameter("CommandButtonPressed", AnimatorControllerParameterType.Bool);
        c.AddParameter("CommandButtonReleased", AnimatorControllerParameterType.Bool);
        // Each state lasts 1 second. Tests therefore run 1.5 seconds to pass the exit-time
        // transition out of AM Boot and reach AM Attract.
        c.AddState("AM Boot", 1f, ScriptableObject.CreateInstance<InitializeArcadeBackendSettingsOnStateEnter>());
        c.AddState("AM Attract", 1f, ScriptableObject.CreateInstance<CheckForAMInput>(), ScriptableObject.CreateInstance<CheckForPlayerPaid>());
        c.AddState("AM Play", 1f, ScriptableObject.CreateInstance<CheckForTicketsPaidOut>());
        ResetPlayerPayments reset = ScriptableObject.CreateInstance<ResetPlayerPayments>();
        // Payments are cleared on entering Game Over, which the credits test triggers with
        // flow.Play.
        reset.onState = ResetPlayerPayments.OnState.Enter;
        c.AddState("AM Game Over", 1f, reset);
        c.AddState("AM Backend Interface", 1f);
        c.AddTransition("AM Boot", "AM Attract").hasExitTime = true;
        c.AddTransition("AM Attract", "AM Play").AddCondition(AnimatorConditionMode.If, 0, "AM-PlayerPaid");
        c.AddTransition(null, "AM Backend Interface").AddCondition(AnimatorConditionMode.If, 0, "AM-Backend");

        GameObject flow = new GameObject("GameFlow");
        // The object stays inactive while components are added, so that Animator and GameFlow
        // initialise only after the controller is assigned.
        flow.SetActive(false);
        flow.AddComponent<Animator>().runtimeAnimatorController = c;
        flow.AddComponent<GameFlow>();
        flow.SetActive(true);

        GameObject audio = new GameObject("_Audio");
        audio.AddComponent<AudioMasterVolumeControl>();
        audio.AddComponent<AudioCalloutManager>();

        GameObject machine = new GameObject("_ArcadeMachine");
        machine.AddComponent<ArcadeBackendSettings>();
        machine.AddComponent<ArcadeMachineCommunication>();
        // The Animator is returned so tests can read states and parameters.
        return flow.GetComponent<Animator>();
    }

    [Fact]
    public void CoinAndStickBitsInBoardReplyGiveCreditAndMove()
    {
        Animator flow = BuildCabinet();
        PlayerCreditsDisplay credits = new GameObject("Credits").AddComponent<PlayerCreditsDisplay>();
        credits.displayOutputForEachPlayer = new Text[4];
        for (int i = 0; i < 4; i++)
            credits.displayOutputForEachPlayer[i] = new GameObject("P" + (i + 1)).AddComponent<Text>();
        EngineHost.RunSeconds(1.5f);
        Assert.Equal("AM Attract", StateName(flow));
        ArcadeMachineCommunication amc = ArcadeMachineCommunication.instance;
        Assert.Equal(0, amc.GetPlayerCredits(2));

        // The coin bit is held for four frames, across several replies, but it still adds only one
        // credit.
        UnityUSBPanel.Set(11, 0x20);                 // P2 coin, held for several replies
        UnityUSBPanel.Set(3, 0x01 | 0x08);           // P1 stick: move right + up
        EngineHost.RunFrames(4);
        Assert.Equal(1, amc.GetPlayerCredits(2));
        Assert.Equal("CREDITS: 1 / 1", credits.displayOutputForEachPlayer[1].text);
        Assert.Contains("event:/UI/Coin Acknowledged", FMODUnity.RuntimeManager.startedEvents);
        // Right sets x to 1 and up sets z to 1, so the raw vector is (1, 0, 1).
        Assert.Equal(new Vector3(1, 0, 1), amc.playerInput[0].RawMoveInput);
        Assert.True(amc.playerInput[0].MoveInput.x > 0f);
        // The credit makes CheckForPlayerPaid fire AM-PlayerPaid, which is the only condition on
        // the Attract to Play transition.
        Assert.Equal("AM Play", StateName(flow));    // CheckForPlayerPaid: AM-PlayerPaid

        UnityUSBPanel.Set(11, 0);
        UnityUSBPanel.Set(3, 0);
        EngineHost.RunFrames(2);
        Assert.Equal(Vector3.zero, amc.playerInput[0].MoveInput);

        // Credits are kept over a restart (boot state loads them) and cleared by ResetPlayerPayments.
        EngineHost.Reset();
        // The same dataDir is passed again, so the restarted cabinet reads the credits saved
        // before the reset.
        EngineHost.SetPaths(Path.Combine(RepoRoot, "Assets", "StreamingAssets"), dataDir);
        flow = BuildCabinet();
        // After half a second the flow is still inside the 1 second AM Boot state. The credit must
        // therefore have been loaded when that state was entered.
        EngineHost.RunSeconds(0.5f);
        Assert.Equal(1, ArcadeMachineCommunication.instance.GetPlayerCredits(2));
        flow.Play("AM Game Over");
        EngineHost.RunFrames(2);
        Assert.Equal(0, ArcadeMachineCommunication.instance.GetPlayerCredits(2));
        // The settings are reloaded from disk to show that the cleared credits were written back
        // as zeros, not only cleared in memory.
        PersistantData.LoadSettingsData(null);
        int[] saved = null;
        Assert.True(PersistantData.SettingsData_GetIntArray("playerCredits", ref saved));
        Assert.Equal(new[] { 0, 0, 0, 0 }, saved);
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void BoardNotFoundFlagsLinkErrorAfterTwoSeconds()
    {
        string assets = Path.Combine(dataDir, "StreamingAssets");
        Directory.CreateDirectory(assets);
        // A fresh StreamingAssets folder with its own ID.ini is used. The link then searches for a
        // board that the panel does not answer as, and the link error flag can rise.
        File.WriteAllText(Path.Combine(assets, "ID.ini"), "[ID]\nVID = 484\nPID = 5750\n");
        EngineHost.SetPaths(assets, dataDir);
        BuildCabinet();
        UnityUSBPanel.Set(11, 0x80);                 // a coin that no reply carries
        EngineHost.RunSeconds(1f);
        // After one second the error flag is still "0". It changes to "1" only once the two-second
        // limit has passed.
        Assert.Equal("0", ArcadeInputBase.UART_StrError);
        EngineHost.RunSeconds(1.5f);
        Assert.Equal("1", ArcadeInputBase.UART_StrError);
        // The coin bit was set in the panel, but no reply carried it, so no credit was added.
        Assert.Equal(0, ArcadeMachineCommunication.instance.GetPlayerCredits(1));
    }

    [Fact]
    public void TicketsDispensedInBatchesAndSavedOverDispenserError()
    {
        Animator flow = BuildCabinet();
        TicketErrorCheck_PlayerPanels panels = new GameObject("Ticket Errors").AddComponent<TicketErrorCheck_PlayerPanels>();
        panels.errorPanels = new GameObject[4];
        panels.displayTicketsToBeGivenOutText = new Text[4];
        for (int i = 0; i < 4; i++)
        {
            panels.errorPanels[i] = new GameObject("Error P" + (i + 1));
            panels.displayTicketsToBeGivenOutText[i] = panels.errorPanels[i].AddComponent<Text>();
        }
        EngineHost.RunSeconds(1.5f);
        flow.Play("AM Play");
        ArcadeMachineCommunication amc = ArcadeMachineCommunication.instance;
        // Continuing after a ticket error is switched off, so a dispenser error moves the owed
        // tickets into the saved cache.
        ArcadeBackendSettings.machineSettings.allowPlayersToContinueAfterTicketError = false;

        UnityUSBPanel.Set(12, 0x20);                 // P1 dispenser ready (complete)
        amc.GivePlayerTickets(1, 20);
        EngineHost.RunFrame();
        // A batch is limited by a 4-bit nibble. Of the 20 owed tickets, 15 go into P1's high
        // nibble of byte 5, which gives 0xF0.
        Assert.Equal(0xF0, UnityUSBPanel.LastRequest()[5]);   // first batch: 15 in P1's nibble
        Assert.False(flow.GetBool("AM-TicketsPaidOut"));
        // The pulse bit is set for one frame and then cleared, so it counts as one ticket: 20 - 1
        // = 19.
        UnityUSBPanel.Set(12, 0x20 | 0x80);          // one ticket-out pulse
        EngineHost.RunFrame();
        UnityUSBPanel.Set(12, 0x20);
        EngineHost.RunFrames(2);
        Assert.Equal(19, amc.ticketsToBePayedOut[0]);

        UnityUSBPanel.Set(12, 0x10);                 // P1 dispenser error: the owed tickets go to the cache
        EngineHost.RunFrames(3);
        Assert.True(panels.errorPanels[0].activeSelf);
        Assert.False(panels.errorPanels[1].activeSelf);
        Assert.Equal("19", panels.displayTicketsToBeGivenOutText[0].text);
        // Once cached, the 19 tickets are no longer owed on the live counter, which reads 0. Only
        // P1's panel shows the error.
        Assert.Equal(0, amc.ticketsToBePayedOut[0]);

        // The cabinet restarts: the cached tickets wait for the repair button (K), then go to the dispenser.
        EngineHost.Reset();
        EngineHost.SetPaths(Path.Combine(RepoRoot, "Assets", "StreamingAssets"), dataDir);
        BuildCabinet();
        new GameObject("Ticket Prompt").AddComponent<TicketRemainingPrompt>();
        // After 2.5 seconds the cached tickets are still held back. They go to the dispenser only
        // after the repair key is pressed.
        EngineHost.RunSeconds(2.5f);
        Assert.Equal(new[] { 19, 0, 0, 0 }, ArcadeBackendSettings.GetTicketsToBeGivenOut());
        Assert.Equal(0, ArcadeMachineCommunication.instance.ticketsToBePayedOut[0]);
        EngineHost.SetKey(KeyCode.K, true);
        EngineHost.RunFrames(2);
        Assert.Equal(19, ArcadeMachineCommunication.instance.ticketsToBePayedOut[0]);
        Assert.Equal(new[] { 0, 0, 0, 0 }, ArcadeBackendSettings.GetTicketsToBeGivenOut());
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void FreshBoardIsHandedTheOwedTicketsAsABatch()
    {
        BuildCabinet();
        EngineHost.RunSeconds(1.5f);
        // No dispenser status bits are set in the reply, yet the 5 tickets owed to P4 are sent as
        // a batch on the next frame.
        ArcadeMachineCommunication.instance.GivePlayerTickets(4, 5);
        EngineHost.RunFrame();
        // P4 uses the low nibble of byte 6, so 5 tickets read as 0x05.
        Assert.Equal(0x05, UnityUSBPanel.LastRequest()[6]);   // P4's nibble of the P3/P4 ticket byte
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void FullPanelShowsWhileADispenserIsInError()
    {
        BuildCabinet();
        TicketErrorCheck_FullPanel full = new GameObject("Ticket Error Full").AddComponent<TicketErrorCheck_FullPanel>();
        full.errorPanel = new GameObject("Error Panel");
        full.displayText = full.errorPanel.AddComponent<Text>();
        EngineHost.RunSeconds(1.5f);
        UnityUSBPanel.Set(13, 0x10);                 // P3 dispenser error
        EngineHost.RunFrames(3);
        Assert.True(full.errorPanel.activeSelf);
        Assert.Contains("Player3", full.displayText.text);
        // Clearing P3's error bit hides the panel again within three frames.
        UnityUSBPanel.Set(13, 0);
        EngineHost.RunFrames(3);
        Assert.False(full.errorPanel.activeSelf);
    }

    [Fact]
    public void EnteringTheStateSubtractsFromEveryPlayersCredits()
    {
        BuildCabinet();
        // The animator object is created only after credits are added, so its single state is
        // entered after the payments exist. Each player then goes from 2 to 1.
        RuntimeAnimatorController c = new RuntimeAnimatorController();
        c.AddState("Game Start", 1f, ScriptableObject.CreateInstance<SubtractFromCreditsOnStateEnter>());
        EngineHost.RunSeconds(1.5f);
        ArcadeMachineCommunication amc = ArcadeMachineCommunication.instance;
        amc.AddToAllPlayerPayments(2);
        new GameObject("Game Start").AddComponent<Animator>().runtimeAnimatorController = c;
        EngineHost.RunFrames(2);
        Assert.Equal(1, amc.GetPlayerCredits(1));
        Assert.Equal(1, amc.GetPlayerCredits(4));
    }

    /// <summary>The cabinet's vote screen: two options, each with a selection and a vote marker per player, a fill
    /// bar, and its button listed to be switched off on the cabinet; fired[i] counts option i's actions.</summary>
    static UI_VoteForButton_AM VoteScreen(int[] fired)
    {
        UI_VoteForButton_AM vote = new GameObject("Vote").AddComponent<UI_VoteForButton_AM>();
        vote.ButtonOptions = new UI_VoteForButtonOption_AM[2];
        for (int i = 0; i < 2; i++)
        {
            GameObject go = new GameObject("Option " + i);
            go.AddComponent<Image>();
            UI_VoteForButtonOption_AM o = vote.ButtonOptions[i] = go.AddComponent<UI_VoteForButtonOption_AM>();
            o.targetButton = go.AddComponent<Button>();
            o.deactivateOnArcadeMachine = new MonoBehaviour[] { o.targetButton };
            // Select runs at once through ToArray, so each name uses the current value of i.
            o.playerVoteIndicators = Enumerable.Range(1, 4).Select(p => new GameObject("P" + p + " voted " + i)).ToArray();
            o.playerSelectionIndicators = Enumerable.Range(1, 4).Select(p => new GameObject("P" + p + " on " + i)).ToArray();
            o.fillObject = new GameObject("Fill " + i);
            o.fillImage = o.fillObject.AddComponent<Image>();
            // In a C# for loop, one variable i is shared by all iterations. Without the copy n,
            // every listener would read i after the loop, when it equals 2, and index past the end
            // of fired.
            int n = i;
            o.buttonActions = new UnityEvent();
            o.buttonActions.AddListener(() => fired[n]++);
        }
        return vote;
    }

    [Fact]
    public void VoteScreenSelectionFollowsAPaidPlayersStick()
    {
        BuildCabinet();
        UI_VoteForButton_AM vote = VoteScreen(new int[2]);
        EngineHost.RunSeconds(1.5f);
        // P1 is paid directly, without a coin, which is enough for P1's stick to move a selection.
        ArcadeMachineCommunication.instance.AddToPlayerPayment(1, 1);
        UnityUSBPanel.Set(3, 0x04);                  // P1 stick down
        EngineHost.RunFrames(3);
        // Stick down moves P1 from option 0 to option 1. Indicator index 0 is P1.
        Assert.True(vote.ButtonOptions[1].playerSelectionIndicators[0].activeSelf);
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void PaidPlayersVotesFireTheChosenOptionOnceAndTheLeaderFiresWhenTimeRunsOut()
    {
        BuildCabinet();
        int[] fired = new int[2];
        UI_VoteForButton_AM vote = VoteScreen(fired);
        EngineHost.RunSeconds(1.5f);
        UnityUSBPanel.Set(11, 0x80 | 0x20);          // P1 and P2 coins
        EngineHost.RunFrames(4);
        UnityUSBPanel.Set(11, 0);
        // After the coins, P2 is shown on option 0. Unpaid P3 is not shown.
        Assert.True(vote.ButtonOptions[0].playerSelectionIndicators[1].activeSelf);
        Assert.False(vote.ButtonOptions[0].playerSelectionIndicators[2].activeSelf);
        UnityUSBPanel.Set(3, 0x04);                  // both sticks down, then both Jump
        UnityUSBPanel.Set(5, 0x04);
        EngineHost.RunFrames(3);
        UnityUSBPanel.Set(4, 0x40);
        UnityUSBPanel.Set(6, 0x40);
        EngineHost.RunSeconds(1f);
        // Both paid players voted for option 1, but its actions fired only once.
        Assert.Equal(new[] { 0, 1 }, fired);
        Assert.True(vote.ButtonOptions[1].playerVoteIndicators[1].activeSelf);
        // The click is invoked directly. Because the button is listed in
        // deactivateOnArcadeMachine, it is disabled and the count does not change.
        vote.ButtonOptions[0].targetButton.onClick.Invoke();   // on the cabinet clicks are not wired
        Assert.False(vote.ButtonOptions[0].targetButton.enabled);
        Assert.Equal(new[] { 0, 1 }, fired);

        // A new vote: P1 locks the first option, P2 (paid) does not vote; the leader fills, then fires.
        UnityUSBPanel.Set(3, 0); UnityUSBPanel.Set(5, 0); UnityUSBPanel.Set(6, 0);   // P1 still holds Jump
        fired = new int[2];
        vote = VoteScreen(fired);
        // Half the hold time after the time limit, the leading option's fill is shown at about
        // half, checked as between 0.3 and 0.7, and nothing has fired yet.
        EngineHost.RunSeconds(vote.timeLimit + vote.holdTime / 2);
        Assert.True(vote.ButtonOptions[0].fillObject.activeSelf);
        Assert.InRange(vote.ButtonOptions[0].fillImage.fillAmount, 0.3f, 0.7f);
        Assert.Equal(new[] { 0, 0 }, fired);
        // After one more full hold time, the leader fires exactly once.
        EngineHost.RunSeconds(vote.holdTime);
        Assert.Equal(new[] { 1, 0 }, fired);
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void InputTestScreenShowsTheBoardsReply()
    {
        // No cabinet is built here. The test screen reads the panel reply directly.
        UnityUSBPanel.Reset();
        ArcadeInputTest test = new GameObject("Input Test").AddComponent<ArcadeInputTest>();
        test.displayText = test.gameObject.AddComponent<Text>();
        UnityUSBPanel.Set(3, 0x05);
        EngineHost.RunFrames(3);
        // Each reply byte is printed as eight binary digits with the most significant bit first.
        // Byte 3 was set to 0x05, so it prints 00000101. Byte 0 was not set by Set.
        Assert.Contains("FrameData 0: 10101010 ", test.displayText.text);
        Assert.Contains("FrameData 3: 00000101 ", test.displayText.text);
    }

    /// <summary>
    /// The current state of layer 0 is compared against each cabinet state name in turn. The method
    /// returns null when the animator is in none of them.
    /// </summary>
    internal static string StateName(Animator a)
    {
        foreach (string s in new[] { "AM Boot", "AM Attract", "AM Play", "AM Game Over", "AM Backend Interface" })
            if (a.GetCurrentAnimatorStateInfo(0).IsName(s))
                return s;
        return null;
    }
}
