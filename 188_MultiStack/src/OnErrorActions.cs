/*
 * Five actions to take on an error, from ContinueWithTimestamp through Loop.
 */
namespace MultiStack
{
    public enum OnErrorActions
    {
        ContinueWithTimestamp,
        Skip,
        Pause,
        Stop,
        Loop
    }
}
