using System.Windows.Input;

namespace SoftMaxPro.ImportFeature.Interfaces
{
    /// <summary>
    /// One entry of the import (or export) menu: its button and the command behind it.
    /// </summary>
    public interface IImportOption
    {
        string ImportButtonImage { get; }

        string ImportButtonText { get; }

        string Tooltip { get; }

        ICommand ImportCommand { get; }

        /// <summary>
        /// Null when the option needs no licence feature.
        /// </summary>
        int? LicenseFeatureId { get; }

        string LicenseFeatureName { get; }
    }
}
