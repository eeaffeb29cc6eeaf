/*
 * Message severity: Error, Info or Warning; None is the default.
 */
namespace Gimli.JsonObjects
{
    public enum MessageType
    {
        None,
        Error,
        Info,
        Warning
    }
}
