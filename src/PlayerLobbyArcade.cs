/*
 * Shows a countdown of ten seconds from when the object wakes, and once it has elapsed, sets the
 * animator's PlayersReady flag on every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerLobbyArcade : MonoBehaviour {
  Text text;
  float timer;

  void Awake () {
    text = GetComponentInChildren<Text>();
    timer = Time.time;

    
  }

  void Update () {
    text.text = "GAME WILL START IN ... " + (int)(10 - (Time.time - timer)); 
    if (Time.time > timer + 10) { // if room doesn't fill up. 
      GameFlow.animator.SetBool("PlayersReady", true);
    }
  }
}
