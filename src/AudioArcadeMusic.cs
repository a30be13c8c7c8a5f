/*
 * Empty MonoBehaviour for arcade music; it imports FMODUnity but defines nothing.
 */
using UnityEngine;
using FMODUnity;

public class AudioArcadeMusic : MonoBehaviour {
}
