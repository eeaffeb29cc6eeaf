/*
 * Per-point measurement status; Unused is the default, and the others flag OK, range, rejection or
 * evaluation outcomes.
 */
namespace Gimli.JsonObjects.Enumarations.Status
{
    public enum DataPointStatus
    {
        Unused,
        OK,
        Overflow,
        Error,
        Incorrect,
        Rejected,
        Underflow,
        Extrapolated,
        NotEvaluated
    }
}
