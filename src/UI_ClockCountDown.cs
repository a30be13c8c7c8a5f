/*
 * Counts down from timeToCount, clamped to between 0 and timeToCount. It shows the remaining
 * fraction as fill and the whole seconds left as text.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_ClockCountDown : MonoBehaviour
{
    private float currentTime;
    public Image fillImage;
    public Text displayText;


    public float timeToCount = 15;
    // Use this for initialization
    void Start()
    {
        ResetClock();
    }

    public void ResetClock()
    {
        currentTime = timeToCount;
    }
    // Update is called once per frame
    void Update()
    {
        currentTime = Mathf.Clamp(currentTime - Time.deltaTime, 0f,timeToCount);
        float percentage = currentTime / timeToCount;

        if (fillImage)
        {
            fillImage.fillAmount = percentage;
        }
        // The value is truncated, not rounded: with 7.6 s left, the fill is 7.6/15 ≈ 0.51 and the
        // text reads "7".
        string theTimeString = ((int)currentTime).ToString();
        if (displayText)
        {
            displayText.text = theTimeString;
        }
    }
}
