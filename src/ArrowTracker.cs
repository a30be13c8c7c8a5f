/*
 * Static registry handing out sequential integer IDs for ArrowMovement objects; re-registering an
 * arrow drops its old ID, and ResetTrackingIDs restarts numbering from 0 with an empty map.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ArrowTracker
{
    public static Dictionary<int, ArrowMovement> ArrowDictionary = new Dictionary<int, ArrowMovement>();
    static int workingId = 0;
    static ArrowMovement lastArrow;

    public static void ResetTrackingIDs()
    {
        workingId = 0;
        ArrowDictionary = new Dictionary<int, ArrowMovement>();
    }

    public static int GetNewArrowID (ArrowMovement arrowMovement, int currentArrowID)
    {
        int id = workingId;
        // E.g. an arrow holding ID 3 re-registers when workingId is 7: entry 3 is removed and the
        // arrow is stored under 7.
        if (ArrowDictionary.ContainsKey(currentArrowID))
        {
            ArrowDictionary.Remove(currentArrowID);
        }
        ArrowDictionary.Add(id, arrowMovement);
        workingId++;
        lastArrow = arrowMovement;
        return id;
    }

    public static ArrowMovement GetArrow (int arrowId)
    {

        if (ArrowDictionary.ContainsKey(arrowId))
        {
            return ArrowDictionary[arrowId];
        }
        else
        {
            Debug.LogWarning("Returning Last Arrow");
            // Unknown IDs fall back to the last registered arrow, which is null before any
            // registration.
            return lastArrow;
        }
    }
}
