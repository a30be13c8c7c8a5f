// Stand-in for Unity's Canvas (UnityEngine): the root of a UI, holding its sort order and camera.
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        int m_SortingOrder;
        Camera m_Camera;

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }

        public Camera worldCamera
        {
            get { return m_Camera; }
            set { m_Camera = value; }
        }

        /// <summary>The screen area the canvas covers: the whole screen.</summary>
        public Rect pixelRect
        {
            get { return new Rect(0f, 0f, Screen.width, Screen.height); }
        }
    }
}
