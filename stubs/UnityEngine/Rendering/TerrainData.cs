// Stand-in for Unity's TerrainData (UnityEngine): the terrain asset; only the grass waving speed is used.
namespace UnityEngine
{
    public sealed class TerrainData : Object
    {
        float m_WavingGrassSpeed = 0.5f;

        public float wavingGrassSpeed { get { return m_WavingGrassSpeed; } set { m_WavingGrassSpeed = value; } }
    }
}
