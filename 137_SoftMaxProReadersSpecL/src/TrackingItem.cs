namespace SoftMaxPro.ReadersSpecL
{
    /// <summary>
    /// Enum for Specl reader Tracking items.
    /// </summary>
    public enum TrackingItem
    {
        /// <summary>
        /// Drawer Opening.
        /// </summary>
        DrawerOpen = 0,

        /// <summary>
        /// Reader calls Shake period.
        /// </summary>
        ShakeStart = 1,
        // Items the model tracks around a read.
        PreMeasurement,
        Measurement
    }
}
