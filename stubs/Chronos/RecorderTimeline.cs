// Stand-in for Chronos' RecorderTimeline<T, TSnapshot>: a component timeline that records
// snapshots of its component while time runs forward and, while the timeline's scale is negative,
// rewinds by applying the snapshot for the timeline's time, lerped between the recorded ones.
using System.Collections.Generic;
using UnityEngine;

namespace Chronos
{
	public abstract class RecorderTimeline<TComponent, TSnapshot> : ComponentTimeline<TComponent> where TComponent : Component
	{
		readonly List<float> m_Times = new List<float>();
		readonly List<TSnapshot> m_Snapshots = new List<TSnapshot>();

		protected RecorderTimeline(Timeline timeline, TComponent component) : base(timeline, component)
		{
			recordingInterval = 0.5f;
			recordingDuration = 30f;
		}

		/// <summary>Seconds of timeline time between two snapshots.</summary>
		public float recordingInterval { get; set; }

		/// <summary>Seconds of timeline time kept for rewinding.</summary>
		public float recordingDuration { get; set; }

		protected abstract TSnapshot LerpSnapshots(TSnapshot from, TSnapshot to, float t);

		protected abstract TSnapshot CopySnapshot();

		protected abstract void ApplySnapshot(TSnapshot snapshot);

		public override void CopyProperties(TComponent source)
		{
		}

		public override void AdjustProperties(float timeScale)
		{
		}

		public override void Update()
		{
			base.Update();
			float now = timeline.time;
			float scale = timeline.timeScale;
			if (scale > 0f)
				Record(now);
			else if (scale < 0f)
				Rewind(now);
		}

		void Record(float now)
		{
			// Going forward again after a rewind: what was recorded after this time is gone.
			int count = m_Times.Count;
			while (count > 0 && m_Times[count - 1] > now)
			{
				count--;
				m_Times.RemoveAt(count);
				m_Snapshots.RemoveAt(count);
			}
			if (count == 0 || now - m_Times[count - 1] >= recordingInterval)
			{
				m_Times.Add(now);
				m_Snapshots.Add(CopySnapshot());
			}
			while (m_Times.Count > 1 && m_Times[0] < now - recordingDuration)
			{
				m_Times.RemoveAt(0);
				m_Snapshots.RemoveAt(0);
			}
		}

		void Rewind(float now)
		{
			int count = m_Times.Count;
			if (count == 0 || now >= m_Times[count - 1])
				return;
			if (now <= m_Times[0])
			{
				ApplySnapshot(m_Snapshots[0]);
				return;
			}
			int i = count - 2;
			while (i > 0 && m_Times[i] > now)
				i--;
			float span = m_Times[i + 1] - m_Times[i];
			float t = span > 0f ? (now - m_Times[i]) / span : 0f;
			ApplySnapshot(LerpSnapshots(m_Snapshots[i], m_Snapshots[i + 1], t));
		}
	}
}
