// Stand-in for Unity's Terrain (UnityEngine): holds its TerrainData.
namespace UnityEngine
{
    public class Terrain : Behaviour
    {
        [SerializeField] TerrainData m_TerrainData;

        public TerrainData terrainData { get { return m_TerrainData; } set { m_TerrainData = value; } }
    }
}
