/*
 * Keeps the temperature dialog's controls in step with a TemperatureControlViewModel, which is set
 * as the DataContext so the XAML bindings read from it. Radio button clicks and edits in the text
 * box are pushed into the view model, and each new TargetTemperature is checked against the
 * reader's minimum and maximum. The reader is changed only when OK calls SetTemperature. The help
 * topic can be opened through the routed help command or with F1.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using SoftMaxPro.DynamicHelp;
using SoftMaxPro.ParadigmPlugIn.Properties;

namespace SoftMaxPro.ParadigmPlugIn.UserInterface
{
    public sealed partial class TemperatureControlDialog
    {
        public static RoutedCommand DialogHelp = new RoutedCommand();

        private readonly TemperatureControlViewModel mViewModel;
        /// <summary>
        /// Shown in the text box when control is switched on but the reader reported no target (0).
        /// </summary>
        private readonly Double mConstDefaultTemperature = 25;
        /// <summary>
        /// Holds the target read when the dialog loads, so turning control back on restores the
        /// reader's value rather than what was last typed.
        /// </summary>
        private Double mTargetTemperature;

        #region Public API

        /// <summary>
        /// C-tor for the TemperatureControlDialog.  
        /// Connects the ViewModel to the DataBinding engine so the dialog is bound to the ViewModel's data.
        /// </summary>
        /// <param name="viewModel">The ViewModel to connect to.</param>
        public TemperatureControlDialog(TemperatureControlViewModel viewModel)
            : base()
        {
            InitializeComponent();
            mViewModel = viewModel;
            DataContext = mViewModel;
            // The validator gets the reader's limits as invariant-culture strings, the same range
            // IsValidTemperature checks in the view model.
            mTemperatureValidator.MinimumValue =
                viewModel.MinimumTemperature.ToString(CultureInfo.InvariantCulture);
            mTemperatureValidator.MaximumValue =
                viewModel.MaximumTemperature.ToString(CultureInfo.InvariantCulture);
        }
        #endregion

        #region Dialog Handling
        private static void NavigateToTopicIdInHelpFile()
        {
            var helpTopicId = Properties.Resources.TemperatureHelpTopicId;
            SoftMaxPro.DynamicHelp.DynamicHelp.ShowHelpTopic(null, helpTopicId);
        }
        //******* Event Handlers *******
        private void HelpCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            NavigateToTopicIdInHelpFile();
        }

        /***************************
         * Event Handler to react to the user pressing the OK button, by validating  and
         * persisting the dialog data before closing.
         */
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            mViewModel.IsTargetTemperatureValid = false;
            // SetTemperature sends 0 when control is off. Otherwise it sends the value pushed in
            // by mTemperatureValue_TextChanged, and only if the reader model validates it.
            mViewModel.SetTemperature();
            Close();
        }

        /***************************
         * Event handler to react to the user pressing the Cancel button, by closing the
         * dialog without updating the reader.  The reader is only updated when the dialog 
         * is OKd.  
         */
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
            // IsTemperatureControlOn is set first, so the TextChanged triggered by this assignment
            // checks against the min–max range. For example, a loaded target of 0 puts "25" in the
            // box, and 25 becomes TargetTemperature.
            mTemperatureValue.Text = (mTargetTemperature == 0)
                ? mConstDefaultTemperature.ToString(CultureInfo.CurrentCulture)
                : mTargetTemperature.ToString(CultureInfo.CurrentCulture);
        }

        private void TemperatureControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The value is cached before either click handler rewrites the text box.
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
            // Characters the numeric validator rejects are marked handled and are never inserted.
            if (!GALRARIX.SoftMaxPro.CommonWpfLibrary.NumericValidator.AreAllValidNumericChars(e.Text, false, true, false))
                e.Handled = true;

            if (sender.GetType() == typeof(System.Windows.Controls.TextBox))
            {
                var textBox = (System.Windows.Controls.TextBox)sender;
                // Once the text is longer than four characters (such as "37.55"), further typing
                // is blocked. Typing over a selection is still allowed because it replaces
                // characters.
                if (textBox.Text.Length > 4 && textBox.SelectionLength == 0)
                    e.Handled = true;
            }
        }

        private void mTemperatureValue_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            Double number;
            // The text is parsed in the current culture, so the separator the user types is
            // accepted.
            if (Double.TryParse(mTemperatureValue.Text, System.Globalization.NumberStyles.Float,
                CultureInfo.CurrentCulture, out number))
            {
                mViewModel.TargetTemperature = number;
            }
            else
            {
                // Empty or unparseable text becomes 0. While control is on, 0 is valid only if it
                // lies between the minimum and maximum.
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
                case Key.Decimal:
                case Key.OemComma:
                case Key.OemPeriod:
                    // Splitting on '.' gives two or more parts once a period is present, so a
                    // second period is blocked.
                    if (mTemperatureValue.Text.Split('.').Length >= 2)
                    {
                        e.Handled = true;
                    }
                    else
                    {
                        // A separator cannot be the first character typed.
                        if (string.IsNullOrEmpty(mTemperatureValue.Text))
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

        #endregion
    }
}
