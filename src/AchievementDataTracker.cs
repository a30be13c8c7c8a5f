/*
 * Routes in-game achievement and stat events for up to four player slots to Steam user stats. It
 * keeps a per-user ArrowheadsAchievementSet as a local record of which achievements are already
 * unlocked. LoadStats must run first: it creates the set dictionary, reads the local Steam user,
 * requests that user's stats and registers a set for the given user ID, once per process. Stat
 * updates go through the Platform_ helpers, which act only for the local primary Steam player,
 * write the Steam stat and then pass the value to CheckStatForAchievementUnlock, which may call
 * ActivateAchievement. Unlocking sets the Steam achievement, marks it locally and calls SaveAll.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;

public static class AchievementDataTracker {

	/// <summary>
	/// Creates the dictionary only when it does not exist yet, so repeated calls keep any sets
	/// already registered.
	/// </summary>
	static void InitializeAchievementSets () {
		if(achievementSets == null) {
			achievementSets = new Dictionary<int, ArrowheadsAchievementSet>();
		}
	}

	/// <summary>
	/// Registers a fresh set for playerID. Dictionary.Add throws if that ID already has a set;
	/// LoadStats calls this only on its first run.
	/// </summary>
	static void AddNewAchievementSet(int playerID) {
		if(achievementSets == null) {
			InitializeAchievementSets();
		}
		achievementSets.Add (playerID, new ArrowheadsAchievementSet());

		int []workingInt = new int[1];
		string storedSetID = string.Empty;
		// Steam stats and achievements are cleared only when a stored ID exists, is non-empty and
		// differs from achievementSetID. A missing or empty stored ID leaves everything as it is.
		// After clearing, the current ID is stored and the game data is saved, with
		// ResetAllAchievements passed to SaveData.
		if(PersistantData.GetString(playerID, SaveDataStorageType.GameData, "achievementSetID", ref storedSetID)
		   && storedSetID != string.Empty
		   && storedSetID != achievementSetID) {

			Platform_ClearAchievements();
			PersistantData.StoreString(playerID, SaveDataStorageType.GameData, "achievementSetID", achievementSetID);
			PersistantData.SaveData(playerID, SaveDataStorageType.GameData, ResetAllAchievements);
		}
	}

	/// <summary>
	/// Only logs a message. It is the method handed to SaveData in AddNewAchievementSet.
	/// </summary>
	static void ResetAllAchievements() {
		Debug.Log ("RESET ACHIEVEMENTS");
	}

	/// <summary>
	/// Writes the current set ID into the user's game data only for user IDs that have a registered
	/// set. It does not call SaveData itself.
	/// </summary>
	static void StoreAchievementSetState(int playerID) {
		if(achievementSets != null && achievementSets.ContainsKey(playerID)) {
			PersistantData.StoreString(playerID, SaveDataStorageType.GameData, "achievementSetID", achievementSetID);
		}
	}

	/// <summary>
	/// playerNumber is the 1-based slot, and it is mapped to the slot's user ID to find the set.
	/// Nothing happens if sets were never loaded, the slot is outside 1..4 or unlinked, or the user
	/// has no set. An achievement already marked locally is skipped, so the analytics call fires
	/// once per set. The local mark is set only inside Platform_ActivateAchievement, after the
	/// primary-player check.
	/// </summary>
	public static void ActivateAchievement(int playerNumber, string achievementName) {
		int playerID = 0;
		if(achievementSets != null && PlayerNumberToID(playerNumber, ref playerID) && achievementSets.ContainsKey(playerID)) {
			ArrowheadsAchievement achievement = achievementSets[playerID].GetAchievement(achievementName);
			if(!achievement.IsAchieved()) {
				AnalyticsCall.AchievmentUnlocked(achievementName);
				Platform_ActivateAchievement(playerNumber, achievement);
			}
		}
	}

	/// <summary>
	/// Adds value to the running Steam stat (see Platform_AddStat).
	/// </summary>
	public static void AddToStat(int playerNumber, string statName, int value) {
		Platform_AddStat(playerNumber, statName, value);
	}

	public static void AddToStat(int playerNumber, string statName, float value) {
		Platform_AddStat(playerNumber, statName, value);
	}

	/// <summary>
	/// Keeps the larger of value and the stored Steam stat (see Platform_SubmitMaxStat).
	/// </summary>
	public static void SubmitStatMax(int playerNumber, string statName, int value) {
		Platform_SubmitMaxStat(playerNumber, statName, value);
	}

	public static void SubmitStatMax(int playerNumber, string statName, float value) {
		Platform_SubmitMaxStat(playerNumber, statName, value);
		
	}

	/// <summary>
	/// Float stats are matched by display name against fixed thresholds. For example, an accuracy
	/// of 62.5 is at least 50, so that achievement is requested, while 49.9 does nothing. A name
	/// without a case is logged as an error.
	/// </summary>
	public static void CheckStatForAchievementUnlock (int playerNumber, string statName, float value) {
		switch(statName) {
		case "Best Accuracy In One Match":
			if(value >= 50f) {
				AchievementDataTracker.ActivateAchievement(playerNumber, "50% of the Time, It Hits All the Time");
			}
			break;
		case "Time On Elevator":
			if(value >= 300f) {
				AchievementDataTracker.ActivateAchievement(playerNumber, "Elevator Birb");
			}
			break;
		default:
			Debug.LogError("Stat Name " + statName + "doesn't have a check");
			break;
		}
	}

	/// <summary>
	/// Integer counterpart of the float check. Each case requests one achievement once the value
	/// reaches its threshold, such as a running total of 200 bear kills or 2 players killed by one
	/// explosion.
	/// </summary>
	public static void CheckStatForAchievementUnlock(int playerNumber, string statName, int value) {
		switch(statName) {
		case "Arrows Shot at Dummy":
			if(value >= 50) {
				AchievementDataTracker.ActivateAchievement(playerNumber, "Spin It Real Good");
			}
			break;
		case "Most Arrows Shot in One Match":
			if(value >= 200) {
				AchievementDataTracker.ActivateAchievement(playerNumber, "Spray and Pray");
			}
			break;
		case "Most Players Killed in One Explosion":
			if(value >= 2) {
				AchievementDataTracker.ActivateAchievement(playerNumber, "B O O M !");
			}
			break;
		case "Most Deflects In One Round":
			if(value >= 3) {
				AchievementDataTracker.ActivateAchievement(playerNumber, "Get Those Weak Shots Out of My Face!");
			}
			break;
		case "Bears Killed by Tesla Arrows":
			if(value >= 50) {
				AchievementDataTracker.ActivateAchievement(playerNumber, "Unlimited Powah!");
			}
			break;
		case "Total Bears Killed":
			if(value >= 200) {
				AchievementDataTracker.ActivateAchievement(playerNumber, "Bear-icide");
			}
			break;
		case "Most Deflects Back And Forth":
			if(value >= 3) {
				AchievementDataTracker.ActivateAchievement(playerNumber, "What Is This? Tennis?");
			}
			break;
		default:
			Debug.LogError("Stat Name " + statName + "doesn't have a check");
			break;
		}
	}

	/// <summary>
	/// Fixed ID of the current achievement set. It is compared with the ID saved per user to decide
	/// whether Steam stats are reset.
	/// </summary>
	static string achievementSetID = "a90334d5-5994-4bd0-95f0-9ef47928ff19";
	/// <summary>
	/// Keyed by the user ID from PlayerNumberToID, not by slot number.
	/// </summary>
	static Dictionary<int, ArrowheadsAchievementSet> achievementSets;
	

	/// <summary>
	/// Accepts slot numbers 1 to 4 only and reads slot playerNumber-1. storage is written only when
	/// true is returned, so callers keep their own default otherwise.
	/// </summary>
	public static bool PlayerNumberToID(int playerNumber, ref int storage) {
		if(playerNumber < 1 || playerNumber > 4) {
			return false;
		}
		if(PlayerManager.instance.PlayerSlots[playerNumber-1].m_ArrowHeadsPlayerLink) {
			storage = PlayerManager.instance.PlayerSlots[playerNumber-1].m_ArrowHeadsPlayerLink.m_UserId;
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// Makes LoadStats send the Steam request and register a set only once per process, whatever
	/// playerID later calls pass.
	/// </summary>
	static bool dataLoaded = false;
	/// <summary>
	/// The local Steam user, read in LoadStats. Every Platform_ stat read uses it.
	/// </summary>
	static Steamworks.CSteamID steamID;

	/// <summary>
	/// InitializeAchievementSets runs on each call but leaves existing sets intact. Later calls
	/// with another playerID register nothing.
	/// </summary>
	public static void LoadStats(int playerID) {
		InitializeAchievementSets();

		if(!dataLoaded) {
			//SteamSDK
            steamID = Steamworks.SteamUser.GetSteamID();
            Steamworks.SteamUserStats.RequestUserStats(steamID);

			AddNewAchievementSet(playerID);
		}
		dataLoaded = true;
	}

	/// <summary>
	/// StoreStats is called before the loop. The loop only writes the set ID into each linked
	/// user's local game data.
	/// </summary>
	public static void SaveAll() {
		Steamworks.SteamUserStats.StoreStats();

		for(int i = 0; i < PlayerManager.instance.PlayerSlots.Length; i++) {
			if(PlayerManager.instance.PlayerSlots[i].m_ArrowHeadsPlayerLink) {
				StoreAchievementSetState(PlayerManager.instance.PlayerSlots[i].m_ArrowHeadsPlayerLink.m_UserId);
			}
		}
	}

	public static void SaveStats(int playerNumber) {
		if(!IsPrimarySteamPlayer(playerNumber)) return;
		Steamworks.SteamUserStats.StoreStats();
	}

	//SteamSDK
	static void Platform_AddStat(int playerNumber, string statName, int value) {
		// Reads the current integer stat, writes stat + value and checks the new total. For
		// example, a stored 195 plus a value of 5 sets 200, and the "Total Bears Killed" case then
		// requests its achievement.
		if(!IsPrimarySteamPlayer(playerNumber)) return;
		int storage = 0;
		 Steamworks.SteamUserStats.GetUserStat(steamID, ArrowheadsAchievementStats.GetApiName(statName), out storage);
         Steamworks.SteamUserStats.SetStat(ArrowheadsAchievementStats.GetApiName(statName), storage + value);

		CheckStatForAchievementUnlock(playerNumber, statName, (storage + value));
	}

	/// <summary>
	/// The float total is summed on a float read of the Steam stat.
	/// </summary>
	static void Platform_AddStat(int playerNumber, string statName, float value) {
		if(!IsPrimarySteamPlayer(playerNumber)) return;
		float storage = 0;
        Steamworks.SteamUserStats.GetUserStat(steamID, ArrowheadsAchievementStats.GetApiName(statName), out storage);
        Steamworks.SteamUserStats.SetStat(ArrowheadsAchievementStats.GetApiName(statName), storage + value);

		CheckStatForAchievementUnlock(playerNumber, statName, (storage + value));

	}

	/// <summary>
	/// The stat is written only when value beats the stored one. The unlock check still uses the
	/// submitted value, not the stored best.
	/// </summary>
	static void Platform_SubmitMaxStat(int playerNumber, string statName, int value) {
		if(!IsPrimarySteamPlayer(playerNumber)) return;
		int storage = 0;
        Steamworks.SteamUserStats.GetUserStat(steamID, ArrowheadsAchievementStats.GetApiName(statName), out storage);
        if (value > storage)
        {
            Steamworks.SteamUserStats.SetStat(ArrowheadsAchievementStats.GetApiName(statName), value);
        }

		CheckStatForAchievementUnlock(playerNumber, statName, value);
	}

	static void Platform_SubmitMaxStat(int playerNumber, string statName, float value) {
		if(!IsPrimarySteamPlayer(playerNumber)) return;

		float storage = 0;
        Steamworks.SteamUserStats.GetUserStat(steamID, ArrowheadsAchievementStats.GetApiName(statName), out storage);
        if (value > storage)
        {
            Steamworks.SteamUserStats.SetStat(ArrowheadsAchievementStats.GetApiName(statName), value);
        }

		CheckStatForAchievementUnlock(playerNumber, statName, value);
	}

	/// <summary>
	/// Returns false with storage 0 for any non-primary player. Otherwise it reads the Steam stat
	/// and returns true, whatever the read itself returns.
	/// </summary>
	static bool Platform_GetStat(int playerNumber, string statName, out int storage) {
		if(!IsPrimarySteamPlayer(playerNumber)) {
			storage = 0;
			return false;
		}

        Steamworks.SteamUserStats.GetUserStat(steamID, ArrowheadsAchievementStats.GetApiName(statName), out storage);
		return true;
	}

	static bool Platform_GetStat(int playerNumber, string statName, out float storage) {
		if(!IsPrimarySteamPlayer(playerNumber)) {
			storage = 0;
			return false;
		}

        Steamworks.SteamUserStats.GetUserStat(steamID, ArrowheadsAchievementStats.GetApiName(statName), out storage);
		return true;
	}

	/// <summary>
	/// The local achieved flag is set only for the primary player, right after the Steam call, and
	/// SaveAll then stores the stats.
	/// </summary>
	static void Platform_ActivateAchievement(int playerNumber, ArrowheadsAchievement achievement) {
		if(!IsPrimarySteamPlayer(playerNumber)) return;

        Steamworks.SteamUserStats.SetAchievement(achievement.apiName);

		achievement.SetAchieved(true);
        SaveAll();
	}

	/// <summary>
	/// True only when the slot has a link, a PhotonView owned by this client, and user ID 0.
	/// playerNumber is not range-checked here, so it must be between 1 and the slot count.
	/// </summary>
	static bool IsPrimarySteamPlayer(int playerNumber) {
		ArrowHeadsPlayerLink aPlayerLink = PlayerManager.instance.PlayerSlots[playerNumber-1].m_ArrowHeadsPlayerLink;
		if(aPlayerLink && aPlayerLink.m_PhotonView && aPlayerLink.m_PhotonView.isMine && aPlayerLink.m_UserId == 0) {
			return true;
		} else return false;

	}

	/// <summary>
	/// Passing true resets achievements along with stats.
	/// </summary>
	static void Platform_ClearAchievements() {
        Steamworks.SteamUserStats.ResetAllStats(true);
	}

}
