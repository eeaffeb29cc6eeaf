namespace BelleRo.NX.DataVisualizationControls
{
    /// <summary>
    /// Tells listeners what happened to a region. Each value is a single kind of change, so one
    /// event reports one change.
    /// </summary>
    public enum RegionUpdatedType
    {
        /// <summary>
        /// Region moved
        /// </summary>
        Moved,

        /// <summary>
        /// Region is deleted
        /// </summary>
        Deleted,

        /// <summary>
        /// Region is selected
        /// </summary>
        Selected,

        /// <summary>
        /// Region is de-selected
        /// </summary>
        Deselected,

        /// <summary>
        /// Region is created
        /// </summary>
        Created
    }
}
