// Stand-in for FMOD Studio's FMOD.Studio.VCA: a volume control, holding its volume (1 at first).
namespace FMOD.Studio
{
    public class VCA
    {
        float m_Volume = 1f;

        internal VCA()
        {
        }

        /// <summary>The volume set, and the final volume (the same here: nothing else scales it).</summary>
        public RESULT getVolume(out float volume, out float finalvolume)
        {
            volume = m_Volume;
            finalvolume = m_Volume;
            return RESULT.OK;
        }

        public RESULT setVolume(float volume)
        {
            m_Volume = volume;
            return RESULT.OK;
        }
    }
}
