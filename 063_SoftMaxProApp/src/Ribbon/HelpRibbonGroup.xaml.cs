/*
 * Handles the help ribbon buttons. The application help, formula guide and release notes buttons
 * each open their content through the DynamicHelp helper. The licence button opens a modal
 * licensing details window. That window's view model is built from the application's licence
 * controller, taking its licensing service, licence log and metadata, with an empty string for the
 * remaining argument.
 */
using System.Windows;
using System.Windows.Controls;
using SoftMaxPro.ApplicationController.Licensing;
using SoftMaxPro.ApplicationController;
using SoftMaxPro.DynamicHelp;

using SoftMaxPro.ViewController.ViewModel.Licensing;
using SoftMaxProApp.Licensing;

namespace SoftMaxProApp.Ribbon
{
    /// <summary>
    /// Interaction logic for HelpRibbonGroup.xaml
    /// </summary>
    public partial class HelpRibbonGroup : UserControl
    {
        public HelpRibbonGroup()
        {
            this.InitializeComponent();
        }

        private void SmpHelp_Click(object sender, RoutedEventArgs e)
        {
            DynamicHelp.ShowApplicationHelp();
        }

        private void FormulaReference_Click(object sender, RoutedEventArgs e)
        {
            DynamicHelp.ShowFormulaGuide();
        }

        private void ActivateLicense_Click(object sender, RoutedEventArgs e)
        {
            ILicenseController licenseController = ApplicationController.Instance.LicenseController;
            LicensingDetails licenseDetailsWindow = new LicensingDetails(new LicenseDisplayViewModel(licenseController.GetLicensingService(),
                                                                                                     licenseController.LicenseLog,
                                                                                                     string.Empty,
                                                                                                     licenseController.
                                                                                                         GetMetadata()));
            // ShowDialog blocks this handler until the licensing window is closed.
            licenseDetailsWindow.ShowDialog();
        }

        private void ReleaseNotes_Click(object sender, RoutedEventArgs e)
        {
            DynamicHelp.ShowReleaseNotes();
        }
    }
}
