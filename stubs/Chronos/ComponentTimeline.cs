// Stand-in for Chronos' ComponentTimeline<T>: ties one component to a timeline. It copies the
// component's own properties when made, and adjusts them whenever the timeline's scale changes.
using UnityEngine;

namespace Chronos
{
	public abstract class ComponentTimeline<TComponent> : IComponentTimeline where TComponent : Component
	{
		float m_AdjustedTimeScale;
		bool m_Adjusted;

		protected ComponentTimeline(Timeline timeline, TComponent component)
		{
			this.timeline = timeline;
			this.component = component;
			CopyProperties(component);
			timeline.AddComponentTimeline(this);
		}

		public Timeline timeline { get; private set; }

		public TComponent component { get; private set; }

		public bool alive { get { return timeline != null && component != null; } }

		/// <summary>Reads the component's unscaled properties.</summary>
		public abstract void CopyProperties(TComponent source);

		/// <summary>Writes the properties onto the component for the given time scale.</summary>
		public abstract void AdjustProperties(float timeScale);

		/// <summary>Writes the properties for the timeline's current scale.</summary>
		public void AdjustProperties()
		{
			m_AdjustedTimeScale = timeline.timeScale;
			m_Adjusted = true;
			AdjustProperties(m_AdjustedTimeScale);
		}

		/// <summary>Adjusts the properties if the timeline's scale changed since they were last adjusted.</summary>
		protected void AdjustIfScaleChanged()
		{
			if (!m_Adjusted || timeline.timeScale != m_AdjustedTimeScale)
				AdjustProperties();
		}

		public virtual void Update()
		{
			AdjustIfScaleChanged();
		}

		public virtual void FixedUpdate()
		{
			AdjustIfScaleChanged();
		}
	}
}
