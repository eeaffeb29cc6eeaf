/*
 * Import-option entry whose command is SMPViewModelCommands.ExportProtocolCommand, shown with the
 * Export_Protocol_File icon from the application's pack resources and with localized button text
 * and tooltip.
 */
using System.Windows.Input;
using SoftMaxPro.ImportFeature.Interfaces;

namespace SoftMaxPro.ViewController
{
    public class ExportLegacyProtocolsDocuments : SoftMaxPro.ImportFeature.Interfaces.IImportOption
    {
        public string ImportButtonImage
        {
            get { return "pack://application:,,,/SoftMaxProApp;component/Resources/Export_Protocol_File.png"; }
        }

        public string ImportButtonText
        {
            get { return SoftMaxPro.ViewController.Properties.Resources.MenuExportProtocolLegacy; }
        }

        public string Tooltip
        {
            get { return SoftMaxPro.ViewController.Properties.Resources.ExportProtocolDocumentTooltip; }
        }

        public ICommand ImportCommand
        {
            get { return SMPViewModelCommands.ExportProtocolCommand; }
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
