// Stand-in for Unity Analytics' UnityEngine.Analytics.Analytics: custom events are recorded here, not sent.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        /// <summary>The custom events sent, oldest first (no Unity counterpart: lets tests see them).</summary>
        public static readonly List<KeyValuePair<string, Dictionary<string, object>>> sentEvents = new List<KeyValuePair<string, Dictionary<string, object>>>();

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Dictionary<string, object> copy = eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData);
            sentEvents.Add(new KeyValuePair<string, Dictionary<string, object>>(customEventName, copy));
        }
    }
}
