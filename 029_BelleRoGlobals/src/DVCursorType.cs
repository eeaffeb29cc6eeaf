namespace BelleRo.Globals
{
    /// <summary>
    /// Standard is zero, the default cursor.
    /// </summary>
    public enum DVCursorType
    {
        Standard,
        DrawRegion,
        Dragging,
        // The crosshair shown while a region is drawn.
        RegionCrossHairs,
    }
}
