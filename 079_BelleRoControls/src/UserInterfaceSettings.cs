namespace BelleRo.Controls
{
    /// <summary>
    /// Stores ID strings to access user settings associated with the 
    /// measurement notepad user interface.
    /// </summary>
    public static class UserInterfaceSettings
    {
        /// <summary>
        /// Ids the is image status information displayed.
        /// </summary>
        public const string IsImageStatusInformationDisplayedId = "IsImageStatusInformationDisplayed";

        /// <summary>
        /// Ids the is memory usage information displayed.
        /// </summary>
        public const string IsMemoryUsageInformationDisplayedId = "IsMemoryUsageInformationDisplayed";

        /// <summary>
        /// Ids the is hardware acceleration enabled.
        /// </summary>
        public const string IsHardwareAccelerationEnabledId = "IsHardwareAccelerationEnabled";
    }
}
