/*
 * Lets one chosen player colour, or any player, back out to the title screen while this Animator
 * state is active. On entry it subscribes ListenForResult to the cancel event that matches
 * authority and held, and on exit it removes it from the same event, so the two switches must stay
 * in step. Each cancel queues a localized yes/no prompt, and only a submit answer sets the GoBack
 * trigger on GameFlow's animator.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class GoBackFunctionality : StateMachineBehaviour {

    /// <summary>
    /// Selects whose cancel input counts; Any uses the shared AnyCancel events instead of a
    /// colour-specific pair.
    /// </summary>
    public enum Authority { Any, Red, Green, Yellow, Blue }
    public Authority authority;

    /// <summary>
    /// When true, the state reacts to a held cancel instead of a single press.
    /// </summary>
    public bool held;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Listeners are added on every entry, so an entry with no matching exit leaves an extra
        // subscription, and each later cancel would then queue one more prompt.
        switch(authority)
        {
            case Authority.Any:
                if(held == true)
                {
                    // For Any, the held cancel is a C# event rather than a UnityEvent, so it is
                    // joined with += here and must be left with -= on exit.
                    SubmitCancelSystem.OnAnyCancelHeld += ListenForResult;
                }

                else
                {
                    SubmitCancelSystem.AnyCancel.AddListener(ListenForResult);
                }
                break;


            case Authority.Red:
                if (held == true)
                {
                    SubmitCancelSystem.RedCancelHeld.AddListener(ListenForResult);
                }

                else
                {
                    SubmitCancelSystem.RedCancel.AddListener(ListenForResult);
                }
                break;

            case Authority.Green:
                if (held == true)
                {
                    SubmitCancelSystem.GreenCancelHeld.AddListener(ListenForResult);
                }

                else
                {
                    SubmitCancelSystem.GreenCancel.AddListener(ListenForResult);
                }
                break;

            case Authority.Yellow:
                if (held == true)
                {
                    SubmitCancelSystem.YellowCancelHeld.AddListener(ListenForResult);
                }

                else
                {
                    SubmitCancelSystem.YellowCancel.AddListener(ListenForResult);
                }
                break;

            case Authority.Blue:
                if (held == true)
                {
                    SubmitCancelSystem.BlueCancelHeld.AddListener(ListenForResult);
                }

                else
                {
                    SubmitCancelSystem.BlueCancel.AddListener(ListenForResult);
                }
                break;

        }
    }

    /// <summary>
    /// This mirrors OnStateEnter case for case. authority and held must not change while the state
    /// is active, or the removal targets a different event than the one subscribed.
    /// </summary>
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        switch (authority)
        {
            case Authority.Any:
                if (held == true)
                {
                    SubmitCancelSystem.OnAnyCancelHeld -= ListenForResult;
                }

                else
                {
                    SubmitCancelSystem.AnyCancel.RemoveListener(ListenForResult);
                }
                break;


            case Authority.Red:
                if (held == true)
                {
                    SubmitCancelSystem.RedCancelHeld.RemoveListener(ListenForResult);
                }

                else
                {
                    SubmitCancelSystem.RedCancel.RemoveListener(ListenForResult);
                }
                break;

            case Authority.Green:
                if (held == true)
                {
                    SubmitCancelSystem.GreenCancelHeld.RemoveListener(ListenForResult);
                }

                else
                {
                    SubmitCancelSystem.GreenCancel.RemoveListener(ListenForResult);
                }
                break;

            case Authority.Yellow:
                if (held == true)
                {
                    SubmitCancelSystem.YellowCancelHeld.RemoveListener(ListenForResult);
                }

                else
                {
                    SubmitCancelSystem.YellowCancel.RemoveListener(ListenForResult);
                }
                break;

            case Authority.Blue:
                if (held == true)
                {
                    SubmitCancelSystem.BlueCancelHeld.RemoveListener(ListenForResult);
                }

                else
                {
                    SubmitCancelSystem.BlueCancel.RemoveListener(ListenForResult);
                }
                break;

        }
    }

    void ListenForResult()
    {
        // Builds a choice prompt in the middle of the screen asking about a return to the title,
        // with localized no and yes labels.
        Message message = new Message(LocalizationDictionary.GetTextFromKey("backToTitle"),
            Message.Location.Middle,
            Message.InteractFunction.Choice,
            false,
            LocalizationDictionary.GetTextFromKey("no"),
            LocalizationDictionary.GetTextFromKey("yes"));


        // The answer arrives later through OnInteract, once the queued message has been shown and
        // answered.
        message.OnInteract += SetGoBackTrigger;

        MessageDisplayer.QueueMessage(message);
    }

    void SetGoBackTrigger(string result)
    {
        // Only the exact string "submit" fires GoBack; any other result leaves the flow where it
        // is.
        if(result == "submit")
        {
            GameFlow.animator.SetTrigger("GoBack");
        }
    }
}
