namespace BelleRo.NX.DataVisualizationControls
{
    /// <summary>
    /// Represents the drawing mode.
    /// </summary>
    internal enum DrawingMode
    {
        /// <summary>
        /// No region creation
        /// </summary>
        None,

        /// <summary>
        /// Region creation is in progress
        /// </summary>
        Create,

        /// <summary>
        /// Region is being created
        /// </summary>
        Creating,

        /// <summary>
        /// Existing region is being edited
        /// </summary>
        Editing,

        /// <summary>
        /// One or more regions present and user changes mode to select.
        /// </summary>
        Select
    }
}
