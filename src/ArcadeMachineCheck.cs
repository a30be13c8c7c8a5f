using UnityEngine;

public class ArcadeMachineCheck : MonoBehaviour
{
    // Use this for initialization
    void Awake()
    {
        // Marks this as not an arcade machine, so ArenaCurrencyRewards keeps its default pools.
        GameFlow.animator.SetBool("isArcadeMachine", false);
    }
}
