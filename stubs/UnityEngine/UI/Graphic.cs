// Stand-in for Unity's Graphic (UnityEngine.UI): the base of UI elements that draw, with a colour and a rendered alpha that CrossFadeAlpha fades over game time.
using System;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : MonoBehaviour
    {
        Color m_Color = Color.white;

        [NonSerialized] bool m_Fading;
        [NonSerialized] float m_FadeFrom;
        [NonSerialized] float m_FadeTo;
        [NonSerialized] float m_FadeDuration;
        [NonSerialized] float m_FadeElapsed;
        [NonSerialized] bool m_FadeIgnoreTimeScale;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        /// <summary>Draws this element; CrossFadeAlpha fades its alpha, not color (as in Unity).</summary>
        public CanvasRenderer canvasRenderer
        {
            get
            {
                CanvasRenderer r = GetComponent<CanvasRenderer>();
                return r != null ? r : gameObject.AddComponent<CanvasRenderer>();
            }
        }

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        /// <summary>The nearest Canvas at or above this object.</summary>
        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }

        /// <summary>Fades the rendered alpha to alpha over duration seconds; the first step is taken at once.</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            if (canvasRenderer.GetAlpha() == alpha)
            {
                m_Fading = false;
                return;
            }
            m_FadeFrom = canvasRenderer.GetAlpha();
            m_FadeTo = alpha;
            m_FadeDuration = duration;
            m_FadeElapsed = 0f;
            m_FadeIgnoreTimeScale = ignoreTimeScale;
            m_Fading = true;
            // An inactive object or no duration takes the end value straight away.
            if (!gameObject.activeInHierarchy || duration <= 0f)
            {
                canvasRenderer.SetAlpha(alpha);
                m_Fading = false;
                return;
            }
            StepFade();
        }

        internal override void OnEngineUpdate()
        {
            if (m_Fading)
                StepFade();
        }

        void StepFade()
        {
            m_FadeElapsed += m_FadeIgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
            canvasRenderer.SetAlpha(Mathf.Lerp(m_FadeFrom, m_FadeTo, Mathf.Clamp01(m_FadeElapsed / m_FadeDuration)));
            if (m_FadeElapsed >= m_FadeDuration)
                m_Fading = false;
        }
    }
}
