/*
 * A user control that shows the advanced settings pane by using the given view model as its data
 * context. It stores no view model reference and has no text validation. Its error check always
 * answers no error.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using LmbAcquisitionPlanManager.SettingsViewModel;
using SoftMaxPro.Readers.SettingsUI;

namespace LmbAcquisitionPlanManager.SettingsUI
{
    /// <summary>
    /// Interaction logic for LmbAdvancedSettingsUi.xaml
    /// </summary>
    [ExcludeFromCodeCoverage] 
    public partial class LmbAdvancedSettingsUi : UserControl, ISettingsUserControl, IDisposable
    {
        #region private fields

        private bool disposed = false;

        #endregion

        public LmbAdvancedSettingsUi(LmbAdvancedSettingsViewModel viewModel)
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
        /// Only marks the control disposed; repeat calls are no-ops and nothing else is released.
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
        /// Returns false with an empty message in every case, since this pane has no input to
        /// validate.
        /// </summary>
        public bool IsUserControlInErrorState(out string errorString)
        {
            errorString = string.Empty;
            return false;
        }
        #endregion
    }
}
