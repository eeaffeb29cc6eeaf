/*
 * Settings tab for choosing the compound source: creates the selection view model from the pane
 * view model, binds it, refreshes the error state once loaded, and points the pane's help at the
 * compound source tab.
 */
using System.Windows;
using SoftMaxPro.Readers.SettingsUI;

namespace SoftMaxPro.ReadersFlex3SettingComponents.View
{
    /// <summary>
    /// Interaction logic for Flex3CompoundSourceSettingsUI.xaml
    /// </summary>
    public partial class Flex3CompoundSourceSettingsUI : ISettingsUserControl
    {
        #region Fields

        private readonly Flex3CompoundSourceSelectionViewModel _viewModel;

        #endregion

        #region Constructors

        public Flex3CompoundSourceSettingsUI(Flex3SettingsPaneViewModel viewModel)
        {
            InitializeComponent();
            _viewModel = new Flex3CompoundSourceSelectionViewModel(viewModel);
            DataContext = _viewModel;

            // Refreshing on Loaded makes the parent pane's error flag match the current settings
            // as soon as the tab is shown.
            Loaded += (sender, args) => { _viewModel.UpdateErrorState(); };
            viewModel.HelpParameterSuite = viewModel.GetResourceHelper.GetHelpParameterSuiteForSettingsTab("COMPOUNDSOURCE",
                viewModel.FlexSettings);
        }

        #endregion

        #region ISettingsUserControl members

        /// <summary>
        /// Deallocates resources.
        /// </summary>
        public void Dispose()
        {
            // Nothing to do.
        }

        /// <summary>
        /// Returns true if there is a compound source editor error.
        /// </summary>
        /// <param name="errorString"></param>
        /// <returns></returns>
        public bool IsUserControlInErrorState(out string errorString)
        {
            // The update runs first so the parent pane's state is current; IsError then repeats
            // the check and leaves ErrorMessage matching the returned flag.
            _viewModel.UpdateErrorState();
            errorString = _viewModel.ErrorMessage;
            return _viewModel.IsError;
        }

        #endregion
    }
}
