/*
 * Dialog for switching a reader's temperature control on or off and entering a target temperature.
 * It loads the view model's bounds into the validator, and on Loaded it replays the matching
 * radio-button handler to set up the controls. Keystrokes are filtered before they reach the text
 * box, and every text change is parsed and pushed to the view model's TargetTemperature, which
 * recomputes validity. OK sends the result to the reader; Cancel sends nothing.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;

namespace SoftMaxPro.ReadersFlex3.MaxlineUI
{
    public sealed partial class MaxlineTemperatureControlDialog
    {
        public static RoutedCommand DialogHelp = new RoutedCommand();
        private readonly MaxlineTemperatureControlViewModel mViewModel;
        /// <summary>
        /// The target is read from the view model at load and refills the text box when On is
        /// clicked; typing does not update it.
        /// </summary>
        private double mTargetTemperature;
        /// <summary>
        /// Shown when control is switched on and the target loaded from the reader was 0.
        /// </summary>
        private const double mConstDefaultTemperature = 25;

        public MaxlineTemperatureControlDialog(MaxlineTemperatureControlViewModel viewModel)
        {
            InitializeComponent();
            mViewModel = viewModel;
            DataContext = mViewModel;
            mTemperatureValidator.MinimumValue = viewModel.MinimumTemperature.ToString(CultureInfo.CurrentCulture);
            mTemperatureValidator.MaximumValue = viewModel.MaximumTemperature.ToString(CultureInfo.CurrentCulture);
        }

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
            // Setting Text raises mTemperatureValue_TextChanged, which pushes the value back into
            // the view model. For example, a loaded target of 0 shows 25, and a loaded target of
            // 37 shows 37.
            mTemperatureValue.Text = mTargetTemperature == 0 ? mConstDefaultTemperature.ToString(CultureInfo.CurrentCulture) : mTargetTemperature.ToString(CultureInfo.CurrentCulture);
        }

        private void TemperatureControl_Loaded(object sender, RoutedEventArgs e)
        {
            mTargetTemperature = mViewModel.TargetTemperature;
            // The click handlers are called directly so that both the radio button and the view
            // model flag are set from the value read from the reader.
            if (!mViewModel.IsTemperatureControlOn)
            {
                OffRadioButton_Click(sender, e);
            }
            else
            {
                OnRadioButton_Click(sender, e);
            }
        }

        private void textBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!NumericValidator.AreAllValidNumericChars(e.Text, false, true, false))
            {
                e.Handled = true;
            }

            var box = sender as TextBox;

            if (box == null)
            {
                return;
            }

            // Once the box holds five characters, further typing is blocked unless some text is
            // selected to be replaced; for example, "37.55" accepts nothing more.
            if ((box).Text.Length > 4 && box.SelectionLength == 0)
            {
                e.Handled = true;
            }
        }

        private void mTemperatureValue_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            double result;
            // Text that does not parse, such as an empty box, sets the target to 0. The view model
            // treats 0 as valid only while control is off or while 0 lies within the range.
            if (double.TryParse(mTemperatureValue.Text, System.Globalization.NumberStyles.Float, CultureInfo.CurrentCulture, out result))
            {
                mViewModel.TargetTemperature = Double.Parse(mTemperatureValue.Text, CultureInfo.CurrentCulture);
            }
            else
            {
                mViewModel.TargetTemperature = Double.Parse("0.0", CultureInfo.InvariantCulture);
            }
        }

        private static void NavigateToTopicIdInHelpFile()
        {
            string topicId = SoftMaxPro.ReadersCommon.Properties.Resources.TemperatureHelpTopicId;
            DynamicHelp.DynamicHelp.ShowHelpTopic(null, topicId);
        }

        private void HelpCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            NavigateToTopicIdInHelpFile();
        }

        private void mTemperatureValue_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Space:
                    e.Handled = true;
                    break;
                case Key.OemComma:
                case Key.OemPeriod:
                case Key.Decimal:
                    // A second separator is blocked when the text already has a period, as in
                    // "37.5". Only '.' is counted by this check.
                    if (mTemperatureValue.Text.Split('.').Length >= 2)
                    {
                        e.Handled = true;
                        break;
                    }
                    // A separator is also blocked as the first character in an empty box.
                    if (string.IsNullOrEmpty(mTemperatureValue.Text))
                    {
                        e.Handled = true;
                    }
                    break;
            }
        }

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
    }
}
