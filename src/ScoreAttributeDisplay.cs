using UnityEngine;
using UnityEngine.UI;
// this script tracks the value for a specific score attribute and modifies a score with that attribute, times the score effect

public class ScoreAttributeDisplay : MonoBehaviour{
	public StatType statType;
	public Text statTypeDisplayText;
	private float value;
	public Text valueDisplayText;
	public ScoreEffect scoreEffect;
	// what is the effect of this stat on a total score? What does that calculation look like?

	public void UpdateValue(float newValue) {
		value = newValue;
		// depending on the stat type, set the name and change the display text to match the value
		switch(statType) {
		case StatType.AccuracyBonus:
			statTypeDisplayText.text = "Accuracy Bonus:";
			// this is set up to be a percentage - just multiply by 100 and add a % symbol
			valueDisplayText.text = ((int)(100f*value)).ToString()+"%";
			break;
		case StatType.BaseScore:
			statTypeDisplayText.text = "Base Score: ";
			valueDisplayText.text = ((int)value).ToString();
			break;
		case StatType.Deaths:
			statTypeDisplayText.text = "Deaths:";
			valueDisplayText.text = ((int)value).ToString();
			break;
		case StatType.Kills:
			statTypeDisplayText.text = "Kills:";
			valueDisplayText.text = ((int)value).ToString();
			break;
		case StatType.LivesRemaining:
			statTypeDisplayText.text = "Lives Remaining:";
			valueDisplayText.text = ((int)value).ToString();
			break;
		case StatType.TimeBonus:
			statTypeDisplayText.text = "Time Bonus:";
			valueDisplayText.text = "+ "+((int)value).ToString();
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Applies this attribute's value to a running score; callers chain several displays by feeding
	/// each output into the next input.
	/// </summary>
	public void ModifyScoreWithValue(float scoreInput, out float scoreOutput) {
		// this is generic code to modify the base score with the particular value based on our chosen score effect
		switch(scoreEffect) {
		case ScoreEffect.Addition:
			scoreOutput = scoreInput+value;
			break;
		// if we are using a multiplier as the score effect, make sure the value cannot be less than 1, or it would bring down the score instead of increasing it
		case ScoreEffect.Multiplier:
			// A value below 1 is raised to 1 and stored back, so later display or Addition calls
			// see the clamped value too; e.g. 0.5 becomes 1 and 200 stays 200.
			value = Mathf.Clamp(value,1f,10000f);
			scoreOutput = scoreInput * value;
			break;
		// Adds a fraction of the input on top of it: value 0.25 on an input of 200 gives 200 + 50
		// = 250. Negative values are clamped to 0 and stored back.
		case ScoreEffect.AddMultiply:
			value = Mathf.Clamp(value,0f,10000f);
			scoreOutput = scoreInput + (scoreInput * value);
			break;
		case ScoreEffect.NoEffect:
			// this is for when we are using the ScoreEffect for display only - we shouldn't actually modify the value
			scoreOutput = scoreInput;
			break;
		// An unlisted effect yields 0, which wipes the score rather than passing it through.
		default:
			scoreOutput = 0;
			break;

		}
	}
}
