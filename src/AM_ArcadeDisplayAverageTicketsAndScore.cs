/*
 * Shows, every frame, an estimated arcade score and ticket payout for three sample player tiers
 * (new, average, skilled) in a UI text. GetEnemyScoreValues reads the five per-enemy scores from
 * the backend payout settings, and PlayerScore blends them by a fixed share of enemy types, scales
 * by kills and multiplier and adds a time bonus. Update turns each score into tickets with the
 * backend conversion rate, truncating both to whole numbers.
 */
using UnityEngine;

public class AM_ArcadeDisplayAverageTicketsAndScore : MonoBehaviour {

	public UnityEngine.UI.Text displayText;

	float averageEnemyCountTotal = 124f;
	/// <summary>
	/// Share of each of the five enemy types in the expected population, in the same order as
	/// GetEnemyScoreValues returns their scores; the shares add up to 1.
	/// </summary>
	float[] enemyPopulationPercentages = new float[5] {38f/100f, 23f/100f, 18f/100f, 15f/100f,  6f/100f};

	float Kills_newPlayer = 20f;
	float Kills_averagePlayer = 30f;
	float Kills_skilledPlayer = 60f;

	float TimeBonus_newPlayer = 150f;
	float TimeBonus_averagePlayer = 200f;
	float TimeBonus_skilledPlayer = 250f;

	float Multiplier_newPlayer = 3f;
	float Multiplier_averagePlayer = 4f;
	float Multiplier_skilledPlayer = 5f;


	void Update()
	{
		float[] enemyScoreValues = GetEnemyScoreValues();

		float playerScore = 0f;
		string returnString = "ARCADE MODE - Player Score and Tickets Breakdown";

		returnString += "\nNEW PLAYER";
		playerScore = PlayerScore(enemyScoreValues, Kills_newPlayer, Multiplier_newPlayer, TimeBonus_newPlayer);
		returnString += "\nScore: " + ((int)playerScore).ToString();
		returnString += "\nTickets: " + ((int)(playerScore * ArcadeBackendSettings.payoutSettings.scoreConversionRate)).ToString();

		returnString += "\n\nAVERAGE PLAYER";
		playerScore = PlayerScore(enemyScoreValues, Kills_averagePlayer, Multiplier_averagePlayer, TimeBonus_averagePlayer);
		returnString += "\nScore: " + ((int)playerScore).ToString();
		returnString += "\nTickets: " + ((int)(playerScore * ArcadeBackendSettings.payoutSettings.scoreConversionRate)).ToString();

		returnString += "\n\nSKILLED PLAYER";
		playerScore = PlayerScore(enemyScoreValues, Kills_skilledPlayer, Multiplier_skilledPlayer, TimeBonus_skilledPlayer);
		returnString += "\nScore: " + ((int)playerScore).ToString();
		returnString += "\nTickets: " + ((int)(playerScore * ArcadeBackendSettings.payoutSettings.scoreConversionRate)).ToString();
	
		displayText.text = returnString;
	}


	float[] GetEnemyScoreValues()
	{
		float[] returnValues = new float[5]
		{
			ArcadeBackendSettings.payoutSettings.scoreGrunt,
			ArcadeBackendSettings.payoutSettings.scoreShortRange,
			ArcadeBackendSettings.payoutSettings.scoreLongRange,
			ArcadeBackendSettings.payoutSettings.scoreShieldBear,
			ArcadeBackendSettings.payoutSettings.scoreBombBear
		};
		return returnValues;
	}


	/// <summary>
	/// Kills are split across enemy types by share, each share is worth that type's score, the sum
	/// is multiplied and the time bonus is added last. Example: if every enemy score were 10, a new
	/// player gets 20 times 10 = 200, times 3 = 600, plus 150 = 750.
	/// </summary>
	float PlayerScore(float[] enemyScoreValues, float kills, float multiplier, float timeBonus)
	{
		float returnFloat = 0f;

		for(int i=0; i<enemyPopulationPercentages.Length; i++)
		{
			returnFloat += kills * enemyPopulationPercentages[i] * enemyScoreValues[i];
		}

		returnFloat *= multiplier;

		returnFloat += timeBonus;

		return returnFloat;
	}

}
