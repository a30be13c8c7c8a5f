/*
 * Component holding a layer mask field and a two-second delay value.
 */
using UnityEngine;

public class WalkThroughBoundries : MonoBehaviour
{
    LayerMask startingLayer;
    float timeDelay = 2f;

    void Start()
    {
    }
}
