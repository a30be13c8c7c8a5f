/*
 * Gives subclasses a Chronos Timeline from the same GameObject, cached after the first lookup;
 * once a lookup fails it returns null without searching again unless one is assigned.
 */
using UnityEngine;

public class ChronosEffectedBehaviour : MonoBehaviour
{
	private bool noTimeline;
	private Chronos.Timeline m_timeline;
	public Chronos.Timeline timeline
	{
		get
		{
			if (m_timeline != null)
				return m_timeline;
			if (!noTimeline)
				m_timeline = GetComponent<Chronos.Timeline>();
			if (m_timeline != null)
				return m_timeline;
			noTimeline = true;
			return null;
		}
		set { m_timeline = value; }
	}
}
