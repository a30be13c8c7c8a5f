/*
 * Empty MonoBehaviour for arcade machine lights, with no fields or logic.
 */
using UnityEngine;

public class ArcadeMachineLightsManager : MonoBehaviour {
}
