/*
 * Hosts the online license activation control and, when the user asks for offline activation,
 * hands over to the offline window.
 */
using System;

using GALRARIX.Licensing;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;

namespace SoftMaxProApp.Licensing
{
    /// <summary>
    /// Interaction logic for ActivateLicenseOnlineWindow.xaml
    /// </summary>
    public partial class ActivateLicenseOnlineWindow
    {
        public ActivateLicenseOnlineWindow(ILicensing licensing)
        {
            InitializeComponent();

            ModifyWindow(SystemMenuMode.UseCustom);

            ActivateOnlineControl.LicensingService = licensing;
        }

        /// <summary>
        /// Closes this window first, then opens the offline window as a modal dialog under the same
        /// owner. It passes on the control's licensing service so both windows activate against it.
        /// </summary>
        private void ActivateOnlineControl_OnActivateOfflineRequested(object sender, EventArgs e)
        {
            this.Close();
            var offlineWindow = new ActivateLicenseOfflineWindow(ActivateOnlineControl.LicensingService);
            offlineWindow.Owner = this.Owner;
            offlineWindow.ShowDialog();
        }

        private void ActivateOnlineControl_OnActivationCompleted(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
