/*
 * Starts a Fader coroutine toward an inspector-chosen fade state when the Animator enters this
 * state, exits it, or both. The coroutine runs on the Fader instance because a
 * StateMachineBehaviour cannot start coroutines itself.
 */
using UnityEngine;

public class Fade : StateMachineBehaviour {

    public bool onEnter;
    public Fader.FadeStates onEnterBecome;

    public bool onExit;
    public Fader.FadeStates onExitBecome;

    public bool animatorWaitForFadeComplete;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (onEnter)
        {
            // When an exit fade is also set up, the enter fade never makes the animator wait, so
            // animatorWaitForFadeComplete then applies only to the exit fade.
            if (onEnter && onExit)
            {
                Fader.instance.StartCoroutine(Fader.instance.Fade(onEnterBecome, false));
            }
            else
            {
                Fader.instance.StartCoroutine(Fader.instance.Fade(onEnterBecome, animatorWaitForFadeComplete));
            }
        }
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (onExit)
        {
            Fader.instance.StartCoroutine(Fader.instance.Fade(onExitBecome, animatorWaitForFadeComplete));
        }
    }
}
