// Stand-in for FMOD Studio's FMOD.Studio.Bus: a mixer bus. With no banks to say which events a bus
// carries, "bus:/Name" is taken to carry the events under "event:/Name/" ("bus:/" carries all).
namespace FMOD.Studio
{
    public class Bus
    {
        readonly string m_Path;

        internal Bus(string path)
        {
            m_Path = path;
        }

        /// <summary>Stops every instance playing on this bus.</summary>
        public RESULT stopAllEvents(STOP_MODE stopMode)
        {
            string name = m_Path.StartsWith("bus:/") ? m_Path.Substring("bus:/".Length).TrimEnd('/') : m_Path;
            string prefix = name.Length == 0 ? "event:/" : "event:/" + name + "/";
            foreach (EventInstance instance in FMODUnity.RuntimeManager.LiveInstances())
                if (instance.path != null && instance.path.StartsWith(prefix))
                    instance.stop(stopMode);
            return RESULT.OK;
        }
    }
}
