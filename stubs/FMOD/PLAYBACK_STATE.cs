// Stand-in for FMOD Studio's FMOD.Studio.PLAYBACK_STATE: whether an event instance plays.
namespace FMOD.Studio
{
    public enum PLAYBACK_STATE
    {
        PLAYING = 0,
        STOPPED = 2
    }
}
