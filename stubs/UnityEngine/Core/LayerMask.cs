// Stand-in for Unity's LayerMask and the project's layer names (Unity's built-in layers plus the names the game asks for,
// which get the free slots from 8 up in the order first asked). "Everything" and "Nothing" name masks, not layers: -1.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly List<string> s_Names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask m;
            m.m_Mask = intVal;
            return m;
        }

        public static int NameToLayer(string layerName)
        {
            if (layerName == "Everything" || layerName == "Nothing")
                return -1;
            int i = s_Names.IndexOf(layerName);
            if (i >= 0 && layerName != "")
                return i;
            if (s_Names.Count >= 32)
                return -1;
            s_Names.Add(layerName);
            return s_Names.Count - 1;
        }
    }
}
