/*
 * Result status: Ok, Error, Underflow or Overflow; None is the default.
 */
namespace Gimli.JsonObjects
{
    public enum Status
    {
        None,
        Ok,
        Error,
        Underflow,
        Overflow
    }
}
