using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Turns the players' Submit and Cancel presses into static events, once a frame. The colour
/// events follow the actions of the player in that colour's slot (Red is slot 0, Blue 1, Yellow 2,
/// Green 3); the Any events also hear the shared joystick and keyboard listeners, so a menu can be
/// answered before anyone has joined. Lives on a manager object that stays across scenes.
/// </summary>
public class SubmitCancelSystem : MonoBehaviour
{
    public delegate void SubmitCancelAction();

    public static UnityEvent AnySubmit = new UnityEvent();
    public static UnityEvent AnyCancel = new UnityEvent();
    /// <summary>Any submit or cancel.</summary>
    public static event SubmitCancelAction OnAnyInteract;
    /// <summary>A plain field, not an event, so that UI can test whether anything listens.</summary>
    public static SubmitCancelAction OnAnyCancelHeld;

    public static UnityEvent RedSubmit = new UnityEvent();
    public static UnityEvent RedCancel = new UnityEvent();
    public static UnityEvent RedCancelHeld = new UnityEvent();
    public static UnityEvent BlueSubmit = new UnityEvent();
    public static UnityEvent BlueCancel = new UnityEvent();
    public static UnityEvent BlueCancelHeld = new UnityEvent();
    public static UnityEvent YellowSubmit = new UnityEvent();
    public static UnityEvent YellowCancel = new UnityEvent();
    public static UnityEvent YellowCancelHeld = new UnityEvent();
    public static UnityEvent GreenSubmit = new UnityEvent();
    public static UnityEvent GreenCancel = new UnityEvent();
    public static UnityEvent GreenCancelHeld = new UnityEvent();

    /// <summary>The actions of the player in each colour's slot; null while the slot is empty.</summary>
    public static PlayerActions red;
    public static PlayerActions blue;
    public static PlayerActions yellow;
    public static PlayerActions green;

    /// <summary>Seconds Cancel must be held before the held events fire (once per hold).</summary>
    public float cancelHoldTime = 1f;

    private float[] cancelHeldTimes = new float[4];
    private float anyCancelHeldTime;

    void Update()
    {
        UpdateColourActions();

        bool anySubmit = false;
        bool anyCancel = false;
        bool anyCancelHeld = false;

        PollColour(red, 0, RedSubmit, RedCancel, RedCancelHeld);
        PollColour(blue, 1, BlueSubmit, BlueCancel, BlueCancelHeld);
        PollColour(yellow, 2, YellowSubmit, YellowCancel, YellowCancelHeld);
        PollColour(green, 3, GreenSubmit, GreenCancel, GreenCancelHeld);

        PlayerActions[] listeners = { PlayerInputManager.joystickListener, PlayerInputManager.keyboardListener, red, blue, yellow, green };
        for (int i = 0; i < listeners.Length; i++)
        {
            if (listeners[i] == null)
                continue;
            anySubmit |= listeners[i].Submit.WasPressed;
            anyCancel |= listeners[i].Cancel.WasPressed;
            anyCancelHeld |= listeners[i].Cancel.IsPressed;
        }

        // One hold timer for "anyone holds Cancel", so two players holding do not fire it twice.
        if (anyCancelHeld)
        {
            float before = anyCancelHeldTime;
            anyCancelHeldTime += Time.unscaledDeltaTime;
            if (before < cancelHoldTime && anyCancelHeldTime >= cancelHoldTime && OnAnyCancelHeld != null)
                OnAnyCancelHeld();
        }
        else
        {
            anyCancelHeldTime = 0f;
        }

        if (anySubmit)
            AnySubmit.Invoke();
        if (anyCancel)
            AnyCancel.Invoke();
        if ((anySubmit || anyCancel) && OnAnyInteract != null)
            OnAnyInteract();
    }

    /// <summary>
    /// Reads the slots' actions from the PlayerManager, the owner of the slots.
    /// </summary>
    void UpdateColourActions()
    {
        red = GetSlotActions((int)PlayerColour.Red);
        blue = GetSlotActions((int)PlayerColour.Blue);
        yellow = GetSlotActions((int)PlayerColour.Yellow);
        green = GetSlotActions((int)PlayerColour.Green);
    }

    static PlayerActions GetSlotActions(int slotIndex)
    {
        if (PlayerManager.instance == null || PlayerManager.instance.PlayerSlots == null || slotIndex >= PlayerManager.instance.PlayerSlots.Length)
            return null;

        PlayerSlot slot = PlayerManager.instance.PlayerSlots[slotIndex];
        if (slot == null || slot.m_ArrowHeadsPlayerLink == null)
            return null;

        return slot.m_ArrowHeadsPlayerLink.m_PlayerActions;
    }

    void PollColour(PlayerActions actions, int index, UnityEvent submit, UnityEvent cancel, UnityEvent cancelHeld)
    {
        if (actions == null)
        {
            cancelHeldTimes[index] = 0f;
            return;
        }

        if (actions.Submit.WasPressed)
            submit.Invoke();
        if (actions.Cancel.WasPressed)
            cancel.Invoke();

        if (actions.Cancel.IsPressed)
        {
            float before = cancelHeldTimes[index];
            cancelHeldTimes[index] += Time.unscaledDeltaTime;
            if (before < cancelHoldTime && cancelHeldTimes[index] >= cancelHoldTime)
                cancelHeld.Invoke();
        }
        else
        {
            cancelHeldTimes[index] = 0f;
        }
    }
}
