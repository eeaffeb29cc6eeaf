/*
 * Shows license key history through a single EntitlementHistoryVm, created in the constructor and
 * bound to LicensingDisplayGrid for the control's whole lifetime. Each of the three dependency
 * properties is an input only: its change callback copies the new value onto that view model
 * instead of replacing it. LicensingService feeds Licensing, IsAvailableDisplayed feeds
 * IsNotActivatedEntitlementDisplayed, and ShowUnusableEntitlements feeds
 * DisplayUnusableEntitlement.
 */
using System.Windows;
using System.Windows.Controls;
using GALRARIX.Licensing.Presentation.Wpf.ViewModels;

namespace GALRARIX.Licensing.Presentation.Wpf
{
    /// <summary>
    /// Interaction logic for LicenseKeyHistoryDisplay.xaml
    /// </summary>
    public partial class LicenseKeyHistoryDisplay : UserControl
    {
        /// <summary>
        /// No default value is given, so the property reads null until a service is set.
        /// </summary>
        public static readonly DependencyProperty LicensingServiceProperty = DependencyProperty.Register( "LicensingService",
                                                                                                          typeof( ILicensing ),
                                                                                                          typeof( LicenseKeyHistoryDisplay ),
                                                                                                          new PropertyMetadata( LicensingServiceChanged ) );
        /// <summary>
        /// Defaults to false, and WPF calls the callback only when the value changes, so the view
        /// model keeps its own initial setting until this becomes true.
        /// </summary>
        public static readonly DependencyProperty IsAvailableDisplayedProperty = DependencyProperty.Register(nameof(IsAvailableDisplayed),
                                                                                                             typeof( bool ),
                                                                                                             typeof( LicenseKeyHistoryDisplay ),
                                                                                                             new PropertyMetadata(false,IsAvailableDisplayedChanged)
            );


        public static readonly DependencyProperty ShowUnusableEntitlementsProperty =
                DependencyProperty.Register( nameof(ShowUnusableEntitlements), typeof( bool ), typeof( LicenseKeyHistoryDisplay ), new PropertyMetadata( false,ShowUnusableEntitlementsChanged ) );




        public LicenseKeyHistoryDisplay()
        {
            this.InitializeComponent();
            // Created once, after the markup loads; the callbacks below write into this instance
            // rather than swapping it.
            this.HistoryVm = new EntitlementHistoryVm();
            this.LicensingDisplayGrid.DataContext = this.HistoryVm;
        }

        private EntitlementHistoryVm HistoryVm { get; set; }

        private static void LicensingServiceChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var control = ( LicenseKeyHistoryDisplay ) dependencyObject;
            // A null or non-ILicensing value is ignored, so clearing the property leaves the view
            // model holding the previous service.
            if( dependencyPropertyChangedEventArgs.NewValue is ILicensing == false )
                return;

            var licensingService = ( ILicensing ) dependencyPropertyChangedEventArgs.NewValue;

            control.HistoryVm.Licensing = licensingService;
        }

        public ILicensing LicensingService
        {
            get => ( ILicensing ) GetValue( LicensingServiceProperty );
            set => SetValue( LicensingServiceProperty, value );
        }

        private static void IsAvailableDisplayedChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var control = ( LicenseKeyHistoryDisplay ) dependencyObject;
            // The type test turns anything that is not a boolean into false; true passes through
            // as true.
            var isAvailableDisplayed = dependencyPropertyChangedEventArgs.NewValue is bool && ( bool ) dependencyPropertyChangedEventArgs.NewValue;

            control.HistoryVm.IsNotActivatedEntitlementDisplayed = isAvailableDisplayed;
        }

        public bool IsAvailableDisplayed
        {
            get => ( bool ) GetValue( IsAvailableDisplayedProperty );
            set => SetValue( IsAvailableDisplayedProperty, value );
        }


        private static void ShowUnusableEntitlementsChanged( DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs )
        {
            var control = ( LicenseKeyHistoryDisplay ) dependencyObject;
            // As with IsAvailableDisplayed, any value that is not a boolean is read as false.
            var showUnusableEntitlements = dependencyPropertyChangedEventArgs.NewValue is bool && ( bool ) dependencyPropertyChangedEventArgs.NewValue;

            control.HistoryVm.DisplayUnusableEntitlement = showUnusableEntitlements;
        }

        /// <summary>
        /// True to indicate that the unusable entitlements should be displayed. False otherwise.
        /// </summary>
        public bool ShowUnusableEntitlements
        {
            get => ( bool ) GetValue( ShowUnusableEntitlementsProperty );
            set => SetValue( ShowUnusableEntitlementsProperty, value );
        }
    }
}
