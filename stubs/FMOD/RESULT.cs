// Stand-in for FMOD's FMOD.RESULT: the result code of an FMOD call.
namespace FMOD
{
    public enum RESULT
    {
        OK = 0,
        ERR_INVALID_HANDLE = 30
    }
}
