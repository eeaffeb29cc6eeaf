using System;
using System.CodeDom.Compiler;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.TextFormatting;
using System.Windows.Resources;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.Readers.SettingsUI
{
    /// <summary>
    /// Interaction logic for LumiUI.xaml
    /// </summary>
    public partial class LumiUI : UserControl, ISettingsUserControl, IDisposable
    {
        private LuminescenceWavelengthViewModel mLuminescenceWavelengthViewModel;

        /// <summary>
        /// True once disposed; otherwise false.
        /// </summary>
        private bool disposed = false;

        public LumiUI()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LumiUI"/> class.
        /// </summary>
        /// <param name="luminescenceWavelengthViewModel">The luminescence wavelength view model.</param>
        public LumiUI(LuminescenceWavelengthViewModel luminescenceWavelengthViewModel) : this()
        {
            // The range must be set on the validator before DataContext is assigned, so that
            // binding validation of the initial value already uses the instrument's limits.
            mLuminescenceWavelengthViewModel = luminescenceWavelengthViewModel;
            SetWavelegnthRange();
            DataContext = mLuminescenceWavelengthViewModel;
            // Zero is rejected only when the "all" option is off; with IsAll set a zero entry is
            // allowed.
            txtWavelengthRange.ValidateZero = !mLuminescenceWavelengthViewModel.IsAll;
        }

        /// <summary>
        /// Defaults to true, so the control starts in the error state until a text change or
        /// checkbox click recomputes it.
        /// </summary>
        public static readonly DependencyProperty IsErrorProperty =
            DependencyProperty.Register("IsError", typeof(bool),
            typeof(LumiUI), new FrameworkPropertyMetadata(true));

        /// <summary>
        /// Gets whether the control is in error state or not.
        /// </summary>
        public bool IsError
        {
            set
            {
                SetValue(IsErrorProperty, value);
            }

            get
            {
                return (bool)GetValue(IsErrorProperty);
            }
        }

        private void SetWavelegnthRange()
        {
            txtWavelengthRange.MinWavelengthRange = mLuminescenceWavelengthViewModel.MinWavelengthRange;
            txtWavelengthRange.MaxWavelengthRange = mLuminescenceWavelengthViewModel.MaxWavelengthRange;
        }

        /// <summary>
        /// Checks whether the user control is in error state or not.
        /// </summary>
        /// <param name="errorString">The error messages.</param>
        /// <returns>true if in error state; otherwise false.</returns>
        public bool IsUserControlInErrorState(out string errorString)
        {
            errorString = string.Empty;
            // With IsAll set the typed wavelength is not used, so its binding errors are ignored
            // and no message is produced.
            if (mLuminescenceWavelengthViewModel.IsAll)
            {
                return false;
            }
            return Validation.GetHasError(textBoxWavelength);
        }

        private void textBoxWavelength_TextChanged(object sender, TextChangedEventArgs e)
        {
            IsError = Validation.GetHasError(textBoxWavelength);
        }

        private void checkBox_Click(object sender, RoutedEventArgs e)
        {
            // When checked this evaluates to false (IsChecked.HasValue is true), so zero stops
            // being rejected; unchecked or indeterminate turns the zero check back on.
            txtWavelengthRange.ValidateZero = checkBox.IsChecked == true ? !checkBox.IsChecked.HasValue : true;
            // Re-reads the binding error state, which the changed ValidateZero setting can alter.
            IsError = Validation.GetHasError(textBoxWavelength);
        }

        #region IDisposable

        /// <summary>
        /// Releases the resources used by the control.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose(bool disposing) executes in two distinct scenarios.
        /// If disposing equals true, the method has been called
        /// directly or indirectly by a user's code.
        /// Managed and unmanaged resources can be disposed.
        /// If disposing equals false, the method has been called by the
        /// runtime from inside the finalizer and you should not reference
        /// other objects. Only unmanaged resources can be disposed.
        /// </summary>
        /// <param name="disposing">Called from Dispose (true) or Finalizer (false).</param>
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    UnsubscribeEvents();
                }

                // Indicate that the instance has been disposed.
                disposed = true;
            }
        }

        /// <summary>
        /// Unsubscribes the events.
        /// </summary>
        private static void UnsubscribeEvents()
        {
        }

        #endregion IDisposable
    }
}
