// Stand-in for Chronos' RigidbodyTimeline3D: the Rigidbody seen through a timeline. Velocities read
// and written here are in the timeline's time; the body moves at them times the time scale, gravity
// and forces act as if time ran at that scale, and at a scale of 0 (or less) the body is held still
// and takes back its motion when time runs again.
using UnityEngine;

namespace Chronos
{
	public class RigidbodyTimeline3D : ComponentTimeline<Rigidbody>
	{
		bool m_UseGravity;
		bool m_IsKinematic;
		// The scale currently applied to the body (0 while held still).
		float m_AppliedScale = 1f;
		Vector3 m_HeldVelocity;

		public RigidbodyTimeline3D(Timeline timeline, Rigidbody component) : base(timeline, component)
		{
		}

		/// <summary>When true, the body is kept at rest until this is cleared.</summary>
		public bool shouldSleep { get; set; }

		public Vector3 velocity
		{
			get
			{
				AdjustIfScaleChanged();
				return m_AppliedScale > 0f ? component.velocity / m_AppliedScale : m_HeldVelocity;
			}
			set
			{
				AdjustIfScaleChanged();
				if (m_AppliedScale > 0f)
					component.velocity = value * m_AppliedScale;
				else
					m_HeldVelocity = value;
			}
		}

		public bool useGravity
		{
			get { return m_UseGravity; }
			set
			{
				m_UseGravity = value;
				component.useGravity = value && m_AppliedScale == 1f;
			}
		}

		public bool isKinematic
		{
			get { return m_IsKinematic; }
			set
			{
				m_IsKinematic = value;
				if (m_AppliedScale > 0f)
					component.isKinematic = value;
			}
		}

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			AdjustIfScaleChanged();
			bool instant = mode == ForceMode.Impulse || mode == ForceMode.VelocityChange;
			if (m_AppliedScale > 0f)
				component.AddForce(force * (instant ? m_AppliedScale : m_AppliedScale * m_AppliedScale), mode);
			else if (instant && !m_IsKinematic)
				m_HeldVelocity += mode == ForceMode.Impulse ? force / component.mass : force;
		}

		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			AdjustIfScaleChanged();
			bool instant = mode == ForceMode.Impulse || mode == ForceMode.VelocityChange;
			if (m_AppliedScale > 0f)
				component.AddTorque(torque * (instant ? m_AppliedScale : m_AppliedScale * m_AppliedScale), mode);
		}

		public override void CopyProperties(Rigidbody source)
		{
			m_UseGravity = source.useGravity;
			m_IsKinematic = source.isKinematic;
		}

		public override void AdjustProperties(float timeScale)
		{
			float scale = Mathf.Max(timeScale, 0f);
			Rigidbody body = component;
			if (m_AppliedScale > 0f && scale > 0f)
			{
				body.velocity = body.velocity * (scale / m_AppliedScale);
			}
			else if (m_AppliedScale > 0f)
			{
				m_HeldVelocity = body.velocity / m_AppliedScale;
				body.velocity = Vector3.zero;
				body.isKinematic = true;
			}
			else if (scale > 0f)
			{
				body.isKinematic = m_IsKinematic;
				body.velocity = m_HeldVelocity * scale;
				m_HeldVelocity = Vector3.zero;
			}
			m_AppliedScale = scale;
			// At the normal scale the body's own gravity acts; otherwise it is added here, scaled.
			body.useGravity = m_UseGravity && scale == 1f;
		}

		public override void FixedUpdate()
		{
			base.FixedUpdate();
			Rigidbody body = component;
			if (body.isKinematic)
				return;
			if (shouldSleep)
			{
				body.velocity = Vector3.zero;
				return;
			}
			if (m_UseGravity && m_AppliedScale > 0f && m_AppliedScale != 1f)
				body.velocity += Physics.gravity * (m_AppliedScale * m_AppliedScale * Time.fixedDeltaTime);
		}
	}
}
