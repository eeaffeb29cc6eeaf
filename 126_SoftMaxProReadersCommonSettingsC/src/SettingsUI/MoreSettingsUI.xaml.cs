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
    /// Interaction logic for MoreSettingsUI.xaml
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
        Justification = "This type is an aggregate class")]
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
        Justification = "This type is an aggregate class")]
    public sealed partial class MoreSettingsUI : UserControl, ISettingsUserControl, IDisposable
    {
        #region Members

        /// <summary>
        /// View model built from the settings model passed in; the control keeps it for its
        /// lifetime and it also serves as the DataContext for the bindings.
        /// </summary>
        private readonly MoreSettingsViewModel mViewModel;

        #endregion

        public static string NavigationName => Properties.Resources.NavigationMoreName;

        #region Constructor

        /// <summary>
        /// Class Constructor
        /// </summary>
        /// <param name="settingsModel">ISettingsEditorViewModel</param>
        public MoreSettingsUI(ISettingsEditorViewModel settingsModel)
        {
            InitializeComponent();

            // Initialise the member variables
            this.mViewModel = new MoreSettingsViewModel(settingsModel);
            // The DataContext must be set before the error check below, so the bound text box has
            // a value to validate when its state is read.
            DataContext = this.mViewModel;
            // Runs before the initial error check so any range limits set here are already in
            // place when the first validation result is read.
            SetValidationLimits();
            // Seeds IsError at construction; after this it is refreshed only by the change
            // handlers below.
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
            // The error is true when either the view model reports invalid values or the
            // dark-adapt delay box fails binding validation. The view model check comes first, so
            // errorString always comes from it.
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
        /// Handles the OnSelectionChanged event of the comboBoxAperture control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="SelectionChangedEventArgs" /> instance containing the event data.</param>
        private void comboBoxAperture_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
           RefreshLegendAndCheckForErrors();
        }
        
        /// <summary>
        /// Handles the TextChanged event of the DarkAdaptDelay control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.TextChangedEventArgs" /> instance containing the event data.</param>
        private void mDarkAdaptDelay_OnTextChanged(object sender, TextChangedEventArgs e)
        {
           RefreshLegendAndCheckForErrors();
        }

        /// <summary>
        /// Checked and Unchecked both push the new state to the view model before refreshing, so
        /// the legend reflects the current choice.
        /// </summary>
        private void mAppendToName_OnChecked(object sender, RoutedEventArgs e)
        {
            this.mViewModel.UpdateAppendBarcodeToFileName(true);
            RefreshLegendAndCheckForErrors();
        }

        private void mAppendToName_OnUnChecked(object sender, RoutedEventArgs e)
        {
            this.mViewModel.UpdateAppendBarcodeToFileName(false);
            RefreshLegendAndCheckForErrors();
        }

        /// <summary>
        /// The legend is refreshed first, then IsError is recomputed from the binding validation
        /// state only, not from the view model check.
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
            // Only the dark-adapt delay box carries a validation rule on this page, so it is the
            // only control checked.
            return Validation.GetHasError(this.mDarkAdaptDelay);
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
