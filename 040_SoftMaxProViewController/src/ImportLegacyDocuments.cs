/*
 * Describes one entry for the import menu: a packed resource image for its button, localized
 * button text and tooltip, and the command that opens a legacy document when chosen.
 */
using System.Windows.Input;
using SoftMaxPro.ImportFeature.Interfaces;

namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// Imports a document from a previous version of SoftMaxPro.
    /// </summary>
    public class ImportLegacyDocuments : IImportOption
    {
        public string ImportButtonImage { get; } = "pack://application:,,,/SoftMaxProApp;component/Resources/Import_Legacy_Files.png";
        public string ImportButtonText => Properties.Resources.MenuImportLegacy;
        public string Tooltip => Properties.Resources.ImportLegacyTooltip;

        public ICommand ImportCommand => SMPViewModelCommands.OpenLegacy;

        /// <summary>
        /// Both license members return null, so this option supplies no license feature id or name.
        /// </summary>
        public int? LicenseFeatureId { get { return null; } }
        public string LicenseFeatureName { get { return null; } }

	}
}
