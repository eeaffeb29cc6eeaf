namespace BelleRo.NX.DataVisualizationControls
{
    /// <summary>
    /// Values are positional, so inserting a member shifts the numeric value of every later one.
    /// </summary>
    internal enum PenType
    {
        /// <summary>
        /// Add image
        /// </summary>
        Drawing,

        /// <summary>
        /// set pixel value to zero.
        /// </summary>
        Removal,
        
        Erase,
        Drawing2,

        /// <summary>
        /// Drawing new object and it's border
        /// </summary>
        ObjectAndBorder
    }

    /// <summary>
    /// Thin to Thick are ordered from thinnest to thickest; OnePixel, a single-pixel pen, comes
    /// last so the earlier values stay unchanged.
    /// </summary>
    public enum PenSize
    {
        Thin,
        Medium,
        Thick,
        OnePixel
    }
}
