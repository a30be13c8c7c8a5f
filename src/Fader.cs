/*
 * Fades a graphic through one shared instance, the Fader that woke last. Fade cross-fades the
 * alpha to 0 or 1 over fadeInSeconds, waits until the renderer reaches it, and can then fire the
 * animator's FadeComplete trigger.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using FMODUnity;

public class Fader : MonoBehaviour
{
    public static Fader instance;
    public Graphic myGraphic;
    [HideInInspector]
    public float fadeInSeconds = .3f;

    void Awake()
    {
        instance = this;
    }

    public enum FadeStates
    {
        Transparent,
        Opaque
    }

    public IEnumerator Fade(FadeStates desiredState, bool animatorWaitForFadeComplete)
    {
        // The enum's GetHashCode is its value, so Transparent targets alpha 0 and Opaque alpha 1;
        // the true flag makes the fade ignore time scale.
        myGraphic.CrossFadeAlpha(desiredState.GetHashCode(), fadeInSeconds, true);
        // Waits on the canvas renderer alpha, which is what the cross-fade drives, until it reaches 0 or 1.
        yield return new WaitUntil(() => Mathf.Approximately(myGraphic.canvasRenderer.GetAlpha(), desiredState.GetHashCode()) );
        if(animatorWaitForFadeComplete)
        {
            GameFlow.animator.SetTrigger("FadeComplete");
        }
    }
}
