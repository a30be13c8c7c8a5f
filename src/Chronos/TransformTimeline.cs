/*
 * Records a Transform's world position and rotation as snapshots for a Chronos recorder timeline,
 * blends two snapshots for in-between times, and writes a snapshot back onto the Transform.
 */
using UnityEngine;

namespace Chronos
{
	public class TransformTimeline : RecorderTimeline<Transform, TransformTimeline.Snapshot>
	{

		// CONSTRUCTORS ///////////////////////////////////////////////////////////

		public TransformTimeline(Timeline timeline, Transform component):base(timeline, component){}

		// PUBLIC METHODS /////////////////////////////////////////////////////////

		protected override Snapshot LerpSnapshots(Snapshot from, Snapshot to, float t)
		{
			return Snapshot.Lerp(from, to, t);
		}

		protected override Snapshot CopySnapshot()
		{
			return new Snapshot()
			{
				position = component.position,
				rotation = component.rotation
			};
		}

		protected override void ApplySnapshot(Snapshot snapshot)
		{
			// Overwrites world-space position and rotation and leaves scale untouched.
			component.position = snapshot.position;
			component.rotation = snapshot.rotation;
		}

		// SNAPSHOT ///////////////////////////////////////////////////////////////

		public struct Snapshot
		{
			// PROPERTIES /////////////////////////////////////////////////////////////

			public Vector3 position;
			public Quaternion rotation;

			// PUBLIC METHODS /////////////////////////////////////////////////////////

			public static Snapshot Lerp(Snapshot from, Snapshot to, float t)
			{
				// Both Unity Lerps clamp t to 0 through 1; for example, t = 0.5 between positions
				// (0,0,0) and (2,0,0) gives (1,0,0), and the blended rotation is normalized.
				return new Snapshot()
				{
					position = Vector3.Lerp(from.position, to.position, t),
					rotation = Quaternion.Lerp(from.rotation, to.rotation, t)
				};
			}
			
		}

	}
}
