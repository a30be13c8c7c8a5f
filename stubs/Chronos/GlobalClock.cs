// Stand-in for Chronos' GlobalClock: a clock known to the Timekeeper by its key (e.g. "Players").
using UnityEngine;

namespace Chronos
{
	public class GlobalClock : Clock
	{
		[SerializeField] string _key;

		public string key
		{
			get { return _key; }
			set { _key = value; }
		}
	}
}
