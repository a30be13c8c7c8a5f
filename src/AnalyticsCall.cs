/*
 * Sends gameplay analytics as Unity Analytics custom events and heatmap events, with one static
 * method per event that packs its arguments into a name-keyed dictionary. Every method first
 * passes the AnalyticsCheck gate. Round, match, arena-seed, power-up pickup, death and kill events
 * are then sent only by the Photon master client, so a networked session reports them once rather
 * than once per client. Arcade seeds, spinner, arcade-end, customization and achievement events
 * have no master check and are sent by whichever client calls them.
 */
using UnityEngine;
using UnityEngine.Analytics;

public static class AnalyticsCall
{
    /// <summary>
    /// Single gate shared by every method below. It returns true, so it never suppresses an event;
    /// any switch to turn analytics off belongs here.
    /// </summary>
    public static bool AnalyticsCheck()
    {
        return true;
    }

    /// <summary>
    /// roundTime is passed through unchanged as the "round_time" parameter of a "RoundEnd" event.
    /// </summary>
    public static void EndRoundCall(float roundTime)
    {
        if (!AnalyticsCheck())
        {
            return;
        }

        //only the master will sent an analytic event
        if (PhotonNetwork.isMasterClient)
        {
            Analytics.CustomEvent("RoundEnd", new System.Collections.Generic.Dictionary<string, object>
            {
                {
                    "round_time",
                    roundTime
                }
            });
        }
    }

    /// <summary>
    /// The three counts are sent as given and are not checked against each other, so playerCount is
    /// not required to equal localPlayers plus onlinePlayers.
    /// </summary>
    public static void BeginMatchCall(int playerCount, int localPlayers, int onlinePlayers)
    {
        if (!AnalyticsCheck())
        {
            return;
        }

        //Only the masterclient will send the event
        if (PhotonNetwork.isMasterClient)
        {
            Analytics.CustomEvent("MatchBegin", new System.Collections.Generic.Dictionary<string, object>
            {
                {
                    "player_count",
                    playerCount
                },
                {
                    "local_players",
                    localPlayers
                },
                {
                    "online_players",
                    onlinePlayers
                }
            });
        }
    }

    /// <summary>
    /// Uses the same three player-count keys as MatchBegin, plus arrows fired, match time and round
    /// count, so start and end events can be compared on shared keys.
    /// </summary>
    public static void EndMatchCall(int playerCount, int localPlayers, int onlinePlayers, int arrowsFired, float matchTime, int numberOfRounds)
    {
        if (!AnalyticsCheck())
        {
            return;
        }

        //Only the master client will send the event
        if (PhotonNetwork.isMasterClient)
        {
            Analytics.CustomEvent("MatchEnd", new System.Collections.Generic.Dictionary<string, object>
            {
                {
                    "player_count",
                    playerCount
                },
                {
                    "local_players",
                    localPlayers
                },
                {
                    "online_players",
                    onlinePlayers
                },
                {
                    "arrows_fired",
                    arrowsFired
                },
                {
                    "match_time",
                    matchTime
                },
                {
                    "number_of_rounds",
                    numberOfRounds
                }
            });
        }
    }

    public static void PowerUpPickedUp(string powerUpType)
    {
        if (!AnalyticsCheck())
        {
            return;
        }

        //only the master will sent an analytic event
        if (PhotonNetwork.isMasterClient)
        {
            Analytics.CustomEvent("PowerUp_PickUp", new System.Collections.Generic.Dictionary<string, object>
            {
                {
                    "type",
                    powerUpType
                }
            });
        }
    }

    /// <summary>
    /// Unlike the arena variant, this has no master-client check, so in a networked game each
    /// client that calls it sends its own event.
    /// </summary>
    public static void SeedsEarned_Arcade(int numberOfSeeds)
    {
        if (!AnalyticsCheck())
        {
            return;
        }

            Analytics.CustomEvent("SeedsEarned_Arcade", new System.Collections.Generic.Dictionary<string, object>
            {
                {
                    "seeds_arcade",
                    numberOfSeeds
                }
            });
    }

    /// <summary>
    /// Arena seeds are reported only by the master client, under the key "seeds_arena" rather than
    /// the arcade key.
    /// </summary>
    public static void SeedsEarned_Arena(int numberOfSeeds)
    {
        if (!AnalyticsCheck())
        {
            return;
        }

        //only the master will sent an analytic event
        if (PhotonNetwork.isMasterClient)
        {
            Analytics.CustomEvent("SeedsEarned_Arena", new System.Collections.Generic.Dictionary<string, object>
            {
                {
                    "seeds_arena",
                    numberOfSeeds
                }
            });
        }
    }

    /// <summary>
    /// Sent from any client that calls it, with the power-up under the same "type" key that
    /// PowerUp_PickUp uses.
    /// </summary>
    public static void PowerUpSpinnerUsed(string powerUp)
    {
        if (!AnalyticsCheck())
        {
            return;
        }
        Analytics.CustomEvent("PowerUp_Spinner", new System.Collections.Generic.Dictionary<string, object>
            {
                {
                    "type",
                    powerUp
                }
            });
    }

    /// <summary>
    /// All four values are sent as given, from any caller, with no master-client check.
    /// </summary>
    public static void ArcadeGameEnd(int teamScore, int numberOfPlayers, int wave, string level)
    {
        if (!AnalyticsCheck())
        {
            return;
        }

        Analytics.CustomEvent("ArcadeGameEnd", new System.Collections.Generic.Dictionary<string, object>
            {
                {
                    "team_score",
                    teamScore
                },
                {
                    "number_of_players",
                    numberOfPlayers
                },
                {
                    "wave",
                    wave
                },
                {
                    "level",
                    level
                }
            });
    }

    /// <summary>
    /// Records the purchased item together with the balance left afterwards, both exactly as the
    /// caller passes them.
    /// </summary>
    public static void CustomizationPurchased(string itemName, int seedsRemaining)
    {
        if (!AnalyticsCheck())
        {
            return;
        }

        Analytics.CustomEvent("CustomizationPurchased", new System.Collections.Generic.Dictionary<string, object>
            {
                {
                    "item_name",
                    itemName
                },
                {
                    "seeds_remaining",
                    seedsRemaining
                }
            });
    }

    public static void CustomizationChosen(string skin, string bow, string arrow)
    {
        if (!AnalyticsCheck())
        {
            return;
        }

        Analytics.CustomEvent("CustomizationChosen", new System.Collections.Generic.Dictionary<string, object>
            {
                {
                    "skin",
                    skin
                },
                {
                    "bow",
                    bow
                },
                {
                    "arrow",
                    arrow
                }
            });
    }

    /// <summary>
    /// Event name and key use the spellings shown here, and anything reading these events has to
    /// match them exactly.
    /// </summary>
    public static void AchievmentUnlocked(string acheivement)
    {
        if (!AnalyticsCheck())
        {
            return;
        }

        Analytics.CustomEvent("AchievmentUnlocked", new System.Collections.Generic.Dictionary<string, object>
            {
                {
                    "acheivement",
                    acheivement
                }
            });
    }

    /// <summary>
    /// Sends a position-based heatmap event rather than a CustomEvent, with no extra data
    /// dictionary attached (null). Only the master client sends it.
    /// </summary>
    public static void PlayerDied(Vector3 position)
    {
        if (!AnalyticsCheck())
        {
            return;
        }

        if (PhotonNetwork.isMasterClient)
        {
            UnityAnalyticsHeatmap.HeatmapEvent.Send("PlayerDeath", position, null);
        }
    }

    /// <summary>
    /// Follows the same path as PlayerDied under the name "PlayerKill", so deaths and kills land on
    /// separate heatmaps.
    /// </summary>
    public static void PlayerKill(Vector3 position)
    {
        if (!AnalyticsCheck())
        {
            return;
        }

        if (PhotonNetwork.isMasterClient)
        {
            UnityAnalyticsHeatmap.HeatmapEvent.Send("PlayerKill", position, null);
        }
    }
}
