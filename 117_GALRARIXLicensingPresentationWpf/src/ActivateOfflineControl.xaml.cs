/*
 * Runs a step-by-step offline activation wizard: a tab control moved with Back and Next buttons,
 * backed by an ActivateOfflineVm that is rebuilt whenever the base class reports a new licensing
 * service. The OfflineActivationUrl dependency property reaches that view model on two paths: at
 * once when it changes, or when a new view model is built. Completion raised by the view model is
 * passed on through the base class's OnActivationCompleted, and the handler is detached from the
 * previous view model before a new one is made.
 */
using System.Windows;
using System.Windows.Controls;
using GALRARIX.Licensing.Presentation.Wpf.ViewModels;

namespace GALRARIX.Licensing.Presentation.Wpf
{

    /// <summary>
    /// Interaction logic for ActivateOfflineControl.xaml
    /// </summary>
    public partial class ActivateOfflineControl : ActivateControlBase
    {
        /// <summary>
        /// Changes reach the view model only when one exists. A view model created later takes the
        /// current value when OnLicenseServerChanged builds it.
        /// </summary>
        public static readonly DependencyProperty OfflineActivationUrlProperty = DependencyProperty.Register(nameof(OfflineActivationUrl),
                                                                                                             typeof( string ),
                                                                                                             typeof( ActivateOfflineControl ),
                                                                                                             new PropertyMetadata( OfflineActivationUrlChanged ) );
        /// <summary>
        /// Stays null until OnLicenseServerChanged gets a non-null service; a later null service
        /// clears the grid's data context but leaves this reference in place.
        /// </summary>
        private ActivateOfflineVm Vm { get; set; }

        public ActivateOfflineControl()
        {
            this.InitializeComponent();
            // Back starts off, as ValidateNavigationButtons would set it for index 0; Next keeps
            // whatever state the markup gives it.
            this.ButtonBack.IsEnabled = false;
        }

        private static void OfflineActivationUrlChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = ( ActivateOfflineControl ) d;
            var offlineActivationUrl = ( string ) e.NewValue;

            // Before a service arrives there is no view model, so the value is only kept on the
            // property until one is created.
            if(control.Vm != null)
            {
                control.Vm.ActivationWebSiteUrl = offlineActivationUrl;
            }
        }

        /// <summary>
        /// The activation website URL that the customer can use to perform offline activation.
        /// </summary>
        public string OfflineActivationUrl
        {
            get => (string)GetValue(OfflineActivationUrlProperty);
            set => SetValue(OfflineActivationUrlProperty, value);
        }

        protected override void OnLicenseServerChanged(ILicensing newService)
        {
            if(Vm != null)
            {
                // Detaching first means a replaced view model can no longer report completion
                // through this control.
                this.Vm.ActivationComplete -= this.VmOnActivationComplete;
            }

            if(newService == null)
            {
                MainGrid.DataContext = null;
            }
            else
            {
                this.Vm = new ActivateOfflineVm( newService );
                // An unset URL leaves the view model's own ActivationWebSiteUrl as it is.
                if(this.OfflineActivationUrl != null)
                {
                    this.Vm.ActivationWebSiteUrl = this.OfflineActivationUrl;
                }
                this.Vm.ActivationComplete += this.VmOnActivationComplete;
                MainGrid.DataContext = this.Vm;
            }
        }

        protected override void OnEntitlementMetadataChanged(System.Collections.Generic.IEnumerable<EntitlementAggregateMetadata> metadata)
        {
            // Needs Vm to exist already, so a service must have been supplied before metadata.
            this.Vm.SetMetadata(metadata);
        }

        private void VmOnActivationComplete(object sender, System.EventArgs eventArgs)
        {
            this.OnActivationCompleted();
        }

        private void ButtonBack_OnClick(object sender, RoutedEventArgs e)
        {
            // Steps back one tab; the Back button is off on the first tab, so the index does not
            // go below 0.
            this.TabControlWizard.SelectedIndex -= 1;
            this.ValidateNavigationButtons();
        }

        private void ButtonNext_OnClick(object sender, RoutedEventArgs e)
        {
            this.TabControlWizard.SelectedIndex += 1;
            this.ValidateNavigationButtons();
        }

        private void ValidateNavigationButtons()
        {
            // With 3 tabs, index 0 turns Back off and Next on, index 1 turns both on, and index 2
            // turns Back on and Next off.
            this.ButtonBack.IsEnabled = this.TabControlWizard.SelectedIndex != 0;
            this.ButtonNext.IsEnabled = this.TabControlWizard.SelectedIndex != (this.TabControlWizard.Items.Count - 1);
        }
    }
}
