// Stand-in for Chronos' Occurrence: an action planned on a timeline for a time of that timeline.
using System;

namespace Chronos
{
	public class Occurrence
	{
		internal readonly Action action;
		internal readonly long order;

		internal Occurrence(float time, Action action, long order)
		{
			this.time = time;
			this.action = action;
			this.order = order;
		}

		/// <summary>The timeline time at which the action runs.</summary>
		public float time { get; private set; }

		/// <summary>True once the action has run or the occurrence was cancelled.</summary>
		public bool done { get; internal set; }
	}
}
