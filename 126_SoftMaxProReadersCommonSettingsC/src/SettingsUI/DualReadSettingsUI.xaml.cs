using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using SoftMaxPro.Readers.CommonSettingsComponents.Properties;
using SoftMaxPro.Readers.CommonSettingsComponents.SettingsViewController;

namespace SoftMaxPro.Readers.CommonSettingsComponents.SettingsUI
{
    #region Class

    /// <summary>
    /// Interaction logic for DualReadSettingsUI.xaml
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
        Justification = "This type is an aggregate class")]
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
        Justification = "This type is an aggregate class")]
    public sealed partial class DualReadSettingsUI : UserControl, ISettingsUserControl, IDisposable
    {
        #region Members

        private readonly DualReadSettingsViewModel mViewModel;

        #endregion

        public static string NavigationName => Properties.Resources.NavigationTimeBasedName;

        #region Constructor

        /// <summary>
        /// Class Constructor
        /// </summary>
        /// <param name="settingsModel">ISettingsEditorViewModel</param>
        public DualReadSettingsUI(ISettingsEditorViewModel settingsModel)
        {
            InitializeComponent();

            // Initialise the member variables
            this.mViewModel = new DualReadSettingsViewModel(settingsModel);
            DataContext = this.mViewModel;
            SetValidationLimits();
            // SetValidationLimits runs first so both integration-time boxes are validated against
            // the view model's range.
            this.mViewModel.IsError = ((ISettingsUserControl)this).IsUserControlInErrorState(out _);

        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Checks whether the user control is in an error state (any errors will be back populated in the errorString)
        /// </summary>
        /// <param name="errorString">string</param>
        /// <returns>true or false</returns>
        bool ISettingsUserControl.IsUserControlInErrorState(out string errorString)
        {
            // Both the view model check and the binding validation of both integration-time boxes
            // can raise an error.
            return this.mViewModel.IsSettingValuesInError(out errorString) || Validation.GetHasError(this.mTextIntegrationTime) || Validation.GetHasError(this.mTextPReadIntegrationTime);
        }
        #endregion

        #region Event handlers

        /// <summary>
        /// Handles the Loaded event of the UserControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            
        }

        private void mTextPReadIntegrationTime_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // The text handlers only recompute IsError; unlike the other pages, they do not
            // refresh a legend.
            mViewModel.IsError = CheckForError();
        }

        private void mTextIntegrationTime_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            mViewModel.IsError = CheckForError();
        }

        #endregion

        #region Private Methods
        private bool CheckForError()
        {
            return Validation.GetHasError(this.mTextIntegrationTime) || Validation.GetHasError(this.mTextPReadIntegrationTime);
        }

        /// <summary>
        /// Set validation limit
        /// </summary>
        private void SetValidationLimits()
        {
            this.mIntegrationTimeValidator.MinimumValue = this.mViewModel.MinimumIntegrationTime;
            this.mIntegrationTimeValidator.MaximumValue = this.mViewModel.MaximumIntegrationTime;
            // The P-read integration time shares the same minimum and maximum as the main
            // integration time.
            this.mPReadIntegrationTimeValidator.MinimumValue = this.mViewModel.MinimumIntegrationTime;
            this.mPReadIntegrationTimeValidator.MaximumValue = this.mViewModel.MaximumIntegrationTime;
        }
        #endregion

        #region IDisposable methods

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or 
        /// resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion
    }

    #endregion
}
