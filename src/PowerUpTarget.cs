using UnityEngine;
using UnityEngine.UI;

public class PowerUpTarget : ChronosEffectedBehaviour {

    public int IDNumber;

    public Image timerImage;
    public float totalTime;

    float timer = 1; //start at full
    bool setTimer = true;

    private void Awake()
    {
        //Set timer every time we turn on.
        timer = 1;
        setTimer = true;
    }

    void Update()
    {
        // Refills on the first Update after Awake, then drains to zero over totalTime seconds of
        // Chronos time.
        if (setTimer) { timer = 1; setTimer = false; }

        timer -= timeline.deltaTime / totalTime;
        timerImage.fillAmount = timer;
    }
}
