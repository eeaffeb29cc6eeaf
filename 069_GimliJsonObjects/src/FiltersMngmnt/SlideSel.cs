/*
 * Slide selector: None is the default, then SlideA or SlideB.
 */
namespace Gimli.JsonObjects.FiltersMngmnt
{
    public enum SlideSel
    {
        None,
        SlideA,
        SlideB
    }
}
