namespace Pellalin.Transforms
{
    /// <summary>
    /// Basic is the default value, zero, for an unset field.
    /// </summary>
    public enum SegmentationSettingType
    {
        /// <summary>
        /// Legacy settings
        /// </summary>
        Basic,
        /// <summary>
        /// Settings to show cell counts
        /// </summary>
        CellCount
    }
}
