using SoftMaxPro.Readers.CommonSettingsComponents.Properties;
using SoftMaxPro.Readers.CommonSettingsComponents.SettingsViewController;
using System;
using System.Windows;

namespace SoftMaxPro.Readers.CommonSettingsComponents.SettingsUI
{
    /// <summary>
    /// Interaction logic for PmtSelectionSettingsUI.xaml
    /// </summary>
    public sealed partial class PmtSelectionSettingsUI : ISettingsUserControl
    {
        #region private variables
        /// <summary>
        /// private variable for view model
        /// </summary>
        private readonly PmtSelectionSettingsViewModel mViewModel;

        #endregion

        #region		Public Properties.

        /// <summary>
        /// Gets the Navigation Name.
        /// </summary>
        public static string NavigationName
        {
            // Also used by the settings editor to name this page in navigation.
            get { return Properties.Resources.NavigationPmtSelectionsName; }
        }

        #endregion

        #region		Constructor.
        /// <summary>
        /// Initializes a new instance of the <see cref="PmtSelectionSettingsUI" /> class.
        /// </summary>
        public PmtSelectionSettingsUI(ISettingsEditorViewModel settingsModel)
        {
            InitializeComponent();
            // This control builds and owns its own view model instead of taking one from the
            // caller.
            mViewModel = new PmtSelectionSettingsViewModel(settingsModel);
            DataContext = mViewModel;

            string errorString;
            // The error flag is set once here; this page has no editable fields that could change
            // it later.
            mViewModel.IsError = (this as ISettingsUserControl).IsUserControlInErrorState(out errorString);
        }

        #endregion

        #region	Methods 

        /// <summary>
        /// Check the  Error State of User Control
        /// </summary>
        /// <param name="errorString">error string information for the user control.</param>
        /// <returns>User Control Error Status</returns>
        bool ISettingsUserControl.IsUserControlInErrorState(out string errorString)
        {
            // Errors come only from the view model; the page has no input controls of its own to
            // validate.
            return mViewModel.IsSettingValuesInError(out errorString);
        }

        #endregion

        #region		Event Handler.

        /// <summary>
        /// User control loaded callback.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {        
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Dispose function.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion

    }
}
