/*
 * Code-behind for a modal temperature dialog that binds to a TemperatureControlViewModel and edits
 * it through the On/Off radio buttons and a numeric text box. On load it copies the view model's
 * target, selects the matching radio button and, when control is on, fills the text box. Every
 * text change is parsed back into the view model's TargetTemperature, which revalidates it. OK
 * pushes the setting to the reader through SetTemperature before closing, and F1 or the help
 * command opens the help topic.
 */
namespace SoftMaxPro.FilterMaxPlugIn.UserInterface
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Input;

    using GALRARIX.SoftMaxPro.CommonWpfLibrary;
    using SoftMaxPro.DynamicHelp;

    /// <summary>
    /// Interaction logic for TemperatureControlDialog.xaml
    /// </summary>
    public sealed partial class TemperatureControlDialog
    {
        public static readonly RoutedCommand DialogHelp = new RoutedCommand();
        private readonly TemperatureControlViewModel mViewModel;
        /// <summary>
        /// Target captured when the window loads; 0 means no target, in which case the On button
        /// shows mConstDefaultTemperature instead.
        /// </summary>
        private double mTargetTemperature = 0;
        private double mConstDefaultTemperature = 25;
        public TemperatureControlDialog(TemperatureControlViewModel viewModel)
        {
            InitializeComponent();

            mViewModel = viewModel;
            DataContext = mViewModel;

            // Validator bounds come from the reader's limits, written in invariant culture.
            mTemperatureValidator.MinimumValue = viewModel.MinimumTemperature.ToString(CultureInfo.InvariantCulture);
            mTemperatureValidator.MaximumValue = viewModel.MaximumTemperature.ToString(CultureInfo.InvariantCulture);
        }

        private static void NavigateToTopicIdInHelpFile()
        {
            var topicId = SoftMaxPro.FilterMaxPlugIn.Properties.Resources.TemperatureHelpTopicId;
            DynamicHelp.ShowHelpTopic(null, topicId);
        }

        private void HelpCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            NavigateToTopicIdInHelpFile();
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // SetTemperature runs before DialogResult is set, because setting it closes the
            // window.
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
            // Writing Text raises mTemperatureValue_TextChanged, so the shown value is pushed into
            // the view model at once; e.g. a stored target of 0 shows and sets 25.
            mTemperatureValue.Text = mTargetTemperature == 0 ?
                                        mConstDefaultTemperature.ToString(CultureInfo.CurrentCulture) : 
                                        mTargetTemperature.ToString(CultureInfo.CurrentCulture);
        }

        private void TemperatureControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Read before the click handlers run, because OnRadioButton_Click writes the text box
            // and TextChanged then overwrites the view model's target.
            mTargetTemperature = mViewModel.TargetTemperature;
            if (!mViewModel.IsTemperatureControlOn)
                OffRadioButton_Click(sender, e);
            else
            {
                OnRadioButton_Click(sender, e);
            }
        }

        private void textBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!NumericValidator.AreAllValidNumericChars(e.Text, false, true, false))
                e.Handled = true;
            if (sender.GetType() == typeof(System.Windows.Controls.TextBox))
            {
                System.Windows.Controls.TextBox mybox = (System.Windows.Controls.TextBox)sender;
                // Once the text holds five or more characters, e.g. "37.55", further typing is
                // refused unless a selection is there to be replaced.
                if (mybox.Text.Length > 4 && mybox.SelectionLength == 0)
                    e.Handled = true;
            }
        }

        private void mTemperatureValue_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            double temp;
            if (Double.TryParse(mTemperatureValue.Text, System.Globalization.NumberStyles.Float, CultureInfo.CurrentCulture, out temp))
            {
                mViewModel.TargetTemperature = Double.Parse(mTemperatureValue.Text, CultureInfo.CurrentCulture);
            }
            else
            {
                // Empty or unparsable text sets the target to 0, which the view model then
                // validates like any other value; with control off, only 0 counts as valid.
                mViewModel.TargetTemperature = Double.Parse("0.0", CultureInfo.InvariantCulture);
            }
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
                    // Refuses a second separator when the text already holds a '.', and refuses a
                    // leading separator when the box is empty.
                    if (mTemperatureValue.Text.Split('.').Length >= 2)
                    {
                        e.Handled = true;
                    }
                    else
                    {
                        if (String.IsNullOrEmpty(mTemperatureValue.Text))
                        {
                            e.Handled = true;
                        }
                    }
                    break;
                default:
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
