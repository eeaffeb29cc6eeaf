/*
 * Import-option entry whose command is SMPViewModelCommands.ExportDataCommand, shown with the
 * Export_Data_File icon from the application's pack resources and with localized button text and
 * tooltip.
 */
using System.Windows.Input;
using SoftMaxPro.ImportFeature.Interfaces;

namespace SoftMaxPro.ViewController
{
    public class ExportLegacyDataDocuments : IImportOption
    {
        public string ImportButtonImage
        {
            get { return "pack://application:,,,/SoftMaxProApp;component/Resources/Export_Data_File.png"; }
        }

        public string ImportButtonText
        {
            get { return SoftMaxPro.ViewController.Properties.Resources.MenuExportLegacy; }
        }

        public string Tooltip
        {
            get { return SoftMaxPro.ViewController.Properties.Resources.ExportDataDocumentTooltip; }
        }

        public ICommand ImportCommand
        {
            get { return SMPViewModelCommands.ExportDataCommand; }
        }

        /// <summary>
        /// A null feature id and a null feature name mean that no license feature is attached to
        /// this option.
        /// </summary>
        public int? LicenseFeatureId
        {
            get { return null; }
        }

        public string LicenseFeatureName
        {
            get { return null; }
        }
    }
}
