using System.Windows.Input;

namespace SoftMaxPro
{
    /// <summary>
    /// A plate or cuvette section that can be read by the instrument.
    /// </summary>
    public interface IPlateSectionPublic : ISectionPublic
    {
        string GetExperimentName();

        /// <summary>
        /// Opens the read settings of the section.
        /// </summary>
        ICommand SettingsCommand { get; }

        /// <summary>
        /// True when the section's settings describe a plate (not a cuvette set).
        /// </summary>
        bool IsSettingTypePlate();

        bool IsReadPermissionGranted();

        /// <summary>
        /// Asks whether existing data may be overwritten; false when the user declines.
        /// </summary>
        bool OverwriteData();
    }
}
