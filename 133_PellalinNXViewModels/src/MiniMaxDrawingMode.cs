/*
 * Lists the drawing modes, from None through object, non-object, erase and threshold finding.
 */
namespace Pellalin.NX.ViewModels
{
    public enum MiniMaxDrawingMode
    {
        None,
        AutoDrawObject,
        Object,
        NonObject,
        Erase,
        FindThresholds
    }
}
