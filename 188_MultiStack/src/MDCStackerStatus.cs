/*
 * Seven stacker status values, covering idle, busy, fatal, homing, connection, warning and empty.
 */
namespace MultiStack
{
    public enum MDCStackerStatus
    {
        Idle,
        Busy,
        Fatal,
        NotHomed,
        NotConnected,
        Warning,
        Empty
    }
}
