/*
 * Pulls a horizontal aim direction part of the way toward the most closely aligned target: enemies
 * from EnemyManager normally, or every other player from StatsManager in arena mode. The pull
 * strength is static and shared by all instances. Each constructor resets it from the base, which
 * arcade-machine settings can raise, and ModifyAimAssist and ResetAimAssist change it between
 * calls.
 */
using UnityEngine;

public class AimAssist
{
	//Private Variables
	private bool isArenaMode;
	private Transform playerTransform;
	private Vector3 vectorToTarget;
	private float dotOfTargetVector;
	/// <summary>
	/// Targets whose direction has a dot product of 0.3 or less with the input are ignored; for a
	/// unit-length input that is about 72.5 degrees either side.
	/// </summary>
	private float enemyVectorMinDotProduct = 0.3f;

	private static float aimAssistMagnitism = 0.1f;
	private static float baseAimAssistMagnitism = 0.1f;

	//Arcade Machine Aim Assist
	private static float arcadeMachineAimAssistMagnitism_Low = 0.4f;
	private static float arcadeMachineAimAssistMagnitism_Medium = 0.6f;
	private static float arcadeMachineAimAssistMagnitism_High = 0.8f;

	public AimAssist(Transform _playerTransform)
	{
		playerTransform = _playerTransform;

		if(GameFlow.animator.GetBool("isArenaMode"))
		{
			isArenaMode = true;
		}

		if(GameFlow.animator.GetBool("isArcadeMachine"))
		{
			switch(ArcadeBackendSettings.gameSettings.aimAssist)
			{
				case ArcadeMachinePlayerAssistAmount.Low:
					baseAimAssistMagnitism = arcadeMachineAimAssistMagnitism_Low;
					break;

				case ArcadeMachinePlayerAssistAmount.Medium:
					baseAimAssistMagnitism = arcadeMachineAimAssistMagnitism_Medium;
					break;

				case ArcadeMachinePlayerAssistAmount.High:
					baseAimAssistMagnitism = arcadeMachineAimAssistMagnitism_High;
					break;
			}

		}

		aimAssistMagnitism = baseAimAssistMagnitism;
	}

	public static void ModifyAimAssist(float valueToAdd)
	{
		// Adds to the base, not the current value, so calls do not stack; e.g. base 0.1 plus 0.2
		// gives 0.3 however often it is called.
		aimAssistMagnitism = baseAimAssistMagnitism + valueToAdd;
	}

	public static void ResetAimAssist()
	{
		aimAssistMagnitism = baseAimAssistMagnitism;
	}

	//Look for a target, if there is, grant aimAssistMagnitism
	public Vector3 CaluclateAimAssist(Vector3 input)
	{
		Vector3 enemyLocation = Vector3.zero;

		if(FindTargetEnemy(input, ref enemyLocation))
		{
			// With magnetism 0.1 the result moves 10% of the way toward the flattened unit target
			// direction, and is not renormalized.
			input = Vector3.Lerp(input, vectorToTarget, aimAssistMagnitism);
		}


		return input;
	}

	private bool FindTargetEnemy(Vector3 input, ref Vector3 enemyLocation)
	{
		//Create the array
		Vector3[] enemies = null;
		if(!isArenaMode && EnemyManager.instance != null && EnemyManager.instance.enemies.Count > 0)
		{
			enemies = new Vector3[EnemyManager.instance.enemies.Count];

			for(int i = 0; i < enemies.Length; i++)
			{
				enemies[i] = EnemyManager.instance.enemies[i].transform.position;
			}
		}
		else if(isArenaMode && StatsManager.instance != null)
		{
			if(StatsManager.instance.players.Count > 1)
			{
				int currentArrayIndexPosition = 0;
				int totalNumberOfPlayers = StatsManager.instance.players.Count - 1; //Exclude Myself
				enemies = new Vector3[totalNumberOfPlayers];

				// Fills the array from its last slot backward, skipping this player's own
				// transform, and stops once every slot is filled or the list ends.
				while(totalNumberOfPlayers > 0 && currentArrayIndexPosition < StatsManager.instance.players.Count)
				{
					if(StatsManager.instance.players[currentArrayIndexPosition].transform != playerTransform)
					{
						enemies[totalNumberOfPlayers - 1] = StatsManager.instance.players[currentArrayIndexPosition].transform.position;
						totalNumberOfPlayers--;
					}
					currentArrayIndexPosition++;
				}
			}
		}

		//Now find if we're looking at an enemy
		if(enemies != null && enemies.Length > 0)
		{
			Vector3 positiveTargetEnemy = Vector3.zero;
			Vector3 positiveTargetVector = Vector3.zero;
			// Starts below any dot a unit-length input can give, so the first target passing the
			// minimum is always taken.
			float highestSoFar = -10.0f;

			bool anyCandidates = false;

			for(int i = 0; i < enemies.Length; i++)
			{
				//Check vector to the enemy - Dot Product with Input
				Vector3 targetVector = enemies[i] - playerTransform.position;
				targetVector.y = 0; //we are only checking in the horizontal plane
				targetVector.Normalize();

				float dot = Vector3.Dot(targetVector, input);

				if(dot > enemyVectorMinDotProduct && dot > highestSoFar)
				{
					anyCandidates = true;
					positiveTargetEnemy = enemies[i];
					positiveTargetVector = targetVector;
					highestSoFar = dot;
				}
			}

			if(anyCandidates)
			{
				enemyLocation = positiveTargetEnemy;
				vectorToTarget = positiveTargetVector;
				dotOfTargetVector = highestSoFar;

				return true;
			}
		}

		return false;
	}
} //class AimAssist
