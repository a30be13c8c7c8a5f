// Stand-in for the Unity Analytics Heatmap package's UnityAnalyticsHeatmap.HeatmapEvent: position events
// are recorded here, not sent.
using System.Collections.Generic;
using UnityEngine;

namespace UnityAnalyticsHeatmap
{
    public static class HeatmapEvent
    {
        /// <summary>The events sent (name and position), oldest first (no package counterpart: lets tests see them).</summary>
        public static readonly List<KeyValuePair<string, Vector3>> sentEvents = new List<KeyValuePair<string, Vector3>>();

        public static void Send(string eventName, Vector3 v, Dictionary<string, object> options = null)
        {
            sentEvents.Add(new KeyValuePair<string, Vector3>(eventName, v));
        }
    }
}
