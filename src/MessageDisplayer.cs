using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows queued Messages one at a time through the registered MessageDisplays. The current message
/// ends when it gets a result (its buttons through SubmitCancelSystem, or a result set from
/// outside), when its seconds run out (One to Five), or, for UntilNext, as soon as another message
/// is queued; then the next one is shown. A hidden object made on first use drives it each frame.
/// </summary>
public static class MessageDisplayer
{
    /// <summary>Seconds a display takes to slide from startPosition to endPosition.</summary>
    const float slideTime = 0.25f;

    static readonly List<MessageDisplay> displays = new List<MessageDisplay>();
    static readonly Queue<Message> queue = new Queue<Message>();

    static Message current;
    static MessageDisplay currentDisplay;
    static float shownTime;

    static MessageDisplayerDriver driver;

    public static Message CurrentMessage
    {
        get
        {
            CheckForEngineReset();
            return current;
        }
    }

    /// <summary>
    /// Called by each MessageDisplay in its Awake. The display's place on screen is its end
    /// position; a Top display slides in from one height above it.
    /// </summary>
    public static void AddMessageDisplay(MessageDisplay display)
    {
        EnsureDriver();
        if (display == null || displays.Contains(display))
            return;

        RectTransform rect = display.transform as RectTransform;
        if (rect != null)
        {
            display.endPosition = rect.anchoredPosition;
            display.startPosition = display.m_Location == Message.Location.Top
                ? display.endPosition + Vector2.up * rect.rect.height
                : display.endPosition;
        }
        displays.Add(display);
    }

    public static void QueueMessage(Message message)
    {
        EnsureDriver();
        if (message != null)
            queue.Enqueue(message);
    }

    /// <summary>
    /// Drops every waiting message and takes down the one showing; none of them gets a result.
    /// </summary>
    public static void ClearMessages()
    {
        CheckForEngineReset();
        queue.Clear();
        EndCurrent();
    }

    /// <summary>
    /// Once a frame, after every Update, so a press that queued a message is not also its answer.
    /// </summary>
    static void Tick()
    {
        if (current != null && IsFinished(current))
            EndCurrent();

        if (current == null && queue.Count > 0)
            Show(queue.Dequeue());

        if (current != null && currentDisplay != null)
        {
            RectTransform rect = currentDisplay.transform as RectTransform;
            if (rect != null)
            {
                float t = Mathf.Clamp01((Time.unscaledTime - shownTime) / slideTime);
                rect.anchoredPosition = Vector2.Lerp(currentDisplay.startPosition, currentDisplay.endPosition, t);
            }
        }
    }

    static bool IsFinished(Message message)
    {
        if (message.result != Message.RESULT_NULL)
            return true;

        switch (message.duration)
        {
            case Message.Duration.UntilNext:
                return queue.Count > 0;
            case Message.Duration.UntilInteract:
                return false;
            default:
                // One to Five are 1 to 5 seconds.
                return Time.unscaledTime - shownTime >= (int)message.duration;
        }
    }

    static void Show(Message message)
    {
        current = message;
        shownTime = Time.unscaledTime;
        current.AddListeners();

        currentDisplay = PickDisplay(message);
        if (currentDisplay == null)
        {
            Debug.Log("Message: " + message.message);
            return;
        }

        SetText(currentDisplay, 0, message.message);
        SetText(currentDisplay, 1, message.dismissCancel);
        SetText(currentDisplay, 2, message.submit);

        RectTransform rect = currentDisplay.transform as RectTransform;
        if (rect != null)
            rect.anchoredPosition = currentDisplay.startPosition;
        currentDisplay.gameObject.SetActive(true);
    }

    static void EndCurrent()
    {
        if (current != null)
            current.RemoveListeners();
        if (currentDisplay != null)
            currentDisplay.gameObject.SetActive(false);

        current = null;
        currentDisplay = null;
    }

    /// <summary>
    /// The display in the message's location with one button for Dismiss, two for Choice and none
    /// otherwise, and a dial when the message wants one; the closest match when none fits.
    /// </summary>
    static MessageDisplay PickDisplay(Message message)
    {
        displays.RemoveAll(d => d == null);

        int buttons = message.interaction == Message.InteractFunction.Choice ? 2
            : message.interaction == Message.InteractFunction.Dismiss ? 1 : 0;

        MessageDisplay best = null;
        int bestScore = -1;
        foreach (MessageDisplay display in displays)
        {
            int score = 0;
            if (display.m_Location == message.location)
                score += 4;
            if (display.buttonCount == buttons)
                score += 2;
            if (display.hasDial == message.showDial)
                score += 1;

            if (score > bestScore)
            {
                best = display;
                bestScore = score;
            }
        }
        return best;
    }

    /// <summary>
    /// Texts[0] is the message, Texts[1] the dismiss/cancel button, Texts[2] the submit button;
    /// a button text the message leaves null keeps the display's own.
    /// </summary>
    static void SetText(MessageDisplay display, int index, string text)
    {
        if (text == null || display.Texts == null || index >= display.Texts.Length || display.Texts[index] == null)
            return;

        display.Texts[index].text = text;
    }

    static void EnsureDriver()
    {
        CheckForEngineReset();
        if (driver == null)
        {
            GameObject go = new GameObject("_MessageDisplayer");
            Object.DontDestroyOnLoad(go);
            driver = go.AddComponent<MessageDisplayerDriver>();
        }
    }

    /// <summary>
    /// The driver is kept across scenes, so finding it destroyed means the whole world was torn
    /// down: the messages and displays of that world are dropped too.
    /// </summary>
    static void CheckForEngineReset()
    {
        if (!ReferenceEquals(driver, null) && driver == null)
        {
            driver = null;
            if (current != null)
                current.RemoveListeners();
            queue.Clear();
            displays.Clear();
            current = null;
            currentDisplay = null;
        }
    }

    class MessageDisplayerDriver : MonoBehaviour
    {
        void LateUpdate()
        {
            Tick();
        }
    }
}
