/*
 * Groups items as none, category-level or general; None is the default value.
 */
namespace Gimli.JsonObjects
{
    public enum CategoryGroup
    {
        None,
        Category,
        General
    }
}
