/*
 * Hosts the time-resolved fluorescence settings editor: it builds its own view model from the
 * shared settings pane model, binds to it, and gives the start and end validators ranges read from
 * that view model. When a valid start time is chosen, the end validator receives the new start
 * value and the end binding is pushed again, so the end combo is revalidated against it. Every
 * selection change then sends the combined error state of both combos, together with the
 * time-resolved settings navigation name, back to the pane model.
 */
using System;
using System.Windows.Controls;

using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.ReadersCommon.Properties;

namespace SoftMaxPro.Readers.SettingsUI
{
    /// <summary>
    /// Interaction logic for MaxlineTimeResolvedSettingsUI.xaml
    /// </summary>
    public sealed partial class MaxlineTimeResolvedSettingsUI : UserControl, ISettingsUserControl, IDisposable
    {
        /// <summary>
        /// Child view model that supplies the time ranges and the selected start time; it is also
        /// this control's DataContext.
        /// </summary>
        private readonly MaxlineTimeResolvedSettingsViewModel timeResolvedSettingsViewModel;
        /// <summary>
        /// Shared pane model that receives IsError and the name that marks this control as the
        /// source of an error.
        /// </summary>
        private MaxlineSettingsPaneViewModel mViewModel;

        public MaxlineTimeResolvedSettingsUI(MaxlineSettingsPaneViewModel settingsModel)
        {
            // Start by initalizing the UI controls
            this.InitializeComponent();

            // Create the view model and set it as the data context for this class
            timeResolvedSettingsViewModel = new MaxlineTimeResolvedSettingsViewModel(settingsModel);
            mViewModel = settingsModel;

            // Must run after the view model is created, because every range is read from it.
            InitializeValidationValuesToValidators();

            // Set the DataContext view model
            this.DataContext = timeResolvedSettingsViewModel;
        }

        private void mComboEnd_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CheckForError();
            e.Handled = true;
        }

        private void mComboStart_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
           // We will only update the range of the time end whenever time start value is changed
            if (!Validation.GetHasError(mComboStart))
            {
                mTimeEndValidator.StartValue = timeResolvedSettingsViewModel.TimeStartSelectedItem;

                // Pushing the end combo's binding again reruns its validation against the updated
                // start value without the user touching the end combo.
                mComboEnd.GetBindingExpression(System.Windows.Controls.Primitives.Selector.SelectedValueProperty).UpdateSource();
            }
            
            CheckForError();
            e.Handled = true;
        }

        private void InitializeValidationValuesToValidators()
        {
            mTimeStartValidator.MinStartRange = timeResolvedSettingsViewModel.TimeStartFrom;
            mTimeStartValidator.MaxStartRange = timeResolvedSettingsViewModel.TimeStartTo;

            mTimeEndValidator.MinStopRange = timeResolvedSettingsViewModel.TimeEndFrom;
            mTimeEndValidator.MaxStopRange = timeResolvedSettingsViewModel.TimeEndTo;
            
            mTimeEndValidator.OverrideTooltipMessage = SoftMaxPro.ReadersCommon.Properties.Resources.StartEndTimeError;
        }

        private void CheckForError()
        {
            string errorString = string.Empty;
            mViewModel.ErrorNavigationObjectName = SoftMaxPro.ReadersCommon.Properties.Resources.TRFSettings;
            mViewModel.IsError = IsUserControlInErrorState(out errorString);
        }

        #region ISettingsUserControl Members

        public bool IsUserControlInErrorState(out string errorString)
        {
            // Init out variable
            errorString = string.Empty;
            // Only the two combos' validation flags decide the result; errorString is always
            // empty.
            return (Validation.GetHasError(mComboStart) || Validation.GetHasError(mComboEnd));
        } 

        #endregion

        public void Dispose()
        {
        }
    }
}
