// Stand-in for what Chronos' Timeline.WaitForSeconds yields: a coroutine wait counted in the
// timeline's own time, so it stretches when the timeline slows and holds while it is paused.
using UnityEngine;

namespace Chronos
{
	public class TimelineWaitForSeconds : CustomYieldInstruction
	{
		readonly Timeline m_Timeline;
		readonly float m_EndTime;

		public TimelineWaitForSeconds(Timeline timeline, float seconds)
		{
			m_Timeline = timeline;
			m_EndTime = timeline.time + seconds;
		}

		/// <summary>Waits until the timeline reaches the end time; a destroyed timeline ends the wait.</summary>
		public override bool keepWaiting
		{
			get { return m_Timeline != null && m_Timeline.time < m_EndTime; }
		}
	}
}
