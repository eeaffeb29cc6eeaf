namespace BelleRo.Globals
{
    /// <summary>
    /// Members after AutoFind name editing operations rather than drawn shapes.
    /// </summary>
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

        // The names 082 (BelleRo.NX.DataVisualizationControls) uses.
        FreehandLine = Freehand,
        AutoRegion = AutoFind,
        Join = JoinRegion,
        Cut = CutRegion,
        Erase = EraseRegion,
        JoinType2 = JoinType2Region,
        ObjectAndBorder = ObjectAndBorderRegion,
    }
}
