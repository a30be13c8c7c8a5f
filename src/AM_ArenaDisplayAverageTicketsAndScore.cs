/*
 * Every frame, rebuilds a multi-line breakdown of arena ticket rewards and writes it into
 * displayText. It makes one ArenaCurrencyRewards.GetTicketsEarned call for each place at four,
 * three and two players. The first argument matches the place label and the second the player
 * count in the heading.
 */
using UnityEngine;
using UnityEngine.UI;

public class AM_ArenaDisplayAverageTicketsAndScore : MonoBehaviour
{
    public Text displayText;

    void Update()
    {
        string text = "ARENA MODE - Tickets Breakdown";
        text += "\n4 Players Playing:";
        // The (int) cast drops any fractional part before display, so a reward of 12.8 shows as
        // 12.
        text += "\n1st: " + (int)ArenaCurrencyRewards.GetTicketsEarned(1, 4);
        text += " Tickets 2nd: " + (int)ArenaCurrencyRewards.GetTicketsEarned(2, 4);
        text += " Tickets 3rd: " + (int)ArenaCurrencyRewards.GetTicketsEarned(3, 4);
        text += " Tickets 4th: " + (int)ArenaCurrencyRewards.GetTicketsEarned(4, 4) + " Tickets";

        text += "\n\n3 Players Playing:";
        text += "\n1st: " + (int)ArenaCurrencyRewards.GetTicketsEarned(1, 3);
        text += " Tickets 2nd: " + (int)ArenaCurrencyRewards.GetTicketsEarned(2, 3);
        text += " Tickets 3rd: " + (int)ArenaCurrencyRewards.GetTicketsEarned(3, 3) + " Tickets";

        text += "\n\n2 Players Playing:";
        text += "\n1st: " + (int)ArenaCurrencyRewards.GetTicketsEarned(1, 2);
        text += " Tickets 2nd: " + (int)ArenaCurrencyRewards.GetTicketsEarned(2, 2) + " Tickets";

        displayText.text = text;
    }
}
