// Stand-in for Unity's AudioSource (UnityEngine): plays nothing, but is playing from Play/PlayOneShot until the
// clip's length has passed at its pitch (a looping clip, or one with no length, until Stop). Audio time is
// real time, not scaled game time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        float m_Pitch = 1f;
        float m_Volume = 1f;
        bool m_Loop;

        [NonSerialized] bool m_Playing;
        [NonSerialized] float m_Time;
        [NonSerialized] List<float> m_OneShotsLeft;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }

        public bool isPlaying
        {
            get { return isActiveAndEnabled && (m_Playing || (m_OneShotsLeft != null && m_OneShotsLeft.Count > 0)); }
        }

        public void Play()
        {
            m_Playing = m_Clip != null;
            m_Time = 0f;
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null)
                return;
            if (m_OneShotsLeft == null)
                m_OneShotsLeft = new List<float>();
            m_OneShotsLeft.Add(clip.length > 0f ? clip.length : float.PositiveInfinity);
        }

        /// <summary>Stops the clip and the one-shots.</summary>
        public void Stop()
        {
            m_Playing = false;
            m_Time = 0f;
            if (m_OneShotsLeft != null)
                m_OneShotsLeft.Clear();
        }

        internal override void OnEngineUpdate()
        {
            float dt = Time.unscaledDeltaTime * Math.Abs(m_Pitch);
            if (m_Playing && m_Clip != null && m_Clip.length > 0f)
            {
                m_Time += dt;
                if (m_Time >= m_Clip.length)
                {
                    if (m_Loop)
                        m_Time %= m_Clip.length;
                    else
                        StopClip();
                }
            }
            if (m_OneShotsLeft != null)
            {
                for (int i = 0; i < m_OneShotsLeft.Count; i++)
                    m_OneShotsLeft[i] -= dt;
                m_OneShotsLeft.RemoveAll(t => t <= 0f);
            }
        }

        void StopClip()
        {
            m_Playing = false;
            m_Time = 0f;
        }
    }
}
