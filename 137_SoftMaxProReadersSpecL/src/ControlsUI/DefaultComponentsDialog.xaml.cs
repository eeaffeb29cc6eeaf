/*
 * Shows the default reader components as pairs of choices and writes the user's picks back to the
 * control settings passed in. The constructor builds a DefaultComponentsViewModel from those
 * settings, checks one button of each pair from it, then makes the view model the data context. On
 * OK, the checked buttons and the view model's two wavelength strings go to
 * SetDefaultReaderComponents, and the dialog closes with a true result. Cancel closes with false
 * and writes nothing. F1, pressed as a key or run as the help command, opens this dialog's help
 * topic.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.ReadersSpecLResourceHelper;

namespace SoftMaxPro.ReadersSpecL.ControlsUI
{
    /// <summary>
    /// Interaction logic for DefaultComponentsDialog.xaml
    /// </summary>
    public sealed partial class DefaultComponentsDialog : CustomizableWindow
    {
        // The one and only control settings
        private readonly SpecLControlSettings _controlSettings;

        // ViewModel for data binding
        private DefaultComponentsViewModel ViewModel;

        // Member for Help support
        public static RoutedCommand DialogHelp = new RoutedCommand();

        public DefaultComponentsDialog(SpecLControlSettings controlSettings)
        {
            InitializeComponent();
            _controlSettings = controlSettings;
            ViewModel = new DefaultComponentsViewModel(controlSettings);

            // initialize dialog by inspecting the settings in the view model
            if (ViewModel.SinglePmt)
                mSinglePmt.IsChecked = true;
            else
                mDualPmt.IsChecked = true;

            if (ViewModel.WithInjectors)
                mWithInjectors.IsChecked = true;
            else
                mNoInjectors.IsChecked = true;

            // The dual-wavelength pair is set after the PMT pair, so whatever the PMT checked
            // handlers do to the dual-wavelength buttons is overwritten by the stored value.
            if (ViewModel.DualWaveAvailable)
                mWithDualWave.IsChecked = true;
            else
                mNoDualWave.IsChecked = true;

            if (ViewModel.IsBarcodeReaderAvailable)
                mWithBarcode.IsChecked = true;
            else
                mNoBarcode.IsChecked = true;

            DataContext = ViewModel;
        }

        // Handle OK button
        private void OKButton_Click(Object sender, RoutedEventArgs e)
        {
            int components;
            bool injectors;
            bool dualWavelength;
            bool barcodeReader;

            // IsChecked is a nullable bool, so comparing with true treats null as unchecked.
            // Anything but a checked dual-PMT button counts as one PMT.
            components = (mDualPmt.IsChecked == true) ? 2 : 1;
            injectors = (mWithInjectors.IsChecked == true);
            dualWavelength = (mWithDualWave.IsChecked == true);
            barcodeReader = (mWithBarcode.IsChecked == true);
            // The wavelengths come from the view model rather than from controls, so they hold
            // whatever was loaded or bound into it.
            _controlSettings.SetDefaultReaderComponents(
                components,
                injectors,
                dualWavelength,
                ViewModel.Wavelength1,
                ViewModel.Wavelength2, 
                barcodeReader);
            // Setting DialogResult closes a window shown with ShowDialog and returns true to the
            // caller.
            DialogResult = true;
        }

        // Handle Cancel button
        private void CancelButton_Click(Object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        // Handle F1 pressed
        private static void NavigateToTopicIdInHelpFile()
        {
            var helpTopicId = ResourceHelper.GetHelpTopicId("HelpTopicId_OP_DefaultReaderComponents");
            SoftMaxPro.DynamicHelp.DynamicHelp.ShowHelpTopic(null, helpTopicId);
        }

        private void HelpCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            NavigateToTopicIdInHelpFile();
        }

        private void CustomizableWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (IsF1KeyDown(e.KeyboardDevice))
            {
                NavigateToTopicIdInHelpFile();
            }
        }

        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.Windows.Input.KeyboardDevice.IsKeyDown", Justification = "Need to call this method to check if the key is pressed.  Don't need the return value.")]
        private static bool IsF1KeyDown(KeyboardDevice keyboardDevice)
        {
            return keyboardDevice.IsKeyDown(Key.F1);
        }

        // disable dual wavelength items if single PMT
        private void SinglePmt_OnChecked(object sender, RoutedEventArgs e)
        {
            // Choosing one PMT forces the no-dual-wavelength option and greys out both
            // dual-wavelength buttons and both wavelength controls, so OK then reports no dual
            // wavelength.
            mNoDualWave.IsChecked = true;
            EnableDualWavelengthItems(false);
        }

        // enable dual wavelength items if dual PMT
        private void DualPmt_OnChecked(object sender, RoutedEventArgs e)
        {
            // Dual PMT turns dual wavelength on by default and re-enables the controls that single
            // PMT disabled.
            mWithDualWave.IsChecked = true;
            EnableDualWavelengthItems(true);
        }

        private void EnableDualWavelengthItems(bool isEnabled)
        {
            mWithDualWave.IsEnabled = isEnabled;
            mNoDualWave.IsEnabled = isEnabled;
            mWave1.IsEnabled = isEnabled;
            mWave2.IsEnabled = isEnabled;
        }
    }
}
