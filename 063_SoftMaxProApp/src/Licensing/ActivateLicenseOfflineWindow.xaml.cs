/*
 * Hosts the offline license activation control, gives it the licensing service and a fixed
 * activation address, and closes once activation is reported complete.
 */
using System.Diagnostics.CodeAnalysis;
using GALRARIX.Licensing;
using GALRARIX.Licensing.Presentation.Wpf;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;

namespace SoftMaxProApp.Licensing
{
    [SuppressMessage(
        "StyleCop.CSharp.MaintainabilityRules",
        "SA1402:FileMayOnlyContainASingleClass",
        Justification = "The Xaml class is used here.")]
    public partial class ActivateLicenseOfflineWindow
    {
        public ActivateLicenseOfflineWindow(ILicensing licensingService)
        {
            InitializeComponent();
            ModifyWindow(SystemMenuMode.UseCustom);

            // Set after InitializeComponent, since the named control exists only once the XAML has
            // loaded.
            ActivateOfflineControl.LicensingService = licensingService;
            ActivateOfflineControl.OfflineActivationUrl = "https://licensing.example";
        }

        private void ActivateControlBase_OnActivationCompleted(object sender, System.EventArgs e)
        {
            this.Close();
        }
    }
}
