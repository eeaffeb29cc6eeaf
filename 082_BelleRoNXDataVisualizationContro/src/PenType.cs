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
    /// Members are ordered from thinnest to thickest.
    /// </summary>
    public enum PenSize
    {
        Thin,
        Medium,
        Thick
    }
}
