// Stand-in for Chronos' Timeline: the component whose time follows a global clock. It gives the
// scaled deltaTime/fixedDeltaTime, its own accumulated time, runs planned occurrences when its time
// passes them, waits for seconds of its time, and keeps its component timelines (the rigidbody
// wrapper and any others made for it) in step with its time scale.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Chronos
{
	public class Timeline : MonoBehaviour
	{
		[SerializeField] string _globalClockKey = "Root";

		[NonSerialized] GlobalClock m_Clock;
		[NonSerialized] float m_Time;
		[NonSerialized] long m_PlanCount;
		[NonSerialized] List<Occurrence> m_Occurrences;
		[NonSerialized] List<IComponentTimeline> m_ComponentTimelines;
		[NonSerialized] RigidbodyTimeline3D m_Rigidbody;

		/// <summary>The key of the global clock this timeline follows.</summary>
		public string globalClockKey
		{
			get { return _globalClockKey; }
			set { _globalClockKey = value; m_Clock = null; }
		}

		/// <summary>The global clock this timeline follows (made by the Timekeeper if it lacks it).</summary>
		public GlobalClock clock
		{
			get
			{
				if (m_Clock == null || m_Clock.key != _globalClockKey)
					m_Clock = Timekeeper.instance.Clock(_globalClockKey);
				return m_Clock;
			}
		}

		public float timeScale { get { return clock.timeScale; } }

		public float deltaTime { get { return Time.deltaTime * timeScale; } }

		public float fixedDeltaTime { get { return Time.fixedDeltaTime * timeScale; } }

		/// <summary>Seconds of this timeline's time since it began; goes back while the scale is negative.</summary>
		public float time { get { return m_Time; } }

		/// <summary>The wrapper of this object's Rigidbody, or null when it has none.</summary>
		public RigidbodyTimeline3D rigidbody
		{
			get
			{
				if (m_Rigidbody == null || m_Rigidbody.component == null)
				{
					m_Rigidbody = null;
					Rigidbody body = GetComponent<Rigidbody>();
					if (body != null)
						m_Rigidbody = new RigidbodyTimeline3D(this, body);
				}
				return m_Rigidbody;
			}
		}

		/// <summary>Runs the action once this timeline's time has gone on by delay seconds.</summary>
		public Occurrence Plan(float delay, Action action)
		{
			if (action == null)
				throw new ArgumentNullException("action");
			if (m_Occurrences == null)
				m_Occurrences = new List<Occurrence>();
			Occurrence occurrence = new Occurrence(m_Time + delay, action, m_PlanCount++);
			m_Occurrences.Add(occurrence);
			return occurrence;
		}

		/// <summary>Cancels an occurrence that has not run yet; false if it had run or is not this timeline's.</summary>
		public bool TryCancel(Occurrence occurrence)
		{
			if (occurrence == null || m_Occurrences == null || !m_Occurrences.Remove(occurrence))
				return false;
			occurrence.done = true;
			return true;
		}

		/// <summary>For coroutines: waits until this timeline's time has gone on by seconds.</summary>
		public TimelineWaitForSeconds WaitForSeconds(float seconds)
		{
			return new TimelineWaitForSeconds(this, seconds);
		}

		internal void AddComponentTimeline(IComponentTimeline componentTimeline)
		{
			if (m_ComponentTimelines == null)
				m_ComponentTimelines = new List<IComponentTimeline>();
			m_ComponentTimelines.Add(componentTimeline);
		}

		internal override void OnEngineFixedUpdate()
		{
			if (m_Rigidbody == null)
			{
				RigidbodyTimeline3D unused = rigidbody;
			}
			if (m_ComponentTimelines == null)
				return;
			m_ComponentTimelines.RemoveAll(c => !c.alive);
			for (int i = 0; i < m_ComponentTimelines.Count; i++)
				m_ComponentTimelines[i].FixedUpdate();
		}

		internal override void OnEngineUpdate()
		{
			m_Time += deltaTime;

			if (m_Rigidbody == null)
			{
				RigidbodyTimeline3D unused = rigidbody;
			}
			if (m_ComponentTimelines != null)
			{
				m_ComponentTimelines.RemoveAll(c => !c.alive);
				for (int i = 0; i < m_ComponentTimelines.Count; i++)
					m_ComponentTimelines[i].Update();
			}

			RunDueOccurrences();
		}

		/// <summary>
		/// Runs, in time order, the occurrences whose time has been reached. One planned while these
		/// run waits for the next frame, so a zero delay never runs within the same pass.
		/// </summary>
		void RunDueOccurrences()
		{
			if (m_Occurrences == null || m_Occurrences.Count == 0)
				return;
			List<Occurrence> due = null;
			for (int i = 0; i < m_Occurrences.Count; i++)
			{
				if (m_Occurrences[i].time <= m_Time)
				{
					if (due == null)
						due = new List<Occurrence>();
					due.Add(m_Occurrences[i]);
				}
			}
			if (due == null)
				return;
			due.Sort((a, b) => a.time != b.time ? a.time.CompareTo(b.time) : a.order.CompareTo(b.order));
			for (int i = 0; i < due.Count; i++)
			{
				Occurrence occurrence = due[i];
				// An earlier action may have cancelled it, or destroyed this object.
				if (occurrence.done || !m_Occurrences.Remove(occurrence))
					continue;
				occurrence.done = true;
				try
				{
					occurrence.action();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}
	}
}
