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
    /// Interaction logic for SensitivitySettingsUI.xaml
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
        Justification = "This type is an aggregate class")]
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
        Justification = "This type is an aggregate class")]
    public sealed partial class SensitivitySettingsUI : UserControl, ISettingsUserControl, IDisposable
    {
        #region Members

        private readonly SensitivitySettingsViewModel mViewModel;

        #endregion

        public static string NavigationName => Properties.Resources.NavigationSensitivityName;

        #region Constructor

        /// <summary>
        /// Class Constructor
        /// </summary>
        /// <param name="settingsModel">ISettingsEditorViewModel</param>
        public SensitivitySettingsUI(ISettingsEditorViewModel settingsModel)
        {
            InitializeComponent();

            // Initialise the member variables
            this.mViewModel = new SensitivitySettingsViewModel(settingsModel);
            // The DataContext must be set before the initial error check so the bindings can
            // resolve.
            DataContext = this.mViewModel;
            SetValidationLimits();
            // Seeds IsError when the page is built; afterwards it is updated only when a combo box
            // selection changes.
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
            // The result depends only on the view model here, because CheckHasError always returns
            // false.
            return this.mViewModel.IsSettingValuesInError(out errorString) || CheckHasError();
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


        /// <summary>
        /// A change of PMT mode or custom calibration selection both refresh the legend and
        /// recompute the error flag.
        /// </summary>
        private void comboBoxPmtMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RefreshLegendAndCheckForErrors();
        }
        private void comboBoxCustomCalibration_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RefreshLegendAndCheckForErrors();
        }
        
        

        /// <summary>
        /// IsError is recomputed from CheckHasError alone, which on this page is always false.
        /// </summary>
        private void RefreshLegendAndCheckForErrors()
        {
            this.mViewModel.RefreshSettingsLegend();
            this.mViewModel.IsError = CheckHasError();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Checks to see if the user control has any error
        /// </summary>
        /// <returns>The result of the validation</returns>
        private bool CheckHasError()
        {
            return  false;
        }

        /// <summary>
        /// Set validation limit
        /// </summary>
        private void SetValidationLimits()
        {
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
