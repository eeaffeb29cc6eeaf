/*
 * This is the code-behind for the time-resolved settings control. The constructor builds a view
 * model from the pane's view model, sets the two combo validators' ranges from static view-model
 * bounds, and then binds. Selection events from the combos are stopped here. The error state is
 * reported from WPF validation on both combos.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.Readers.SettingsUI
{
    /// <summary>
    /// Interaction logic for MaxlineM5TimeResolvedSettingsUI.xaml
    /// </summary>
    public sealed partial class MaxlineM5TimeResolvedSettingsUI : UserControl, ISettingsUserControl
    {
        #region Member Variables

        private readonly MaxlineM5TimeResolvedSettingsViewModel m5TimeResolvedSettingsViewModel;

        #endregion

        #region Events

        #endregion

        #region Ctor

        public MaxlineM5TimeResolvedSettingsUI(MaxlineSettingsPaneViewModel settingsModel)
        {
            InitializeComponent();
            m5TimeResolvedSettingsViewModel = new MaxlineM5TimeResolvedSettingsViewModel(settingsModel);
            InitializeValidationValuesToValidators();
            // DataContext is assigned last, so the validator ranges are already set when bindings
            // first supply values.
            DataContext = m5TimeResolvedSettingsViewModel;
        }


        #endregion

        #region Event Handlers

        private void mComboIntegrationTime_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Like the delay handler, this stops the event from reaching parent elements.
            e.Handled = true;
        }

        private void mComboDelayTime_SelectionChanged(object sender, SelectionChangedEventArgs e)
        { 
            // Handling the event here to prevent bubbling
            e.Handled = true;
        } 
        #endregion

        #region Private Methods

        private void InitializeValidationValuesToValidators()
        { 
            // Start Delay Time Range
            mDelayTimeValidator.MinStartRange = MaxlineM5TimeResolvedSettingsViewModel.DelayTimeFrom;
            // The delay validator uses the start-range properties, while the integration validator
            // uses the stop-range properties.
            mDelayTimeValidator.MaxStartRange = MaxlineM5TimeResolvedSettingsViewModel.DelayTimeTo;
 
            // Integration Time Stop Time Range
            mIntegrationTimeValidator.MinStopRange = MaxlineM5TimeResolvedSettingsViewModel.IntegrationTimeFrom;
            mIntegrationTimeValidator.MaxStopRange = MaxlineM5TimeResolvedSettingsViewModel.IntegrationTimeTo;
        }

        #endregion

        #region ISettingsUserControl Methods
        public bool IsUserControlInErrorState(out string errorString)
        {
            errorString = string.Empty;
            // errorString is always empty; the result is true when either combo has a validation
            // error.
            return ((Validation.GetHasError(mComboDelayTime)) || (Validation.GetHasError(mComboIntegrationTime)));
        }

        public void Dispose()
        {

        }

        #endregion
    }
}
