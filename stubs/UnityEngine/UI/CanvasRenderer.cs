// Stand-in for Unity's CanvasRenderer: the alpha a UI element is drawn with, which Graphic.CrossFadeAlpha fades.
using System;

namespace UnityEngine
{
    public sealed class CanvasRenderer : Component
    {
        [NonSerialized] float m_Alpha = 1f;

        public float GetAlpha() { return m_Alpha; }

        public void SetAlpha(float alpha) { m_Alpha = alpha; }
    }
}
