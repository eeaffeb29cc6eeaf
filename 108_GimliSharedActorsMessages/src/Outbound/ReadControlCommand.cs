/*
 * Enumerates read-control commands; None is zero, so it is the default value.
 */
namespace Gimli.Shared.Actors.Messages.Outbound
{
    public enum ReadControlCommand
    {
        None,
        Read,
        Stop,
        Pause
    }
}
