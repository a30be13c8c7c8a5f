// Stand-in for Unity's LineRenderer (UnityEngine): holds its points, widths and colours; draws nothing.
using System;

namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] m_Positions = new Vector3[0];
        float m_StartWidth = 1f;
        float m_EndWidth = 1f;
        [SerializeField] Gradient m_ColorGradient = new Gradient();

        public int positionCount
        {
            get { return m_Positions.Length; }
            set { Array.Resize(ref m_Positions, Math.Max(0, value)); }
        }

        [Obsolete("Use positionCount instead.")]
        public void SetVertexCount(int count) { positionCount = count; }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            m_Positions[index] = position;
        }

        public float startWidth { get { return m_StartWidth; } set { m_StartWidth = value; } }
        public float endWidth { get { return m_EndWidth; } set { m_EndWidth = value; } }

        [Obsolete("Use startWidth and endWidth instead.")]
        public void SetWidth(float start, float end)
        {
            m_StartWidth = start;
            m_EndWidth = end;
        }

        public Gradient colorGradient
        {
            get { return m_ColorGradient; }
            set { m_ColorGradient = value ?? new Gradient(); }
        }

        [Obsolete("Use startColor, endColor or colorGradient instead.")]
        public void SetColors(Color start, Color end)
        {
            Gradient g = new Gradient();
            g.SetKeys(new[] { new GradientColorKey(start, 0f), new GradientColorKey(end, 1f) },
                new[] { new GradientAlphaKey(start.a, 0f), new GradientAlphaKey(end.a, 1f) });
            m_ColorGradient = g;
        }
    }
}
