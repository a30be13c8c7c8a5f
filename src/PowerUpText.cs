/*
 * Shows a power-up banner: UpdateText activates the object, optionally scales the text in, sets
 * the label from the power-up type, then schedules Disable after the duration in seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerUpText : MonoBehaviour {
    
	public Text targetText;
    
	// Use this for initialization
	public void Start () {
        // Without a Canvas on this object, Start does nothing.
        Canvas canvas = GetComponent<Canvas>();
	    
		if(canvas)
	    {
			canvas.worldCamera = Camera.main;
	    }
	}
    
	public void UpdateText()
	{
		UpdateText(true, 3f, PowerUpType.Armor);
	}
    
	public void UpdateText (bool playIntro, float duration, PowerUpType powerUpType)
	{
		gameObject.SetActive(true);
		
		if(playIntro)
		{
			PlayIntro();
		}
		
		// A type with no case here keeps the previous text.
		switch (powerUpType)
		{
			case PowerUpType.BearTrap:
				targetText.text = "Bear Trap!"; break;
			case PowerUpType.Fire:
				targetText.text = "Fire Arrow!"; break;
			case PowerUpType.Rocket:
				targetText.text = "The Rocket!"; break;
			case PowerUpType.Scatter:
				targetText.text = "Scatter Shot!"; break;
			case PowerUpType.Armor:
				targetText.text = "Armour!"; break;
			case PowerUpType.Tesla:
				targetText.text = "Tesla Arrow!"; break;
		}
		
		// Invoke finds Disable by name, so renaming that method stops the timer.
		Invoke("Disable", duration);
	}
	
	public void PlayIntro()
	{
		// Use objects scale as the intended full resolution
		Transform tt = targetText.transform;
		// The tween grows the text from zero back to this scale over one second.
		Vector3 scale = tt.localScale;
		
		// Set to invisible to start
		tt.localScale = Vector3.zero;
		
		// Keep the intended as the end target of the tween
		iTween.ScaleTo((targetText.gameObject), iTween.Hash("scale",scale,
			"time",(1),"easetype",iTween.EaseType.easeOutElastic));
	}
	
	public void Disable()
	{
		gameObject.SetActive(false);
	}
}
