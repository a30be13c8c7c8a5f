/*
 * Routes game events such as arena kills, deflects, aces, joins and rejected names to the
 * registered Callout for each type, along with sounds, achievements and stats. Callouts register
 * by type in a static dictionary where the last registration per type wins, and OnDestroy drops
 * all registrations. The PlayerEarned and PlayerHasJoined entry points do nothing unless Awake has
 * set instance, and they only log for player numbers outside 1 to 4. Per-player kill streaks are
 * kept in arrays indexed by player number minus one.
 */
using System.Collections.Generic;
using UnityEngine;

public class CalloutManager : MonoBehaviour
{
	/// <summary>
	/// Static and created lazily in AddCalloutToList, so callouts can register whether or not the
	/// manager's Awake has run.
	/// </summary>
	private static Dictionary<CalloutType, Callout> calloutDictionary;

	public float maxTimeBetweenKills = 3.0f;

	private static CalloutManager instance;

	private int[] consecutiveKills;
	private float[] lastKillTime;

	private void Awake()
	{
		instance = this;
		consecutiveKills = new int[4];
		lastKillTime = new float[4];
	}

	public static void AddCalloutToList(Callout callout, CalloutType calloutType)
	{
		if (calloutDictionary == null)
		{
			calloutDictionary = new Dictionary<CalloutType, Callout>();
		}
		  
		if (calloutDictionary.ContainsKey(calloutType))
		{
			calloutDictionary[calloutType] = callout;
		}
		else
		{
			calloutDictionary.Add(calloutType, callout);
		}
	}

	public static void PlayerEarnedArenaKill(int playerNumber)
	{
		// The else below pairs with the player-number check, not with this null check.
		if (instance != null)
			if (playerNumber > 0 && playerNumber < 5)
			{
				// Kills only count in arena mode, which is read from the GameFlow animator.
				if (instance != null && GameFlow.animator.GetBool("isArenaMode"))
					instance.ArenaKillEarned(playerNumber);
			}
			else
			{
				Debug.Log("Invalid Player Number");
			}
	}

	private void ArenaKillEarned (int playerNumber)
	{
		Debug.Log("Kill Earned " + playerNumber);
		int index = playerNumber - 1;
		// E.g. with a 3 s window, kills at 10 s, 12 s and 14 s count 1, 2 and 3, giving a double
		// then a triple; a next kill at 18 s resets the count to 1. A fourth quick kill reaches 4
		// and shows nothing.
		if (Time.time - lastKillTime[index] < maxTimeBetweenKills)
		{
			consecutiveKills[index]++;
			if (consecutiveKills[index] == 2)
			{
				ActivateCallout(CalloutType.DoubleKill, playerNumber);
				// The audio call takes a zero-based player index, unlike the callout.
				AudioCalloutManager.instance.PlayPlayerCalloutSound(CalloutType.DoubleKill, playerNumber - 1);
				AchievementDataTracker.ActivateAchievement(playerNumber, "Who's Next?");
                CheckForNootNoot(playerNumber);

				if (StatsManager.instance)
					StatsManager.instance.GivePlayerDoubleEarned(playerNumber);

            }
			else if (consecutiveKills[index] == 3)
			{
				ActivateCallout(CalloutType.TripleKill, playerNumber);
				AudioCalloutManager.instance.PlayPlayerCalloutSound(CalloutType.TripleKill, playerNumber - 1);
				AchievementDataTracker.ActivateAchievement(playerNumber, "Is This Easy Mode?");

				if (StatsManager.instance)
					StatsManager.instance.GivePlayerTripleEarned(playerNumber);
			}
		}
		else
		{
			consecutiveKills[index] = 1;
		}
		// Updated on every kill, so the window runs from the latest kill rather than from the
		// first kill in the streak.
		lastKillTime[index] = Time.time;
	}

	public static void PlayerEarnedDeflect(int playerNumber)
	{
		if (instance != null)
			if (playerNumber > 0 && playerNumber < 5)
			{
				instance.DeflectEarned(playerNumber);
			}
			else
			{
				Debug.Log("Invalid Player Number");
			}
	}

	private void DeflectEarned(int playerNumber)
	{
		ActivateCallout(CalloutType.Deflection, playerNumber);
		AudioCalloutManager.instance.PlayPlayerCalloutSound(CalloutType.Deflection, playerNumber - 1);
	}

	public static void PlayerEarnedAce(int playerNumber)
	{
		if (instance != null)
			if (playerNumber > 0 && playerNumber < 5)
			{
				instance.EarnedAce(playerNumber);
			}
			else
			{
				Debug.Log("Invalid Player Number");
			}
	}
	private void EarnedAce(int playerNumber)
	{
		ActivateCallout(CalloutType.Ace, playerNumber);
		if (StatsManager.instance)
		{
			StatsManager.instance.GivePlayerAceEarned(playerNumber);
		}
		AchievementDataTracker.ActivateAchievement(playerNumber, "Is That All You've Got?");
	}

	public static void PlayerHasJoined(int playerNumber)
	{
		if (instance != null)
			if (playerNumber > 0 && playerNumber < 5)
			{
				instance.PlayerJoined(playerNumber);
			}
			else
			{
				Debug.Log("Invalid Player Number");
			}
	}

	private void PlayerJoined(int playerNumber)
	{
		ActivateCallout(CalloutType.HasJoined, playerNumber);
	}

    public static void PlayerEnteredInappropriateName()
    {
        Debug.Log("INNAPROPRIATE FUNCTION CALLED");
        if(instance != null)
        {
            // Uses the overload that shows the callout for player 1.
            ActivateCallout(CalloutType.InappropriateName);
            Debug.Log("INNAPROPRIATE Callout Activated");
        }
    }

	public static void ActivateCallout(CalloutType calloutType, int playerNumber)
	{
		if (calloutDictionary != null && calloutDictionary.ContainsKey(calloutType))
			calloutDictionary[calloutType].ActivateCallout(playerNumber);
		else
		{
			Debug.LogWarning("No Callout of Type " + calloutType + " in Dictionary");
		}
	}

	public static void ActivateCallout(CalloutType calloutType)
	{
		CalloutManager.ActivateCallout(calloutType, 1);
	}

	private void OnDestroy()
	{
		// Clears the static registrations; the next AddCalloutToList starts a new dictionary.
		calloutDictionary = null;
	}

    private void CheckForNootNoot(int playerNumber)
    {
        // Checked only on a double kill; the achievement needs the player's loadout skin to be
        // named "Penguin".
        ArrowHeadsPlayerLink link = PlayerManager.instance.PlayerSlots[playerNumber - 1].m_ArrowHeadsPlayerLink;
        if (link)
        {
            var skin = CustomizationDictionary.GetLoadOut(link.customizationCode).characterSkin;
            if (skin.name == "Penguin")
            {
                AchievementDataTracker.ActivateAchievement(playerNumber, "NOOT NOOT!");
            }
        }
    }
}
