/*
 * Lists four control actions, Skip through WaitThenLoop, as named values.
 */
namespace MultiStack
{
    public enum ControlActions
    {
        Skip,
        ContinueWithDefPar,
        ImmediateStop,
        WaitThenLoop
    }
}
