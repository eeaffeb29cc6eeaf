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
    /// Interaction logic for AutomixSettingsUI.xaml
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
        Justification = "This type is an aggregate class")]
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
        Justification = "This type is an aggregate class")]
    public sealed partial class AutomixSettingsUI : UserControl, ISettingsUserControl, IDisposable
    {
        #region Members

        private readonly AutomixSettingsViewModel mViewModel;

        #endregion

        public static string NavigationName => Properties.Resources.NavigationAutomixName;

        #region Constructor

        /// <summary>
        /// Class Constructor
        /// </summary>
        /// <param name="settingsModel">ISettingsEditorViewModel</param>
        public AutomixSettingsUI(ISettingsEditorViewModel settingsModel)
        {
            InitializeComponent();

            // Initialise the member variables
            this.mViewModel = new AutomixSettingsViewModel(settingsModel);
            DataContext = this.mViewModel;
            // The range limits must be applied before the initial error check so the validators
            // test against them.
            SetValidationLimits();
            // Seeds IsError at construction; later updates come from the text, checkbox and combo
            // box handlers.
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

        private void mTextMixDiameter_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            RefreshLegendAndCheckForErrors();
        }

        private void mTextMixSpeed_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            RefreshLegendAndCheckForErrors();
        }

        private void mTextMixDuration_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            RefreshLegendAndCheckForErrors();
        }

        /// <summary>
        /// Wired to both Checked and Unchecked in the XAML, so toggling either way refreshes the
        /// legend and error state.
        /// </summary>
        private void mShakeBetweenKineticReads_Checked(object sender, RoutedEventArgs e)
        {
            RefreshLegendAndCheckForErrors();
        }

        private void mShakeBeforeRead_Checked(object sender, RoutedEventArgs e)
        {
            RefreshLegendAndCheckForErrors();
        }


        private void comboBoxMixType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RefreshLegendAndCheckForErrors();
        }
        
        

        /// <summary>
        /// The legend is refreshed before IsError is recomputed; only binding validation feeds
        /// IsError here.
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
            // Mix duration and mix speed are always validated.
            bool hasError = Validation.GetHasError(this.mTextMixDuration) || Validation.GetHasError(this.mTextMixSpeed);
            // The diameter box's validation is counted only while the diameter is enabled, so a
            // stale error on a disabled box does not block the page.
            if (this.mViewModel.IsMixDiameterEnabled)
            {
                hasError = hasError || Validation.GetHasError(this.mTextMixDiameter);
            }
            return hasError;
        }

        /// <summary>
        /// Set validation limit
        /// </summary>
        private void SetValidationLimits()
        {
            // Each validator takes its limits from the view model. Values outside [Minimum,
            // Maximum] fail binding validation.
            this.mMixDurationValidator.MinimumValue = this.mViewModel.MinimumMixDuration;
            this.mMixDurationValidator.MaximumValue = this.mViewModel.MaximumMixDuration;
            this.mMixSpeedValidator.MinimumValue = this.mViewModel.MinimumMixSpeed;
            this.mMixSpeedValidator.MaximumValue = this.mViewModel.MaximumMixSpeed;
            this.mMixDiameterValidator.MinimumValue = this.mViewModel.MinimumMixDiameter;
            this.mMixDiameterValidator.MaximumValue = this.mViewModel.MaximumMixDiameter;
          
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
