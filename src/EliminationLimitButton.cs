/*
 * UI hooks that raise or lower the shared deathmatch score limit by one per call.
 */
using UnityEngine;

public class EliminationLimitButton : MonoBehaviour
{
    public void IncreaseLimit()
    {
        StatsManager.deathMatchScoreLimit++;
    }

    public void DecreaseLimit()
    {
        StatsManager.deathMatchScoreLimit--;
    }
}
