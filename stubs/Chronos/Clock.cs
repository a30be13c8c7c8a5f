// Stand-in for Chronos' Clock: a local time scale, a pause switch and an optional parent global
// clock; its time scale is its own times its parents', and 0 while it or a parent is paused.
using UnityEngine;

namespace Chronos
{
	public abstract class Clock : MonoBehaviour
	{
		[SerializeField] float _localTimeScale = 1f;
		[SerializeField] bool _paused;
		[SerializeField] string _parentKey;

		public float localTimeScale
		{
			get { return _localTimeScale; }
			set { _localTimeScale = value; }
		}

		public bool paused
		{
			get { return _paused; }
			set { _paused = value; }
		}

		/// <summary>The global clock this one follows, or null for a root clock.</summary>
		public GlobalClock parent
		{
			get { return string.IsNullOrEmpty(_parentKey) ? null : Timekeeper.instance.FindClock(_parentKey); }
			set { _parentKey = value == null ? null : value.key; }
		}

		/// <summary>The scale this clock's time runs at: local scale times the parents', 0 when paused.</summary>
		public float timeScale
		{
			get
			{
				float scale = 1f;
				Clock clock = this;
				// A chain longer than this is a loop of parents; it stops there.
				for (int depth = 0; clock != null && depth < 32; depth++)
				{
					if (clock._paused)
						return 0f;
					scale *= clock._localTimeScale;
					clock = clock.parent;
				}
				return scale;
			}
		}
	}
}
