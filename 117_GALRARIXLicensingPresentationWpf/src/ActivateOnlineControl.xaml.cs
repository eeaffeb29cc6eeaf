/*
 * Hosts online activation by binding an ActivateOnlineVm to MainGrid. The view model is recreated
 * whenever the base class supplies a new licensing service, and the binding is dropped when the
 * service is null. Two view model events are passed on: completion goes to the base class's
 * OnActivationCompleted, and an offline request reports completion first and then raises this
 * control's ActivateOfflineRequested so a host can move to offline activation.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GALRARIX.Licensing.Presentation.Wpf.ViewModels;

namespace GALRARIX.Licensing.Presentation.Wpf
{
    /// <summary>
    /// Interaction logic for ActivateOnlineControl.xaml
    /// </summary>
    public partial class ActivateOnlineControl : ActivateControlBase
    {
        public event EventHandler ActivateOfflineRequested;

        private ActivateOnlineVm OnlineVm { get; set; }

        public ActivateOnlineControl()
        {
            this.InitializeComponent();
        }


        protected override void OnLicenseServerChanged(ILicensing newService)
        {
            if(OnlineVm != null)
            {
                // Both handlers are removed from the old view model so it cannot raise events
                // through this control after being replaced.
                this.OnlineVm.ActivationComplete -= this.VmOnActivationComplete;
                OnlineVm.ActivateOfflineRequested -= this.VmOnActivateOfflineRequested;
            }

            if(newService == null)
            {
                MainGrid.DataContext = null;
            }
            else
            {
                OnlineVm = new ActivateOnlineVm( newService );
                this.OnlineVm.ActivationComplete += this.VmOnActivationComplete;
                OnlineVm.ActivateOfflineRequested += VmOnActivateOfflineRequested;
                MainGrid.DataContext = OnlineVm;
            }
        }

        protected override void OnEntitlementMetadataChanged(System.Collections.Generic.IEnumerable<EntitlementAggregateMetadata> metadata)
        {
            // Needs OnlineVm to exist already, so a service must have been supplied before
            // metadata.
            this.OnlineVm.SetMetadata(metadata);
        }

        private void VmOnActivateOfflineRequested(object sender, EventArgs eventArgs)
        {
            // Completion is signalled before the offline request, so listeners to both see them in
            // that order.
            this.OnActivationCompleted();
            this.OnActivateOfflineRequested();
        }

        private void VmOnActivationComplete(object sender, System.EventArgs eventArgs)
        {
            this.OnActivationCompleted();
        }

        protected virtual void OnActivateOfflineRequested()
        {
            this.ActivateOfflineRequested?.Invoke( this, EventArgs.Empty );
        }
    }
}
