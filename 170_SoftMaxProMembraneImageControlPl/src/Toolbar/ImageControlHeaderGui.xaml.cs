/*
 * Binds the image header view to its view model and limits the subtract-value validator to the
 * model's range. Pressing Return applies the value at once, and any other key restarts the model's
 * delay timer.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Input;


namespace SoftMaxPro.MembraneImageControlPlugIn.Toolbar
{
    /// <summary>
    /// Interaction logic for ImageControlHeaderGui.xaml
    /// </summary>
    internal partial class ImageControlHeaderGui
    {
        // view model
        private readonly ImageControlHeaderViewModel mViewModel;

        /// <summary>
        /// Forwarding constructor 
        /// </summary>
        internal ImageControlHeaderGui(ImageControlHeaderViewModel viewModel)
        {
            InitializeComponent();

            // The check comes after InitializeComponent, so the XAML is already built when a null
            // model throws.
            if (viewModel == null)
            {
                throw new ArgumentNullException();
            }

            mViewModel = viewModel;
            DataContext = mViewModel;
            RefreshValidatorRange();
        }

        private void RefreshValidatorRange()
        {
            // The range is read once here. With the model's defaults it becomes "0" to "65535",
            // and later changes to SubtractValueMin or SubtractValueMax do not reach the
            // validator.
            textSubtractValueValidationRule.MinimumValue =
                mViewModel.SubtractValueMin.ToString(CultureInfo.InvariantCulture);
            textSubtractValueValidationRule.MaximumValue =
                mViewModel.SubtractValueMax.ToString(CultureInfo.InvariantCulture);
            textSubtractValueValidationRule.ApplyMinMaxRange = true;
        }

        private void SubtractTextKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                mViewModel.SubtractValueNow();
            }
            else
            {
                // Each keystroke restarts the model's 500 ms timer, so the value is applied only
                // after typing pauses.
                mViewModel.RestartTimer();
            }
        }
    }
}
