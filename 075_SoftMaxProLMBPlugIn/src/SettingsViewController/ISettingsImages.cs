using SoftMaxPro.LMBPlugIn.PellalinSystems;

namespace SoftMaxPro.LMBPlugIn.SettingsViewController
{
    /// <summary>
    /// Interface specification for defining Wells for Min/Max Configuration
    /// </summary>
    internal interface ISettingsImages
    {
        /// <summary>
        /// Gets the Max image name.
        /// </summary>
        string MaxImageName { get; }

        /// <summary>
        /// Gets the Min image name.
        /// </summary>
        string MinImageName { get; }

        /// <summary>
        /// Gets the Max well.
        /// </summary>
        string MaxWellName { get; }

        /// <summary>
        /// Gets the Min well
        /// </summary>
        string MinWellName { get; }

        /// <summary>
        /// Gets the ROI well
        /// </summary>
        string ROIWellName { get; }
    }
}
