/*
 * Object selection categories; None is zero, so it is the default value.
 */
namespace BelleRo.Globals
{
    public enum ObjectSelectionCategory
    {
        None,
        SingleSelect,
        Class1,
        Class2,
        Excluded,
        NonCentered,
        StrictlyCentered,
    }
}
