/*
 * Severity for custom exceptions. Fatal makes the error dialog demand closing, and Low leaves the
 * choice to the type checks.
 */
namespace GALRARIX.ExceptionLogging
{
    public enum SeverityLevel
    {
        Fatal = 0,
        Low = 1
    }
}
