/*
 * Steps a ConditionalGameObject's objectIndex through each of its entries on a timed coroutine.
 * StartIteration runs it, either when called directly or initialDelay after start on the Chronos
 * timeline when onStart is set. With an animation target, each step slides the target out, changes
 * the index, puts the target back at its recorded start position and slides it in, waiting
 * slideTime for each phase. It then waits delay before the next entry, and looping repeats the
 * whole cycle.
 */
using UnityEngine;
using System.Collections;


public class IterateConditionalGameObject : ChronosEffectedBehaviour
{
	public bool onStart;

	public ConditionalGameObject target;
    public AnimatedMovementDropIn animationTarget;

    Vector3 animStartPosition;

	public float delay = 2f; 

	public float initialDelay = 2f; 

    public bool looping;
    public bool playTutorialAudio;


	// Use this for initialization
	void Start()
	{
        if (animationTarget)
        {
            // The target stays hidden until the loop first reactivates it after an index change.
            animationTarget.gameObject.SetActive( false );
        }
        if ( onStart )
        {
            timeline.Plan( initialDelay, StartIteration );
        }
	}

    public void StartIteration ()
    {
        StartCoroutine( IterationLoop() );
        if (playTutorialAudio)
        {
            AudioCalloutManager.instance.PlayTutorialInstructions();
        }
    }

    IEnumerator IterationLoop ()
    {
        if (animationTarget)
        {
            // The start position is captured once per run, so every slide-in returns the target to
            // that same place.
            animStartPosition = animationTarget.GetStartPosition();
        }
        // With looping false the entries are cycled once and the coroutine ends.
        do
        {
            for (int i = 0; i < target.gameObjects.Length; i++ )
            {
                if (animationTarget)
                {
                    animationTarget.PullUp();
                    yield return new WaitForSeconds( animationTarget.slideTime );
                }
                    target.objectIndex = i;

                if (animationTarget)
                {
                    animationTarget.enabled = false;
                    animationTarget.SetStartPosition( animStartPosition );
                    animationTarget.enabled = true;
                    animationTarget.gameObject.SetActive( true );
                    yield return new WaitForSeconds( animationTarget.slideTime );
                }

                // Without an animation target and with delay 2, three entries give index 0, 1 and
                // 2 for 2 seconds each.
                yield return new WaitForSeconds( delay );
            }
        } while (looping);
    }

}
