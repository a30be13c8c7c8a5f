/*
 * Holds one on-screen message's text, placement, duration and optional dismiss or submit/cancel
 * interaction, and reports the chosen result to OnInteract subscribers. AddListeners hooks the
 * result methods onto SubmitCancelSystem's global inputs according to the interaction type. The
 * first result method to run stores its result, notifies subscribers and detaches every hook, so
 * later inputs no longer reach this message.
 */
using UnityEngine;
using System;
using UnityEngine.Events;

[Serializable]
public class Message
{
    public string message;
	public Location location;

	public Duration duration;
    public bool showDial;

    public enum Duration { UntilNext, One, Two, Three, Four, Five, UntilInteract }
    public enum Location { Top, Middle }

	/// <summary>
	/// Empty until a result method runs. Afterwards it holds one of the RESULT_ constants.
	/// </summary>
	public string result = string.Empty;
    public InteractFunction interaction;
    public enum InteractFunction { None, Dismiss, Choice }

    public const string RESULT_NULL = "";
    public const string RESULT_SUBMIT = @"submit";
    public const string RESULT_CANCEL = @"cancel";
    public const string RESULT_DISMISS = @"dismiss";

    public string dismissCancel;
    public string submit;

    public event Interact OnInteract; //event to return which button was clicked

	public delegate void Interact(string result);


	/// <summary>
	/// Used for timed or until-next messages, and it attaches no interaction.
	/// </summary>
	public Message(string msg, Location loc, Duration dur, bool dial = false)
	{
		this.message = msg;

		this.location = loc;
		this.duration = dur;

        this.showDial = dial;
        this.interaction = InteractFunction.None;
	}

    /// <summary>
    /// The interactive constructors set duration to UntilInteract whatever else is passed.
    /// </summary>
    public Message(string msg, Location loc, InteractFunction func, bool dial)
    {
        this.message = msg;
        this.location = loc;
        this.duration = Duration.UntilInteract;
        this.showDial = dial;
        this.interaction = func;
    }

    public Message(string msg, Location loc, InteractFunction func, bool dial, string dismissCancelButtonText)
    {
        this.message = msg;
        this.location = loc;
        this.duration = Duration.UntilInteract;
        this.showDial = dial;
        this.interaction = func;
        this.dismissCancel = dismissCancelButtonText;
    }

    public Message(string msg, Location loc, InteractFunction func, bool dial, string dismissCancelButtonText, string submitButtonText)
    {
        this.message = msg;
        this.location = loc;
        this.duration = Duration.UntilInteract;
        this.showDial = dial;
        this.interaction = func;
        this.dismissCancel = dismissCancelButtonText;
        this.submit = submitButtonText;
    }

	public void ReturnResultConfirm()
	{ 
		result = RESULT_SUBMIT;

		if (OnInteract != null)
			OnInteract( result );
			
        // Runs after notifying, so hooks that a handler adds through AddListeners during the
        // callback are removed as well.
        RemoveListeners();
	}

	public void ReturnResultDeny()
	{
		result = RESULT_CANCEL;

		if (OnInteract != null)
			OnInteract( result );
			
        RemoveListeners();
	}

	public void ReturnResultDismiss()
	{
		result = RESULT_DISMISS;

		if (OnInteract != null)
			OnInteract( result );
			
        RemoveListeners();
	}
    public void AddListeners ()
    {
        switch (interaction)
        {
        case InteractFunction.Choice:
            // For a Choice, submit confirms and cancel denies.
            SubmitCancelSystem.AnySubmit.AddListener( ReturnResultConfirm );
            SubmitCancelSystem.AnyCancel.AddListener( ReturnResultDeny );
            break;
        case InteractFunction.Dismiss:
            // For a Dismiss, any interaction dismisses the message.
            SubmitCancelSystem.OnAnyInteract += ReturnResultDismiss;
            break;
        // None adds no hooks, so such a message never reports a result through these inputs.
        default:
            break;
        }
    }
    public void RemoveListeners()
    {
        SubmitCancelSystem.AnySubmit.RemoveListener( ReturnResultConfirm );
        SubmitCancelSystem.AnyCancel.RemoveListener( ReturnResultDeny );

        // Removing a handler that was never added does nothing for C# events and UnityEvents, so
        // this clears every possible hook whatever the interaction type.
        SubmitCancelSystem.OnAnyInteract -= ReturnResultConfirm;
        SubmitCancelSystem.OnAnyInteract -= ReturnResultDeny;
        SubmitCancelSystem.OnAnyInteract -= ReturnResultDismiss;
    }

    public void ClearOnInteract ()
	{
        // Drops every subscriber, while the input hooks stay until RemoveListeners runs.
        OnInteract = null;
	}
}
