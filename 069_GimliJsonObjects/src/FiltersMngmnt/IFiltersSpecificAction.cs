/*
 * Contract for filter actions that target one slide, chosen through SlideSel.
 */
namespace Gimli.JsonObjects.FiltersMngmnt
{
    public interface IFiltersSpecificAction
    {
        SlideSel Slide { get; set; }
    }
}
