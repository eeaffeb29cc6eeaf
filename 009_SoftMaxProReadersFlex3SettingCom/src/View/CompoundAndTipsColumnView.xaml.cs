using System.Windows;
using SoftMaxPro.Readers.SettingsUI;

namespace SoftMaxPro.ReadersFlex3SettingComponents.View
{
    /// <summary>
    /// Represents a tip's compounds assignment across the rows or columns for the flex reader settings pane.
    /// </summary>
    public partial class CompoundAndTipsColumnView : ISettingsUserControl
    {
        #region Fields

        private readonly CompoundTransferSettingsViewModel _vm;

        #endregion

        #region Constructors

        /// <summary>
        /// Instantiates the control.
        /// </summary>
        public CompoundAndTipsColumnView(Flex3SettingsPaneViewModel vm)
        {
            InitializeComponent();
            // The control binds straight to the compound-transfer view model and keeps it, so the
            // error check uses the same instance.
            DataContext = _vm = vm.CompoundTransferViewModel;
            // Setting this on the parent pane switches context help to this tab when the control
            // is built.
            vm.HelpParameterSuite = vm.GetResourceHelper.GetHelpParameterSuiteForSettingsTab("COMPOUNDTIPSCOLUMN",
                vm.FlexSettings);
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
        /// Returns true if there is a compound/tip assignment error.
        /// </summary>
        /// <param name="errorString"></param>
        /// <returns></returns>
        public bool IsUserControlInErrorState(out string errorString)
        {
            // The error state comes entirely from the compound-transfer view model, which also
            // fills errorString.
            return _vm.HasCompoundTipAssignmentError(out errorString); 
        }

        #endregion
    }
}
