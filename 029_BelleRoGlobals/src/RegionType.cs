/*
 * Region shapes and region editing operations such as join, cut and erase, in one enum.
 */
namespace BelleRo.Globals
{
    public enum RegionType
    {
        Rectangle,
        Ellipse,
        Polygon,
        Line,
        Multiline,
        Freehand,
        AutoFind,
        JoinRegion,
        CutRegion,
        EraseRegion,
        JoinType2Region,
        ObjectAndBorderRegion,
    }
}
