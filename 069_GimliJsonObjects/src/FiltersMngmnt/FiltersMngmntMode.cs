/*
 * Filter management actions: load, eject, toggle a slide, or dummy insert.
 */
namespace Gimli.JsonObjects.FiltersMngmnt
{
    public enum FiltersMngmntMode
    {
        LoadSlide,
        EjectSlide,
        DummyInsertManually,
        ToggleSlide
    }
}
