// Stand-in for FMOD Studio's FMOD.Studio.EventInstance (the class-based 1.x API): one playing of an event.
// There is no sound: the instance keeps its playback state and its parameters. With no sound banks to give
// event lengths, a started instance plays for one placeholder length (PlaceholderLength, 2 s of the engine's
// unscaled game time) and then reads STOPPED, unless stop() comes first. After release() it becomes invalid
// once stopped, and its calls answer ERR_INVALID_HANDLE.
using System.Collections.Generic;
using UnityEngine;

namespace FMOD.Studio
{
    public class EventInstance
    {
        const float PlaceholderLength = 2f;

        readonly string m_Path;
        readonly Dictionary<string, ParameterInstance> m_Parameters = new Dictionary<string, ParameterInstance>();
        bool m_Playing;
        float m_EndTime;
        bool m_Released;

        internal EventInstance(string path)
        {
            m_Path = path;
        }

        internal string path { get { return m_Path; } }

        internal bool playing { get { return Playing() && IsValid(); } }

        bool Playing()
        {
            return m_Playing && Time.unscaledTime < m_EndTime;
        }

        bool IsValid()
        {
            return !(m_Released && !Playing());
        }

        public RESULT start()
        {
            if (!IsValid())
                return RESULT.ERR_INVALID_HANDLE;
            m_Playing = true;
            m_EndTime = Time.unscaledTime + PlaceholderLength;
            FMODUnity.RuntimeManager.RecordStart(m_Path);
            return RESULT.OK;
        }

        public RESULT stop(STOP_MODE mode)
        {
            if (!IsValid())
                return RESULT.ERR_INVALID_HANDLE;
            m_Playing = false;
            return RESULT.OK;
        }

        /// <summary>Frees the instance once it has stopped (at once if it is not playing).</summary>
        public RESULT release()
        {
            if (!IsValid())
                return RESULT.ERR_INVALID_HANDLE;
            m_Released = true;
            return RESULT.OK;
        }

        public RESULT getPlaybackState(out PLAYBACK_STATE state)
        {
            state = Playing() ? PLAYBACK_STATE.PLAYING : PLAYBACK_STATE.STOPPED;
            return IsValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        /// <summary>The named parameter. With no sound banks to list them, any name is taken as a parameter (value 0 at first).</summary>
        public RESULT getParameter(string name, out ParameterInstance instance)
        {
            instance = null;
            if (!IsValid())
                return RESULT.ERR_INVALID_HANDLE;
            if (!m_Parameters.TryGetValue(name, out instance))
            {
                instance = new ParameterInstance();
                m_Parameters[name] = instance;
            }
            return RESULT.OK;
        }
    }
}
