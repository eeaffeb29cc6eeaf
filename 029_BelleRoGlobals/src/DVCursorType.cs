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

        // The name 133 (Pellalin.NX.ViewModels) uses for the standard cursor.
        Default = Standard,
    }
}
