/*
 * Import-option entry whose command is SMPViewModelCommands.Export, shown with the Export_XML icon
 * from the application's pack resources and with localized button text and tooltip.
 */
using System.Windows.Input;
using SoftMaxPro.ImportFeature.Interfaces;

namespace SoftMaxPro.ViewController
{
    public class ExportTextDocuments : SoftMaxPro.ImportFeature.Interfaces.IImportOption
    {
        public string ImportButtonImage
        {
            get { return "pack://application:,,,/SoftMaxProApp;component/Resources/Export_XML.png"; }
        }

        public string ImportButtonText
        {
            get { return SoftMaxPro.ViewController.Properties.Resources.MenuExportText; }
        }

        public string Tooltip
        {
            get { return SoftMaxPro.ViewController.Properties.Resources.ExportButtonX_XML_CSV_TXT_Tooltip; }
        }

        public ICommand ImportCommand
        {
            get { return SMPViewModelCommands.Export; }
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
