/*
 * Playback direction or stop; PlayForward, not Stopped, is the zero default.
 */
namespace BelleRo.Globals
{
    public enum PlayMode
    {
        PlayForward,
        PlayBackward,
        Stopped,
    }
}
