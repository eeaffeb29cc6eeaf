/*
 * Code-behind for the license summary window. It takes a view model, registers itself as that
 * model's view so the model can ask it to open activation, and uses the model as its data context.
 * The warn-on-warning checkbox is loaded from user settings when the window is built, then written
 * back and saved when it closes. That setting decides whether LicensingCallBack shows this window
 * for license warnings.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

using GALRARIX.Licensing;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;

using SoftMaxPro.ViewController.ViewModel.Licensing;

using GALRARIX.Licensing.Presentation.Wpf;

using SoftMaxProApp.Properties;

namespace SoftMaxProApp.Licensing
{
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "The Xaml class is used here.")]
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Will be in Refactor Methods Layer for SMPro 7.0")]
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1101:PrefixLocalCallsWithThis")]
    [SuppressMessage("StyleCop.CSharp.OrderingRules", "SA1201:ElementsMustAppearInTheCorrectOrder", Justification = "XAML class")]
    [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", Justification = "Will be in Refactor Methods Layer for SMPro 7.0")]
    [SuppressMessage("StyleCop.CSharp.SpacingRules", "SA1027:TabsMustNotBeUsed", Justification = "Will be in Refactor Methods Layer for SMPro 7.0")]
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1118:ParameterMustNotSpanMultipleLines", Justification = "Will be in Refactor Methods Layer for SMPro 7.0")]
    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Will be in Refactor Methods Layer for SMPro 7.0")]
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1312:VariableNamesMustBeginWithLowerCaseLetter", Justification = "Will be in Refactor Methods Layer for SMPro 7.0")]
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1123:DoNotPlaceRegionsWithinElements", Justification = "Will be in Refactor Methods Layer for SMPro 7.0")]
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1203:ConstantsMustAppearBeforeFields", Justification = "Will be in Refactor Methods Layer for SMPro 7.0")]
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1310:FieldNamesMustNotUseUnderscore", Justification = "Will be in Refactor Methods Layer for SMPro 7.0")]
    [SuppressMessage("StyleCop.CSharp.LayoutRules", "SA1500:CurlyBracketsMustNotBeOmitted", Justification = "Will be in Refactor Methods Layer for SMPro 7.0")]
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1308:VariableNamesMustNotBePrefixed", Justification = "Will be in Refactor Methods Layer for SMPro 7.0")]
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1117:ParametersMustBeOnSameLineOrSeparateLines", Justification = "Will be in Refactor Methods Layer for SMPro 7.0")]
    [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1629:DocumentationTextMustEndWithAPeriod", Justification = "Will be in Refactor Methods Layer for SMPro 7.0")]
    [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1651:DoNotUsePlaceholderElements", Justification = "Will be in Refactor Methods Layer for SMPro 7.0")]
    public partial class LicensingDetails : LicenseDisplayViewModel.ILicenseDisplayView
    {
        private readonly LicenseDisplayViewModel _vm;

        public LicensingDetails(LicenseDisplayViewModel vm)
        {
            InitializeComponent();
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            _vm = vm;
            // Registers this window with the model so the model can call ShowActivate on it.
            _vm.View = this;
            DataContext = _vm;

            // Shows the saved preference. OnClosing writes the box back, so the setting changes
            // only if the user toggles it.
            NotifyOnWarningCheckBox.IsChecked = Settings.Default.WarnOnLicenseWarning;
        }

        // Opens the online activation window modally, owned by this window, using the licensing
        // service of the model passed in. If that window switches to offline activation, the
        // offline window gets the same owner.
        public void ShowActivate(LicenseDisplayViewModel licenseDisplayViewModel)
        {
            var view = new ActivateLicenseOnlineWindow(licenseDisplayViewModel.Service) { Owner = this };
            view.ShowDialog();
        }

        private void ClosedClicked(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        // Saves the checkbox on every close path, both the close button and the title bar. The
        // HasValue check skips saving when the box is indeterminate. Saving happens before
        // base.OnClosing, so it stands even if a Closing handler cancels.
        protected override void OnClosing(CancelEventArgs e)
        {
            // persist user setting
            if (NotifyOnWarningCheckBox.IsChecked.HasValue)
            {
                Settings.Default.WarnOnLicenseWarning = NotifyOnWarningCheckBox.IsChecked.Value;
                Settings.Default.Save();
            }

            base.OnClosing(e);
        }
    }
}
