/*
 * Maps stat display names to the shorter API names used for Steam user stats, building the table
 * on the first lookup. An unknown name logs an error and yields an empty string.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArrowheadsAchievementStats {
	public static Dictionary<string, string> apiNames = null;
	static bool apiNamesInit = false;

	public static string GetApiName (string statName) {
		// The flag, not a null check on apiNames, decides whether to build the table. It is set
		// only after every entry has been added.
		if(!apiNamesInit) InitializeApiNames();
		if(apiNames.ContainsKey(statName)) {
			return apiNames[statName];
		} else {
			Debug.LogError("Stat Name " + statName + " Not Found");
			return string.Empty;
		}
	}

	//Maximum 32 characters. Keep it short!!
	static void InitializeApiNames() {
		apiNames = new Dictionary<string, string>();
		apiNames.Add("Arrows Shot at Dummy", "arrowsDummy");
		apiNames.Add("Most Arrows Shot in One Match", "arrowsMatch");
		apiNames.Add("Most Players Killed in One Explosion", "explosionKillMax");
		apiNames.Add("Bears Killed by Tesla Arrows", "bearTeslaKills");
		apiNames.Add("Total Bears Killed", "bearKills");
		apiNames.Add("Most Deflects In One Round", "deflectsRound");
		apiNames.Add("Best Accuracy In One Match", "accuracyBest");
		apiNames.Add("Time On Elevator", "elevatorTime");
		apiNames.Add("Most Deflects Back And Forth", "deflectsRally");

		apiNamesInit = true;
	}

}
