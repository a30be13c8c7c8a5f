/*
 * Builds a fixed list of achievements, each pairing the display name used by game code with the
 * API name sent to Steam, and offers lookup by display name. Every new set starts with all
 * achievements unachieved. AchievementDataTracker keeps one set per user and uses the achieved
 * flags to skip repeated unlock requests. Lookups scan the array in order and return the first
 * match.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArrowheadsAchievementSet {


	/// <summary>
	/// Filled by the constructor. GetAchievement depends on it being non-null.
	/// </summary>
	ArrowheadsAchievement[] achievements;

	public ArrowheadsAchievementSet() {
		InitializeAchievementList();
	}

	/// <summary>
	/// Clears every achieved flag, and does nothing if the list was never built.
	/// </summary>
	public void RestAchievementStates () {
		if(achievements != null) {
			for(int i = 0; i < achievements.Length; i++) {
				achievements[i].SetAchieved(false);
			}
		}
	}

	/// <summary>
	/// Matching is exact and case-sensitive. An unknown name logs an error and returns null, so
	/// callers that use the result must pass a listed name.
	/// </summary>
	public ArrowheadsAchievement GetAchievement (string achievementName) {
		for(int i = 0; i < achievements.Length; i++) {
			if(achievements[i].name == achievementName) {
				return achievements[i];
			}
		}
		Debug.LogError("No Achievement by the name of " + achievementName);
		return null;
	}

	/// <summary>
	/// Display names must match the strings passed to ActivateAchievement exactly, including
	/// punctuation such as the ellipsis character. API names are the values SetAchievement
	/// receives. Calling this again replaces the array and resets all flags.
	/// </summary>
	public void InitializeAchievementList () {
		List <ArrowheadsAchievement> haveAchievements = new List<ArrowheadsAchievement>();
		// Order here only sets the lookup scan order; nothing reads entries by position.
		haveAchievements.Add(new ArrowheadsAchievement("Return To Sender", "returnToSender"));
		haveAchievements.Add(new ArrowheadsAchievement("Spin It Real Good", "spinItRealGood"));
		haveAchievements.Add(new ArrowheadsAchievement("Not(ch) This Time", "notchThisTime"));
		haveAchievements.Add(new ArrowheadsAchievement("Spray and Pray", "sprayAndPray"));
		haveAchievements.Add(new ArrowheadsAchievement("Is That All You've Got?", "isThatAllYouveGot"));
		haveAchievements.Add(new ArrowheadsAchievement("BIRBS NEVER DIE!", "birbsNeverDie"));
		haveAchievements.Add(new ArrowheadsAchievement("B O O M !", "boom"));
		haveAchievements.Add(new ArrowheadsAchievement("Who's Next?", "whosNext"));
		haveAchievements.Add(new ArrowheadsAchievement("Is This Easy Mode?", "isThisEasyMode"));
		haveAchievements.Add(new ArrowheadsAchievement("NOOT NOOT!", "nootNoot"));
		haveAchievements.Add(new ArrowheadsAchievement("Vehicular Birbslaughter", "vehicularBirbslaughter"));
		haveAchievements.Add(new ArrowheadsAchievement("Roasted Duck", "roastedDuck"));
		haveAchievements.Add(new ArrowheadsAchievement("Can You Feel It? My Animosity?", "canYouFeelItMyAnimosity"));
		haveAchievements.Add(new ArrowheadsAchievement("Eye Spy", "eyeSpy"));
		haveAchievements.Add(new ArrowheadsAchievement("Like Fish in a Barrel", "likeFishInABarrel"));
		haveAchievements.Add(new ArrowheadsAchievement("YOU'RE COMING WITH ME", "youreComingWithMe"));
		haveAchievements.Add(new ArrowheadsAchievement("Death from Above", "deathFromAbove"));
		haveAchievements.Add(new ArrowheadsAchievement("I'll Be Back", "illBeBack"));
		haveAchievements.Add(new ArrowheadsAchievement("Doom from Below", "doomFromBelow"));
		haveAchievements.Add(new ArrowheadsAchievement("There Are Some Who Call Me…Tim", "thereAreSomeWhoCallMeTim"));
		haveAchievements.Add(new ArrowheadsAchievement("You Call This Archeology?", "youCallThisArcheology"));
		haveAchievements.Add(new ArrowheadsAchievement("They're too Cute to Kill", "theyreTooCuteToKill"));
		haveAchievements.Add(new ArrowheadsAchievement("Wait, What?", "waitWhat"));
		haveAchievements.Add(new ArrowheadsAchievement("Did the Pressure Get to You?", "didThePressureGetToYou"));
		haveAchievements.Add(new ArrowheadsAchievement("New Fangled Internet Sorcery", "newFangledInternetSocery"));
		haveAchievements.Add(new ArrowheadsAchievement("<Insert Tragic Shakespeare Quote>", "insertTragicShakespeareQuote"));
		haveAchievements.Add(new ArrowheadsAchievement("The Journey to Fab Begins...", "theJourneyToFabBegins"));
		haveAchievements.Add(new ArrowheadsAchievement("Bear-ly Made It", "bearlyMadeIt"));
		haveAchievements.Add(new ArrowheadsAchievement("A Battle Finished, a War Begun", "aBattleFinishedAWarBegun"));
		haveAchievements.Add(new ArrowheadsAchievement("Heads Up!", "headsUp"));
		haveAchievements.Add(new ArrowheadsAchievement("Should Have Flown South", "shouldHaveFlownSouth"));
		haveAchievements.Add(new ArrowheadsAchievement("T-T-Today Junior!", "tttodayJunior"));
		haveAchievements.Add(new ArrowheadsAchievement("Unlimited Powah!", "unlimitedPowah"));
		haveAchievements.Add(new ArrowheadsAchievement("Bear-icide", "bearicide"));
		haveAchievements.Add(new ArrowheadsAchievement("Slow and Steady", "slowAndSteady"));
		haveAchievements.Add(new ArrowheadsAchievement("Get Those Weak Shots Out of My Face!", "getThoseWeakShotsOutOfMyFace"));
		haveAchievements.Add(new ArrowheadsAchievement("It Came from Beyond the Grave", "itCameFromBeyondTheGrave"));
		haveAchievements.Add(new ArrowheadsAchievement("Imperial Aim", "imperialAim"));
		haveAchievements.Add(new ArrowheadsAchievement("That's Embarrassing...", "thatsEmbarassing"));
		haveAchievements.Add(new ArrowheadsAchievement("Elevator Birb", "elevatorBirb"));
		haveAchievements.Add(new ArrowheadsAchievement("The Flock", "theFlock"));
		haveAchievements.Add(new ArrowheadsAchievement("Bowed and Dangerous", "bowedAndDangerous"));
		haveAchievements.Add(new ArrowheadsAchievement("Are Any of These Actually Arrows?", "areAnyOfTheseActuallyArrows"));
		haveAchievements.Add(new ArrowheadsAchievement("What Is This? Tennis?", "whatIsThisTennis"));
		haveAchievements.Add(new ArrowheadsAchievement("Sweaty Palms", "sweatyPalms"));
		haveAchievements.Add(new ArrowheadsAchievement("50% of the Time, It Hits All the Time", "fiftyPercentOfTheTimeAllTheTime"));
		haveAchievements.Add(new ArrowheadsAchievement("I'M INVINCIBLE!", "imInvincible"));
		haveAchievements.Add(new ArrowheadsAchievement("GG EZ", "ggEz"));

		// Stored as an array, since the list does not change after this point.
		achievements = haveAchievements.ToArray();
	}
	



}
