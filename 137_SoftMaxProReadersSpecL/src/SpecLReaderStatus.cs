namespace SoftMaxPro.ReadersSpecL
{
    /// <summary>
    /// SpecL Status Enums
    /// </summary>
    public enum SpecLReaderStatus
    {
        /// <summary>
        /// Idle
        /// </summary>
        Idle,
        /// <summary>
        /// Measuring
        /// </summary>
        Measuring,
        /// <summary>
        /// Busy
        /// </summary>
        Busy,
        /// <summary>
        /// Moving
        /// </summary>
        Moving,
        /// <summary>
        /// Injecting
        /// </summary>
        Injecting,
        /// <summary>
        /// Warning
        /// </summary>
        Warning,
        /// <summary>
        /// Fatal Error
        /// </summary>
        Fatal,
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown
    }

    /// <summary>
    /// Drawer orientation
    /// </summary>
    public enum DrawerOrientation
    {
        /// <summary>
        ///  status is open.
        /// </summary>
        Open,
        /// <summary>
        /// Landscape orientation.
        /// </summary>
        Landscape,
        /// <summary>
        /// Portrait orientation.
        /// </summary>
        Portrait,
        /// <summary>
        /// status is Empty.
        /// </summary>
        Empty,
        // State the model and simulator use for an open drawer.
        Operational
    }

    /// <summary>
    /// Drawer State
    /// </summary>
    internal enum DrawerState
    {
        // The drawer is empty
        Empty,
        // landscape
        Landscape,
        // portrait
        Portrait
    }
}
