// Stand-in for FMOD Studio's FMOD.Studio.ParameterInstance (1.x API): a parameter of an event instance, holding its value.
namespace FMOD.Studio
{
    public class ParameterInstance
    {
        float m_Value;

        internal ParameterInstance()
        {
        }

        public RESULT getValue(out float value)
        {
            value = m_Value;
            return RESULT.OK;
        }

        public RESULT setValue(float value)
        {
            m_Value = value;
            return RESULT.OK;
        }
    }
}
