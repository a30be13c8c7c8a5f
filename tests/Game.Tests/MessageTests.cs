/*
 * Tests messages that MessageDisplayer queues and the submit and cancel input that answers them.
 * InputAsAtBoot resets the static input listeners and events that earlier tests may have filled,
 * and then creates the SubmitCancelSystem. Display builds a message panel for a Location with a
 * text slot per button. The tests queue messages on the static MessageDisplayer, drive the
 * keyboard or a virtual pad, and check which panel shows which message and which answer each
 * message receives.
 */
using System.Collections.Generic;
using InControl;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

/// <summary>Messages and dialogs answered with submit/cancel.</summary>
public class MessageTests : EngineTest
{
    /// <summary>The input listeners PlayerInputManager makes, and no listeners left from earlier tests.</summary>
    internal static void InputAsAtBoot()
    {
        PlayerInputManager.keyboardListener = PlayerActions.CreateWithDefaultKeyboardBindings();
        PlayerInputManager.joystickListener = PlayerActions.CreateWithDefaultControllerBindings();
        // New events and cleared static handlers, so that counts taken later in a test include
        // only that test's subscribers.
        SubmitCancelSystem.AnySubmit = new UnityEvent();
        SubmitCancelSystem.AnyCancel = new UnityEvent();
        SubmitCancelSystem.OnAnyCancelHeld = null;
        UiSceneKit.ClearStaticEvent(typeof(SubmitCancelSystem), "OnAnyInteract");
        UiSceneKit.ClearStaticEvent(typeof(ButtonPromptDictionary), "OnDisplayTypeChanged");
        // Created after the reset, so the system works with the fresh listeners and events.
        new GameObject("_SubmitCancel").AddComponent<SubmitCancelSystem>();
    }

    /// <summary>A message panel: its text, a text per button, and a button prompt per button.</summary>
    internal static MessageDisplay Display(Transform canvas, string name, Message.Location location, int buttons)
    {
        // The panel is built inactive, so MessageDisplay sees its Location and Texts on first
        // enable.
        GameObject panel = UiSceneKit.Ui(name, canvas, 600f, 200f);
        panel.SetActive(false);
        // Texts[0] is the message and Texts[1..] are the buttons, in the order Cancel then Submit.
        // With buttons = 1 that gives [Text, Cancel], and with 2 it gives [Text, Cancel, Submit].
        // buttons can be at most 2, since there are only two names.
        List<Text> texts = new List<Text> { UiSceneKit.Label("Text", panel.transform) };
        string[] buttonNames = { "Cancel", "Submit" };
        for (int i = 0; i < buttons; i++)
        {
            texts.Add(UiSceneKit.Label(buttonNames[i], panel.transform));
            GameObject prompt = UiSceneKit.Ui(buttonNames[i] + " Prompt", panel.transform);
            prompt.AddComponent<Image>();
            ButtonPromptDisplay display = prompt.AddComponent<ButtonPromptDisplay>();
            // Each prompt gets one sprite per device type, and the sprites are told apart only by
            // name.
            display.keyboardPrompt = new Sprite { name = "Key" };
            display.xbox360Prompt = new Sprite { name = "X360" };
            display.xboxOnePrompt = new Sprite { name = "XOne" };
            display.playstation4Prompt = new Sprite { name = "PS4" };
        }
        MessageDisplay md = panel.AddComponent<MessageDisplay>();
        md.m_Location = location;
        md.Texts = texts.ToArray();
        panel.SetActive(true);
        return md;
    }

    [Fact]
    public void CancelAsksToGoBackAndSubmitTakesTheFlowBack()
    {
        InputAsAtBoot();
        Transform canvas = UiSceneKit.Canvas();
        MessageDisplay panel = Display(canvas, "Choice", Message.Location.Middle, 2);
        // In Player Lobby, GoBackFunctionality asks before going back; the GoBack trigger leads to
        // a state whose ClearMessageDisplayer clears the messages.
        RuntimeAnimatorController flow = new RuntimeAnimatorController();
        flow.AddParameter("GoBack", AnimatorControllerParameterType.Trigger);
        flow.AddState("Player Lobby", 1f, ScriptableObject.CreateInstance<GoBackFunctionality>());
        flow.AddState("To Choose Game Mode", 1f, ScriptableObject.CreateInstance<ClearMessageDisplayer>());
        flow.AddTransition("Player Lobby", "To Choose Game Mode").AddCondition(AnimatorConditionMode.If, 0f, "GoBack");
        GameObject gameFlow = new GameObject("GameFlow");
        // The GameFlow object is kept inactive until both the animator and GameFlow are on it.
        gameFlow.SetActive(false);
        Animator animator = gameFlow.AddComponent<Animator>();
        animator.runtimeAnimatorController = flow;
        gameFlow.AddComponent<GameFlow>();
        gameFlow.SetActive(true);
        EngineHost.RunFrame();
        // With no message queued, the panel stays hidden.
        Assert.False(panel.gameObject.activeSelf);
        // Drains the text changes from setup, so that the next call returns only the dialog's
        // texts.
        UIScreen.TakeChangedTexts();

        // Escape is a cancel, and in Player Lobby it brings up the go-back question with No on
        // Cancel and Yes on Submit.
        UiSceneKit.Tap(KeyCode.Escape);
        Assert.True(panel.gameObject.activeSelf);
        List<string> screen = UIScreen.TakeChangedTexts();
        Assert.Contains("Canvas/Choice/Text: Go back to the title screen?", screen);
        Assert.Contains("Canvas/Choice/Cancel: No", screen);
        Assert.Contains("Canvas/Choice/Submit: Yes", screen);
        Message asked = MessageDisplayer.CurrentMessage;

        // Space submits. The message's result becomes "submit", the flow moves on, and entering
        // the new state clears the message and hides the panel.
        UiSceneKit.Tap(KeyCode.Space);
        EngineHost.RunFrame();
        Assert.Equal("submit", asked.result);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("To Choose Game Mode"));
        Assert.False(panel.gameObject.activeSelf);
        Assert.Null(MessageDisplayer.CurrentMessage);
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void MessagesQueueTimeOutAndTakeTheirAnswers()
    {
        InputAsAtBoot();
        Transform canvas = UiSceneKit.Canvas();
        // Three panels: Middle has no buttons, Dismiss is a Middle panel with one button, and Top
        // is placed at the top.
        MessageDisplay middle = Display(canvas, "Middle", Message.Location.Middle, 0);
        MessageDisplay dismiss = Display(canvas, "Dismiss", Message.Location.Middle, 1);
        MessageDisplay top = Display(canvas, "Top", Message.Location.Top, 0);
        // The resting position of the top panel, taken before any message slides it.
        Vector2 topEnd = top.GetComponent<RectTransform>().anchoredPosition;
        EngineHost.RunFrame();

        // A two-second Middle message is shown first; the until-next Top message waits in the
        // queue behind it.
        Message timed = new Message("lost", Message.Location.Middle, Message.Duration.Two);
        Message untilNext = new Message("joining", Message.Location.Top, Message.Duration.UntilNext, true);
        MessageDisplayer.QueueMessage(timed);
        MessageDisplayer.QueueMessage(untilNext);
        EngineHost.RunFrame();
        Assert.Same(timed, MessageDisplayer.CurrentMessage);
        Assert.Equal("lost", middle.Texts[0].text);

        // Two seconds later the next one slides in from above its place.
        EngineHost.RunSeconds(2.05f);
        Assert.Same(untilNext, MessageDisplayer.CurrentMessage);
        Assert.False(middle.gameObject.activeSelf);
        Assert.True(top.GetComponent<RectTransform>().anchoredPosition.y > topEnd.y);
        // Half a second is enough for the slide to settle exactly at the resting position.
        EngineHost.RunSeconds(0.5f);
        Assert.Equal(topEnd, top.GetComponent<RectTransform>().anchoredPosition);

        // An until-next message gives way to the next; a dismiss message takes any input (here the pad's B).
        Message notice = new Message("need join", Message.Location.Middle, Message.InteractFunction.Dismiss, false, "OK");
        string answer = null;
        notice.OnInteract += r => answer = r;
        MessageDisplayer.QueueMessage(notice);
        EngineHost.RunFrame();
        Assert.Same(notice, MessageDisplayer.CurrentMessage);
        Assert.Equal("OK", dismiss.Texts[1].text);
        // An until-next message that is replaced without being answered keeps RESULT_NULL.
        Assert.Equal(Message.RESULT_NULL, untilNext.result);
        // A virtual pad on slot 1. Action2, its B button, is pressed for one frame and then
        // released.
        VirtualPad pad = VirtualPad.Attach(1);
        pad.SetButton(InputControlType.Action2, true);
        EngineHost.RunFrame();
        pad.SetButton(InputControlType.Action2, false);
        Assert.Equal("dismiss", answer);
        // The answered message is removed from display on the next frame.
        EngineHost.RunFrame();
        Assert.Null(MessageDisplayer.CurrentMessage);

        // Clearing drops the shown and the waiting messages without an answer.
        Message choice = new Message("sure?", Message.Location.Middle, Message.InteractFunction.Choice, false, "no", "yes");
        MessageDisplayer.QueueMessage(choice);
        MessageDisplayer.QueueMessage(new Message("later", Message.Location.Middle, Message.Duration.One));
        EngineHost.RunFrame();
        // Clears both the shown choice and the waiting message, so the Space tap afterwards
        // answers nothing and the choice keeps RESULT_NULL.
        MessageDisplayer.ClearMessages();
        UiSceneKit.Tap(KeyCode.Space);
        Assert.Equal(Message.RESULT_NULL, choice.result);
        Assert.Null(MessageDisplayer.CurrentMessage);
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void TheStartsMessageCanvasShowsGoOfflinesChoiceWithItsTwoLabels()
    {
        // Builds the start scene, including its message canvas.
        FirstScene.Build(false);
        EngineHost.RunFrame();
        // GoOffline queues a choice, which appears on the "Message Middle Choice" panel with its
        // two labels.
        new GameObject("Go Offline").AddComponent<UI_ButtonGenericFunctions>().GoOffline();
        EngineHost.RunFrame();
        List<string> screen = UIScreen.TakeChangedTexts();
        Assert.Contains("Canvas - Messages/Message Middle Choice/Cancel: No", screen);
        Assert.Contains("Canvas - Messages/Message Middle Choice/Submit: Yes", screen);
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void SubmitCancelHearsKeyboardAndPadsAndHeldCancelOncePerHold()
    {
        InputAsAtBoot();
        int submits = 0, cancels = 0, interacts = 0, held = 0;
        SubmitCancelSystem.AnySubmit.AddListener(() => submits++);
        SubmitCancelSystem.AnyCancel.AddListener(() => cancels++);
        SubmitCancelSystem.OnAnyInteract += () => interacts++;
        SubmitCancelSystem.OnAnyCancelHeld += () => held++;
        EngineHost.RunFrame();

        // The pad's A held for three frames counts as one submit. Backspace then gives one cancel.
        // Both count as an interact, which makes two.
        VirtualPad pad = VirtualPad.Attach(1);
        pad.SetButton(InputControlType.Action1, true);
        EngineHost.RunFrames(3);
        pad.SetButton(InputControlType.Action1, false);
        UiSceneKit.Tap(KeyCode.Backspace);
        Assert.Equal(1, submits);
        Assert.Equal(1, cancels);
        Assert.Equal(2, interacts);

        // A held cancel fires only after Escape has been held about a second. 0.9 seconds is too
        // early, and another 2 seconds still gives just one, since each hold fires only once.
        EngineHost.SetKey(KeyCode.Escape, true);
        EngineHost.RunSeconds(0.9f);
        Assert.Equal(0, held);
        EngineHost.RunSeconds(2f);
        Assert.Equal(1, held);
        // Releasing for a frame ends the hold, so a new 1.1-second hold fires a second time.
        // Cancels reach 3: the Backspace tap plus the two Escape presses.
        EngineHost.SetKey(KeyCode.Escape, false);
        EngineHost.RunFrame();
        EngineHost.SetKey(KeyCode.Escape, true);
        EngineHost.RunSeconds(1.1f);
        Assert.Equal(2, held);
        Assert.Equal(3, cancels);

        // Space is both Submit and Jump on the keyboard; the pad's A is both too, and B cancels.
        PlayerActions keys = PlayerInputManager.keyboardListener;
        // Space and D held together: Space counts as both Jump and Submit, and D moves right,
        // giving Move.X = 1.
        EngineHost.SetKey(KeyCode.Space, true);
        EngineHost.SetKey(KeyCode.D, true);
        EngineHost.RunFrame();
        Assert.True(keys.Jump.IsPressed && keys.Submit.IsPressed);
        Assert.Equal(1f, keys.Move.X);
        // Only the keyboard listener reports itself as keyboard, not the joystick listener.
        Assert.True(keys.IsKeyboard() && !PlayerInputManager.joystickListener.IsKeyboard());
        Assert.Empty(EngineHost.exceptions);
    }
}
