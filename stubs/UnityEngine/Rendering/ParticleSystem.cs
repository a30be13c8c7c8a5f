// Stand-in for Unity's ParticleSystem (UnityEngine): emits nothing, but keeps its play state: playing from Play
// (or from its first frame when it plays on awake) until Stop, or, when not looping, until its duration and the
// particles' lifetime have passed in game time.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [SerializeField] float m_Duration = 5f;
        [SerializeField] bool m_Looping = true;
        [SerializeField] bool m_PlayOnAwake = true;
        [SerializeField] float m_StartLifetime = 5f;
        [SerializeField] Color m_StartColor = Color.white;

        [NonSerialized] bool m_Started;
        [NonSerialized] bool m_Playing;
        [NonSerialized] bool m_Paused;
        [NonSerialized] float m_Time;

        public float startLifetime { get { return m_StartLifetime; } set { m_StartLifetime = value; } }
        public Color startColor { get { return m_StartColor; } set { m_StartColor = value; } }

        public bool isPlaying { get { return m_Playing && !m_Paused; } }

        public void Play()
        {
            m_Started = true;
            if (!m_Paused)
                m_Time = m_Playing ? m_Time : 0f;
            m_Playing = true;
            m_Paused = false;
        }

        public void Pause()
        {
            m_Started = true;
            m_Paused = m_Playing;
        }

        public void Stop()
        {
            m_Started = true;
            m_Playing = false;
            m_Paused = false;
            m_Time = 0f;
        }

        internal override void OnEngineUpdate()
        {
            if (!m_Started)
            {
                m_Started = true;
                if (m_PlayOnAwake)
                    Play();
            }
            if (!isPlaying)
                return;
            m_Time += Time.deltaTime;
            if (!m_Looping && m_Time >= m_Duration + m_StartLifetime)
                Stop();
        }
    }
}
