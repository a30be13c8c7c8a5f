/*
 * Value type holding the payout configuration kept in ArcadeBackendSettings.payoutSettings.
 * TicketsPerPlayer is credit value times payout percentage divided by ticket value; with the
 * defaults 1, 0.3 and 0.01, that is about 30 tickets per credit.
 */
using UnityEngine;
using UnityEngine.UI;

public struct PayoutSettings
{
    public ArcadeMachinePayoutOptionsType payoutOptionsType;

    public float fixedPayout_Percentage;
    public float fixedPayout_ValueOfCredit;
    public float fixedPayout_ValueOfTicket;

    public int mercyTickets;
    public float scoreConversionRate;

    public int jackpot4p;
    public int jackpot3p;
    public int jackpot2p;

    public int scoreBombBear;
    public int scoreShieldBear;
    public int scoreLongRange;
    public int scoreShortRange;
    public int scoreGrunt;

    public int powerpebbleTicketBonus;

    public float TicketsPerPlayer()
    {
        return (fixedPayout_ValueOfCredit * fixedPayout_Percentage / fixedPayout_ValueOfTicket);
    }
}
