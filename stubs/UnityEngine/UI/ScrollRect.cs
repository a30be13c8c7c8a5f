// Stand-in for Unity's ScrollRect (UnityEngine.UI): scrolls its content inside the viewport; the normalized positions move the content.

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity's ScrollRect, this takes no drag or scroll-wheel input and has no inertia,
    /// elasticity, scrollbars or onValueChanged, so the content moves only when a normalized
    /// position is set.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : MonoBehaviour
    {
        RectTransform m_Content;
        RectTransform m_Viewport;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public RectTransform viewport
        {
            get { return m_Viewport; }
            set { m_Viewport = value; }
        }

        /// <summary>0 with the content's left edge at the view's left, 1 with its right edge at the view's right.</summary>
        public float horizontalNormalizedPosition
        {
            get { return GetNormalizedPosition(0); }
            set { SetNormalizedPosition(value, 0); }
        }

        /// <summary>0 with the content's bottom at the view's bottom, 1 with its top at the view's top.</summary>
        public float verticalNormalizedPosition
        {
            get { return GetNormalizedPosition(1); }
            set { SetNormalizedPosition(value, 1); }
        }

        RectTransform ViewRect()
        {
            return m_Viewport != null ? m_Viewport : transform as RectTransform;
        }

        // The view's rectangle and the content's bounds, both in the view's local space.
        void GetBounds(out Vector2 viewMin, out Vector2 viewMax, out Vector2 contentMin, out Vector2 contentMax)
        {
            RectTransform view = ViewRect();
            Rect vr = view.rect;
            viewMin = vr.min;
            viewMax = vr.max;
            // Unity pads content bounds that are smaller than the view out to the view's size,
            // around the content's pivot; here the content's own bounds are used as they are.
            Rect cr = m_Content.rect;
            contentMin = new Vector2(float.MaxValue, float.MaxValue);
            contentMax = new Vector2(float.MinValue, float.MinValue);
            Vector2[] corners = { new Vector2(cr.xMin, cr.yMin), new Vector2(cr.xMin, cr.yMax), new Vector2(cr.xMax, cr.yMax), new Vector2(cr.xMax, cr.yMin) };
            foreach (Vector2 c in corners)
            {
                Vector3 p = view.InverseTransformPoint(m_Content.TransformPoint(new Vector3(c.x, c.y, 0f)));
                contentMin = Vector2.Min(contentMin, new Vector2(p.x, p.y));
                contentMax = Vector2.Max(contentMax, new Vector2(p.x, p.y));
            }
        }

        float GetNormalizedPosition(int axis)
        {
            if (m_Content == null)
                return 0f;
            Vector2 viewMin, viewMax, contentMin, contentMax;
            GetBounds(out viewMin, out viewMax, out contentMin, out contentMax);
            float viewSize = viewMax[axis] - viewMin[axis];
            float contentSize = contentMax[axis] - contentMin[axis];
            if (contentSize <= viewSize)
                return viewMin[axis] > contentMin[axis] ? 1f : 0f;
            return (viewMin[axis] - contentMin[axis]) / (contentSize - viewSize);
        }

        void SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null)
                return;
            Vector2 viewMin, viewMax, contentMin, contentMax;
            GetBounds(out viewMin, out viewMax, out contentMin, out contentMax);
            float hiddenLength = (contentMax[axis] - contentMin[axis]) - (viewMax[axis] - viewMin[axis]);
            float contentMinPosition = viewMin[axis] - value * hiddenLength;
            Vector3 local = m_Content.localPosition;
            float newLocal = local[axis] + contentMinPosition - contentMin[axis];
            if (Mathf.Abs(local[axis] - newLocal) > 0.01f)
            {
                local[axis] = newLocal;
                m_Content.localPosition = local;
            }
        }
    }
}
