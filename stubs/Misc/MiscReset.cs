// Part of the Misc stand-ins (no Unity counterpart): clears the recorded analytics and heatmap events.
// PlayerLoop.ResetMisc is implemented by the Resources stand-in, so PhotonReset calls this.
namespace UnityEngine
{
    internal static class MiscReset
    {
        internal static void Reset()
        {
            Analytics.Analytics.sentEvents.Clear();
            UnityAnalyticsHeatmap.HeatmapEvent.sentEvents.Clear();
        }
    }
}
