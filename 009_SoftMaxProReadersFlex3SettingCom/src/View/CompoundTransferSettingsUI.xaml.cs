/*
 * Provides the compound transfer settings tab. The constructor binds the control to the pane's
 * existing compound transfer view model and registers this tab's help parameters with the pane.
 * The error check passes on that view model's combined Error text.
 */
using System;
using System.Windows.Controls;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsUI;

namespace SoftMaxPro.ReadersFlex3SettingComponents.View
{
    /// <summary>
    /// Interaction logic for CompoundTransferSettingsUI.xaml
    /// </summary>
    public partial class CompoundTransferSettingsUI : UserControl,
        ISettingsUserControl
    {
        private readonly CompoundTransferSettingsViewModel _compoundTransferSettingsViewModel;

        public CompoundTransferSettingsUI(Flex3SettingsPaneViewModel viewModel)
        {
            InitializeComponent();

            DataContext = _compoundTransferSettingsViewModel = viewModel.CompoundTransferViewModel;
            viewModel.HelpParameterSuite = viewModel.GetResourceHelper.GetHelpParameterSuiteForSettingsTab("COMPOUNDTRANSFER", viewModel.FlexSettings);
        }

        public void Dispose()
        {
        }

        public bool IsUserControlInErrorState(out string errorString)
        {
            errorString = _compoundTransferSettingsViewModel.Error;
            // Text that is only whitespace counts as no error, and so does a null Error. The out
            // string still gets the untrimmed text.
            var pass = string.IsNullOrEmpty(_compoundTransferSettingsViewModel.Error?.Trim());
            return !pass;
        }
    }
}
