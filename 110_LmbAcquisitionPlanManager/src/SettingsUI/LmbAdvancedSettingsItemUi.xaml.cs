/*
 * A user control that shows one advanced settings item by binding its markup to the given view
 * model. It keeps no reference to the view model and performs no input checks. It always reports
 * no error.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using LmbAcquisitionPlanManager.SettingsViewModel;
using SoftMaxPro.Readers.SettingsUI;

namespace LmbAcquisitionPlanManager.SettingsUI
{
    /// <summary>
    /// Interaction logic for LmbAdvancedSettingsItemUi.xaml
    /// </summary>
    [ExcludeFromCodeCoverage] 
    public partial class LmbAdvancedSettingsItemUi : UserControl, ISettingsUserControl, IDisposable
    {
        #region private fields

        private bool disposed = false;

        #endregion

        public LmbAdvancedSettingsItemUi(LmbAdvancedSettingsItemViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Only sets the disposed flag; nothing is released here, and later calls change nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }
        }

        #endregion

        #region ISettingsUserControl

        /// <summary>
        /// Always returns false with an empty message, so the host never sees an error from this
        /// control.
        /// </summary>
        public bool IsUserControlInErrorState(out string errorString)
        {
            errorString = string.Empty;
            return false;
        }
        #endregion
    }
}
