/*
 * Plays the car horn once when a Player enters; any exit clears the flag, so the next Player entry
 * honks again.
 */
using UnityEngine;

/// <summary>
/// Trigger zone for the car honk.
/// </summary>
public class CarHonk : MonoBehaviour {

    bool birbDetected;

    private void OnTriggerEnter(Collider other)
    {
        if(!birbDetected && other.tag == "Player")
        {
            birbDetected = true;
            FMODUnity.RuntimeManager.PlayOneShot("event:/Environment/Big Pollo/Car Horn");
        }
    }


    private void OnTriggerExit(Collider other)
    {
        birbDetected = false;
    }

}
