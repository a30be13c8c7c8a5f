/*
 * Holds a Terrain's waving grass speed for a Chronos timeline; CopyProperties copies it from the
 * terrain data, and it can be changed through wavingGrassSpeed.
 */
using UnityEngine;

namespace Chronos
{
	///<summary>
	/// A specific ComponentTimeline for handling Terrain components.
	///</summary>
	public class TerrainTimeline : ComponentTimeline<Terrain>
	{
		// PROPERTIES /////////////////////////////////////////////////////////////

		private float _wavingGrassSpeed;

		// CONSTRUCTORS ///////////////////////////////////////////////////////////

		public TerrainTimeline(Timeline timeline, Terrain component):base(timeline, component){}

		// PUBLIC METHODS /////////////////////////////////////////////////////////

		public float wavingGrassSpeed
		{
			get
			{
				return _wavingGrassSpeed;
			}
			set
			{
				_wavingGrassSpeed = value;
				// The field is stored first, so AdjustProperties sees the new speed.
				AdjustProperties();
			}
		}

		public override void CopyProperties(Terrain source)
		{
			// Reads the speed from the Terrain's TerrainData, not from the Terrain component
			// itself.
			_wavingGrassSpeed = source.terrainData.wavingGrassSpeed;
		}

		public override void AdjustProperties(float timeScale)
		{
			
			
			
		}

	}
}
