using SoftMaxPro.MultiModeSettings.ReadTypeBasedSettings;

namespace SoftMaxPro.MultiModeSettings
{
    /// <summary>
    /// Gives the read-type based view of cartridge settings.
    /// </summary>
    public static class InternalSettingsContainer
    {
        /// <summary>
        /// Returns the settings as read-type based settings, or null when they carry none.
        /// </summary>
        public static IReadTypeBasedInternalSettings GetReadTypeBasedInternalSettings(ICartridgeMeasureTechSettingsSource cartridgeSettings)
        {
            return cartridgeSettings as IReadTypeBasedInternalSettings;
        }
    }
}
