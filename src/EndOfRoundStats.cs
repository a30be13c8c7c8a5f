using UnityEngine;

public class EndOfRoundStats : StateMachineBehaviour {

    private float delayTimer = 0;
    public float delayBeforeStatsDrop = 2;

    // OnStateEnter is called before OnStateEnter is called on any state inside this state machine
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Reset on each entry so every round waits the full delay again.
        delayTimer = 0;
    }

    // OnStateUpdate is called before OnStateUpdate is called on any state inside this state machine
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        delayTimer += Time.deltaTime;

        // With the default of 2, the panel appears on the first frame after two seconds of scaled
        // time. It is activated again on every frame after that.
        if(delayTimer > delayBeforeStatsDrop)
        {
            CanvasPostRound.instance.gameObject.SetActive(true);
        }
    }

    // OnStateExit is called before OnStateExit is called on any state inside this state machine
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Logs the four scores only; it changes no state.
        Debug.Log((("Player 1 score => " + StatsManager.p1DeathmatchScore) + System.Environment.NewLine)
            + ("Player 2 score => " + StatsManager.p2DeathmatchScore) + System.Environment.NewLine
            + ("Player 3 score => " + StatsManager.p3DeathmatchScore) + System.Environment.NewLine
            + ("Player 4 score => " + StatsManager.p4DeathmatchScore));
    }
}
