/*
 * How a message is shown: a toast or one of three dialog kinds.
 */
namespace Gimli.JsonObjects
{
    public enum MessageDisplayType
    {
        None,
        Toast,
        DialogOk,
        DialogDecision,
        DialogHelp
    }
}
