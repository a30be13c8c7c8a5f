/*
 * Logs its RectTransform's anchored position to the console every frame.
 */
using UnityEngine;

public class DebugPlayerStatPosition : MonoBehaviour
{
    private RectTransform myRT;

	void Awake ()
    {
        myRT = GetComponent<RectTransform>();
	}
	
	void Update ()
    {
        Debug.Log(myRT.anchoredPosition);
	}
}
