/*
 * Declares a parameterless callback that returns a date-time format string.
 */
namespace GALRARIX.GxPInterface
{
    public delegate string GetDateTimeFormat();
}
