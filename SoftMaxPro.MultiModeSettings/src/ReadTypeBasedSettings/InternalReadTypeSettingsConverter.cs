namespace SoftMaxPro.MultiModeSettings.ReadTypeBasedSettings
{
    /// <summary>
    /// Gives one part (wavelengths, PMT, well scan, ...) of read-type based settings.
    /// </summary>
    public static class InternalReadTypeSettingsConverter
    {
        /// <summary>
        /// Returns the settings as T, or null when they do not carry that part.
        /// </summary>
        public static T ExtractSettings<T>(IReadTypeBasedInternalSettings settings) where T : class
        {
            return settings as T;
        }
    }
}
