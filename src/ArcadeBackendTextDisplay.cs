/*
 * Shows one arcade backend setting as text on a UI Text component and re-reads it every frame. The
 * Inspector picks the setting through optionToDisplay. DisplayText maps that choice to a field of
 * ArcadeBackendSettings' machine, game or payout settings and formats it. A change to those
 * settings therefore appears on the next frame without any notification.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArcadeBackendTextDisplay : MonoBehaviour {

	/// <summary>
	/// Each member picks one setting. Unity stores the chosen value by its underlying number, so
	/// inserting or reordering members changes what existing components show, while appending new
	/// members at the end keeps them.
	/// </summary>
	public enum ArcadeOption
	{
		FreePlay,
		TicketsOut,
		AttractModeMusic,
		Volume,
		Difficulty,
		AimAssist,
		PayoutOptionsType,
		MeryTickets,
		ScoreConversionRate,
		Jackpot4Player,
		Jackpot3Player, 
		JackPot2Player,
		BombBearScore,
		ShieldBearScore,
		LongRangeBearScore,
		ShortRangeBearScore,
		GruntScore,
		PowerPebbleTicketBonus,
		ArenaModeScoreLimit_2,
		PaymentType,
		OutOfTickets,
		CreditsPerGame,
		FixedPayout_Percentage,
		FixedPayout_CreditValue,
		FixedPayout_TicketValue,
		AllowPlayersToContinueAfterTicketError,
		ArenaModeScoreLimit_3,
		ArenaModeScoreLimit_4,
	}

	/// <summary>
	/// Must be assigned, since Update writes to it every frame.
	/// </summary>
	public Text displayText;
	public ArcadeOption optionToDisplay;

	// Update is called once per frame
	void Update () {
		// The string is rebuilt every frame rather than on change, so the text also follows
		// settings that are altered at run time.
		displayText.text = DisplayText (optionToDisplay);

	}

	// Update text value based on the indication of the optionToDisplay
	string DisplayText(ArcadeOption option)
	{
		// Returned unchanged only for a value outside the declared members, such as an integer
		// cast to ArcadeOption, because every declared member has a case below.
		string newTextToDisplay = "NULL";

		switch (option)
		{
		case ArcadeOption.AimAssist:
			newTextToDisplay = ArcadeBackendSettings.gameSettings.aimAssist.ToString ();
			break;
		case ArcadeOption.AttractModeMusic:
			// Boolean settings show as ON/OFF here and for FreePlay and TicketsOut, while
			// AllowPlayersToContinueAfterTicketError uses YES/NO.
			if(ArcadeBackendSettings.machineSettings.attractModeMusic)
				newTextToDisplay = "ON";
			else
				newTextToDisplay = "OFF";
			break;
		case ArcadeOption.BombBearScore:
			newTextToDisplay = ArcadeBackendSettings.payoutSettings.scoreBombBear.ToString();
			break;
		case ArcadeOption.Difficulty:
			newTextToDisplay = ArcadeBackendSettings.gameSettings.difficulty.ToString();
			break;
		case ArcadeOption.PayoutOptionsType:
			newTextToDisplay = ArcadeBackendSettings.payoutSettings.payoutOptionsType.ToString();
			break;
		case ArcadeOption.FreePlay:
			if(ArcadeBackendSettings.machineSettings.freePlay)
				newTextToDisplay = "ON";
			else
				newTextToDisplay = "OFF";
			break;
		case ArcadeOption.GruntScore:
			newTextToDisplay = ArcadeBackendSettings.payoutSettings.scoreGrunt.ToString();
			break;
		case ArcadeOption.JackPot2Player:
			newTextToDisplay = ArcadeBackendSettings.payoutSettings.jackpot2p.ToString();
			break;
		case ArcadeOption.Jackpot3Player:
			newTextToDisplay = ArcadeBackendSettings.payoutSettings.jackpot3p.ToString();
			break;
		case ArcadeOption.Jackpot4Player:
			newTextToDisplay = ArcadeBackendSettings.payoutSettings.jackpot4p.ToString();
			break;
		case ArcadeOption.LongRangeBearScore:
			newTextToDisplay = ArcadeBackendSettings.payoutSettings.scoreLongRange.ToString();
			break;
		case ArcadeOption.MeryTickets:
			newTextToDisplay = ArcadeBackendSettings.payoutSettings.mercyTickets.ToString();
			break;
		case ArcadeOption.ScoreConversionRate:
			// Always shows two decimals, so a rate of 1.5 displays as 1.50.
			newTextToDisplay = ArcadeBackendSettings.payoutSettings.scoreConversionRate.ToString("0.00");
			break;
		case ArcadeOption.ShieldBearScore:
			newTextToDisplay = ArcadeBackendSettings.payoutSettings.scoreShieldBear.ToString();
			break;
		case ArcadeOption.ShortRangeBearScore:
			newTextToDisplay = ArcadeBackendSettings.payoutSettings.scoreShortRange.ToString();
			break;
		case ArcadeOption.TicketsOut:
			if(ArcadeBackendSettings.machineSettings.ticketsOut)
				newTextToDisplay = "ON";
			else
				newTextToDisplay = "OFF";
			break;
		case ArcadeOption.Volume:
			newTextToDisplay = ArcadeBackendSettings.machineSettings.volume.ToString();
			break;
		case ArcadeOption.PowerPebbleTicketBonus:
			newTextToDisplay = ArcadeBackendSettings.payoutSettings.powerpebbleTicketBonus.ToString();
			break;
		case ArcadeOption.ArenaModeScoreLimit_2:
			newTextToDisplay = ArcadeBackendSettings.gameSettings.arenaModeScoreLimit_2Players.ToString();
			break;
		case ArcadeOption.ArenaModeScoreLimit_3:
			newTextToDisplay = ArcadeBackendSettings.gameSettings.arenaModeScoreLimit_3Players.ToString();
			break;
		case ArcadeOption.ArenaModeScoreLimit_4:
			newTextToDisplay = ArcadeBackendSettings.gameSettings.arenaModeScoreLimit_4Players.ToString();
			break;
		case ArcadeOption.PaymentType:
			newTextToDisplay = ArcadeBackendSettings.machineSettings.paymentType.ToString();
			break;
		case ArcadeOption.OutOfTickets:
			newTextToDisplay = ArcadeBackendSettings.machineSettings.outOfTicketsHandling.ToString();
			break;
		case ArcadeOption.CreditsPerGame:
			newTextToDisplay = ArcadeBackendSettings.machineSettings.creditsPerGame.ToString();
			break;
		case ArcadeOption.FixedPayout_Percentage:
			// The p format multiplies by 100 and adds the current culture's percent sign, so a
			// stored 0.25 shows as 25.00 with that sign, spaced as the culture sets.
			newTextToDisplay = ArcadeBackendSettings.payoutSettings.fixedPayout_Percentage.ToString("p");
			break;
		case ArcadeOption.FixedPayout_CreditValue:
			// The c format takes its currency symbol and decimal places from the current culture,
			// so the same value can display differently under other regional settings.
			newTextToDisplay = ArcadeBackendSettings.payoutSettings.fixedPayout_ValueOfCredit.ToString("c");
			break;
		case ArcadeOption.FixedPayout_TicketValue:
			newTextToDisplay = ArcadeBackendSettings.payoutSettings.fixedPayout_ValueOfTicket.ToString("c");
			break;
		case ArcadeOption.AllowPlayersToContinueAfterTicketError:
			if(ArcadeBackendSettings.machineSettings.allowPlayersToContinueAfterTicketError)
				newTextToDisplay = "YES";
			else
				newTextToDisplay = "NO";

			break;
		}


		return newTextToDisplay;
	}

}
