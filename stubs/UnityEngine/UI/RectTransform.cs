// Stand-in for Unity's RectTransform (UnityEngine): a Transform with a rectangle, a pivot and a position relative to its anchors in the parent's rectangle.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        // Unity's defaults for a new RectTransform: anchors at the parent's centre, 100 x 100, pivot in the middle.
        Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        Vector2 m_SizeDelta = new Vector2(100f, 100f);
        Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        /// <summary>The rectangle in local space, placed around the pivot.</summary>
        public Rect rect
        {
            get
            {
                Vector2 size = m_SizeDelta;
                RectTransform p = parent as RectTransform;
                if (p != null)
                {
                    Rect pr = p.rect;
                    size.x += pr.width * (m_AnchorMax.x - m_AnchorMin.x);
                    size.y += pr.height * (m_AnchorMax.y - m_AnchorMin.y);
                }
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        /// <summary>Setting it keeps the pivot's position and moves the rectangle around it.</summary>
        public Vector2 pivot
        {
            get { return m_Pivot; }
            set { m_Pivot = value; }
        }

        /// <summary>The pivot's position relative to the anchor reference point in the parent's rectangle.</summary>
        public Vector2 anchoredPosition
        {
            get
            {
                Vector2 r = AnchorReference();
                Vector3 lp = localPosition;
                return new Vector2(lp.x - r.x, lp.y - r.y);
            }
            set
            {
                Vector2 r = AnchorReference();
                localPosition = new Vector3(r.x + value.x, r.y + value.y, localPosition.z);
            }
        }

        Vector2 AnchorReference()
        {
            RectTransform p = parent as RectTransform;
            if (p == null)
                return Vector2.zero;
            Rect pr = p.rect;
            return new Vector2(pr.xMin + pr.width * Mathf.Lerp(m_AnchorMin.x, m_AnchorMax.x, m_Pivot.x),
                               pr.yMin + pr.height * Mathf.Lerp(m_AnchorMin.y, m_AnchorMax.y, m_Pivot.y));
        }
    }
}
