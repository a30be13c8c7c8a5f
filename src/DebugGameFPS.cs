/*
 * Shows the frame rate each frame as one over the unscaled time since the previous Update, so
 * timeScale changes do not affect it.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugGameFPS : MonoBehaviour {
    
	public Text debugPollingRate;
    float timeLastPolled;

	// Update is called once per frame
	void Update () {
        if (debugPollingRate) {
            // For example, 0.02 seconds between frames displays 50.00000.
            float timeBetweenPolls = Time.unscaledTime - timeLastPolled;
            timeLastPolled = Time.unscaledTime;
            debugPollingRate.text = (1f / timeBetweenPolls).ToString("0.00000");
        }
	}
}
