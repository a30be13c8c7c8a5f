/*
 * Each frame shows payoutSettings.TicketsPerPlayer, truncated to a whole number, as tickets per
 * credit.
 */
using UnityEngine;
using UnityEngine.UI;

public class AM_FixedPayoutDisplayAverageTickets : MonoBehaviour
{
    public Text displayText;

    void Update()
    {
        displayText.text = "Tickets given out per credit: " + ((int)ArcadeBackendSettings.payoutSettings.TicketsPerPlayer()).ToString() + " Tickets";
    }
}
