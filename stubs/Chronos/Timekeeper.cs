// Stand-in for Chronos' Timekeeper: the singleton that holds the named global clocks, which are
// GlobalClock components on its GameObject or its children.
using UnityEngine;

namespace Chronos
{
	public class Timekeeper : Singleton<Timekeeper>
	{
		/// <summary>
		/// The global clock with this key. The scene's Timekeeper object brings its clocks; a key
		/// it lacks gets a new root clock on this object, as the scene would have set it up.
		/// </summary>
		public GlobalClock Clock(string key)
		{
			GlobalClock clock = FindClock(key);
			if (clock == null)
			{
				clock = gameObject.AddComponent<GlobalClock>();
				clock.key = key;
			}
			return clock;
		}

		internal GlobalClock FindClock(string key)
		{
			if (key == null)
				return null;
			GlobalClock[] clocks = GetComponentsInChildren<GlobalClock>(true);
			for (int i = 0; i < clocks.Length; i++)
			{
				if (clocks[i].key == key)
					return clocks[i];
			}
			return null;
		}
	}
}
