using System;
using SoftMaxPro.Readers.SettingsUI;

namespace SoftMaxPro.ReadersFlex3SettingComponents.View
{
    /// <summary>
    /// UI to set Triturate related settings
    /// </summary>
    /// <seealso cref="System.Windows.Controls.UserControl" />
    /// <seealso cref="SoftMaxPro.Readers.SettingsUI.ISettingsUserControl" />
    public partial class TriturateSettingsUI : System.Windows.Controls.UserControl, ISettingsUserControl
    {
        private TriturateSettingsViewModel _triturateViewModel;
        /// <summary>
        /// The triturate view model is shared with the pane, so errors shown here match the pane's
        /// navigation markers.
        /// </summary>
        public TriturateSettingsUI(Flex3SettingsPaneViewModel viewModel)
        {
            InitializeComponent();
            DataContext = _triturateViewModel = viewModel.TriturateViewModel;
            viewModel.HelpParameterSuite = viewModel.GetResourceHelper.GetHelpParameterSuiteForSettingsTab("TRITURATE", viewModel.FlexSettings);
        }

        /// <summary>
        /// Check if the User Control is in Error State
        /// </summary>
        /// <param name="errorString">The error string.</param>
        public bool IsUserControlInErrorState(out string errorString)
        {
            // Error text is returned as is, but only counts as an error when it is not blank.
            errorString = _triturateViewModel.Error;
            return !string.IsNullOrEmpty(_triturateViewModel.Error?.Trim());
        }

        public void Dispose()
        {
        }
    }
}
