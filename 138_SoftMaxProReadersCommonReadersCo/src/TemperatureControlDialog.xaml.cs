using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SoftMaxPro.ReaderInterface;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.ReadersSpecLResourceHelper;
using SoftMaxPro.DynamicHelp;
using System.Globalization;

namespace SoftMaxPro.Readers.CommonReadersControls.ControlsUI
{
    public sealed partial class TemperatureControlDialog : CustomizableWindow
    {
        #region MVVM Implementation

        // ViewModel that is bound to this dialog
        private readonly TemperatureControlViewModel mViewModel;

        // Target temperature (Updated on textbox change event)
        private double mTargetTemperature;

        // Default target temperature
        private const double mConstDefaultTemperature = 25.0;
        #endregion

        #region Constructor

        /// <summary>
        /// Creates the temperature control dialog.
        /// </summary>
        /// <param name="reader">Current reader</param>
        public TemperatureControlDialog(ReaderModelBase reader)
        {
            // Call to component's generated method
            InitializeComponent();

            // Create from reader type
            mViewModel = new TemperatureControlViewModel(reader);

            // Set ViewModel as DataContext for binding
            DataContext = mViewModel;

            // Set the max/min temperature values
            mTemperatureValidator.MinimumValue = mViewModel.MinimumTemperature.ToString(CultureInfo.CurrentCulture);
            // The validator takes its limits as strings in the current culture, so they must be
            // formatted the same way the user types numbers.
            mTemperatureValidator.MaximumValue = mViewModel.MaximumTemperature.ToString(CultureInfo.CurrentCulture);

            // Get the target temp
            mTargetTemperature = mViewModel.TargetTemperature;
        }
        #endregion

        #region Public Commands

        // Dialog Help
        public static RoutedCommand DialogHelp = new RoutedCommand();
        #endregion

        #region Event Handlers

        /// <summary>
        /// The view model applies the temperature before the dialog closes; Cancel never calls
        /// SetTemperature.
        /// </summary>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            mViewModel.SetTemperature();
            DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void OffRadioButton_Click(object sender, RoutedEventArgs e)
        {
            mOffButton.IsChecked = true;
            mViewModel.IsTemperatureControlOn = false;
        }

        private void OnRadioButton_Click(object sender, RoutedEventArgs e)
        {
            mOnButton.IsChecked = true;
            mViewModel.IsTemperatureControlOn = true;
            // A stored target of exactly zero is treated as unset, so switching on shows the
            // default of 25 instead of 0.
            mTemperatureValue.Text = mTargetTemperature == 0 ? mConstDefaultTemperature.ToString(CultureInfo.CurrentCulture) : mTargetTemperature.ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Replays the matching radio button click so the check state and the shown temperature
        /// follow the view model on open.
        /// </summary>
        private void TemperatureControl_Loaded(object sender, RoutedEventArgs e)
        {
            // If Control is not on, set off radio button.
            if (mViewModel.IsTemperatureControlOn == false)
            {
                // Call off radio button
                OffRadioButton_Click(sender, e);
            }
            else // Set on radio button
            {
                // Simulate on radio button clicked and set everythong else as well
                OnRadioButton_Click(sender, e);
            }
        }

        /// <summary>
        /// Characters are filtered before they reach the text, so rejected input never raises
        /// TextChanged.
        /// </summary>
        private void textBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Accept only valid numeric characters
            if (NumericValidator.AreAllValidNumericChars(e.Text, false, true, false) == false)
            {
                e.Handled = true;
            }

            // Limit the length of the entry
            TextBox t = sender as TextBox;
            if (t != null)
            {
                // Once the text is five characters long, more typing is blocked unless a selection
                // is being replaced, e.g. "37.25" takes no sixth character.
                if (t.Text.Length > 4 && t.SelectionLength == 0)
                {
                    e.Handled = true;
                }
            }
        }


        /// <summary>
        /// Any text that does not parse, including an empty box, sets the target to zero; range
        /// checking is left to the binding's validation rule.
        /// </summary>
        private void mTemperatureValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Get the number from the textbox. This is allowed because we want to make
            // sure that the value is always in the range. Validation Rule for the textbox will
            // take care of the range validation
            double valueInTextBox;
            if (Double.TryParse(mTemperatureValue.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out valueInTextBox))
            {
                // TryParse accepted NumberStyles.Float, so this second parse with default styles
                // sees the same text and culture.
                mViewModel.TargetTemperature = Double.Parse(mTemperatureValue.Text, CultureInfo.CurrentCulture);
            }
            else
            {
                mViewModel.TargetTemperature = Double.Parse("0.0", CultureInfo.InvariantCulture);
            }
        }

        private static void NavigateToTopicIdInHelpFile()
        {
            var targetTopic = ReadersSpecLResourceHelper.ResourceHelper.GetHelpTopicId("HelpTopicId_OP_Incubator");
            // No owner window is passed to the help viewer.
            DynamicHelp.DynamicHelp.ShowHelpTopic(null, targetTopic);
        }

        private void HelpCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            NavigateToTopicIdInHelpFile();
        }

        private void mTemperatureValue_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Space: // Do not accept space for entry
                    e.Handled = true;
                    break;
                case Key.OemComma:
                case Key.Decimal:
                case Key.OemPeriod:
                    {
                        // allow only one . (decimal) in floating point number
                        if (mTemperatureValue.Text.Split(".".ToCharArray()).Length >= 2) { e.Handled = true; break; }

                        // do not allow . (decimal) at first position
                        if (string.IsNullOrEmpty(mTemperatureValue.Text)) { e.Handled = true; }

                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// F1 opens help from anywhere in the window, not only through the DialogHelp command.
        /// </summary>
        private void CustomizableWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (IsF1KeyDown(e.KeyboardDevice))
            {
                NavigateToTopicIdInHelpFile();
            }
        }

        private static bool IsF1KeyDown(KeyboardDevice keyboardDevice)
        {
            return keyboardDevice.IsKeyDown(Key.F1);
        }
        #endregion
    }
}
