namespace SoftMaxPro.Readers.SettingsUI
{
    using System.Globalization;
    using System.Windows;
    using System.Windows.Controls;

    using GALRARIX.SoftMaxPro.CommonWpfLibrary;

    using SoftMaxPro.Readers.SettingsViewController;

    public sealed partial class MoreSettingsUI : ISettingsUserControl
    {
        #region Constructors and Destructors

        /// <summary>
        /// To make XAML designer happy
        /// </summary>
        public MoreSettingsUI()
        {
            this.InitializeComponent();
        }

        public MoreSettingsUI(MaxlineSettingsPaneViewModel settingsModel)
        {
            this.InitializeComponent();
            this.mMoreSettingsViewModel = new MoreSettingsViewModel(settingsModel);
            this.DataContext = this.mMoreSettingsViewModel;

            // The validator's lower bound comes from the view model, so it can only be set after
            // the view model exists; it is formatted in the current culture to match how the text
            // box text is parsed.
            this.mSettlingTimeValidator.MinimumValue =
                this.mMoreSettingsViewModel.MinimumSettlingTime.ToString(CultureInfo.CurrentCulture);
        }

        #endregion

        #region Members

        MoreSettingsViewModel mMoreSettingsViewModel;

        #endregion

        #region Methods

        private void UpdateRangeValidators()
        {
            // Pushing the current text back through the binding reruns the validation rule with
            // the bound just set, so an out-of-range value shows as an error before the user edits
            // anything.
            this.mTextSettlingTime.GetBindingExpression(TextBox.TextProperty).UpdateSource();
        }

        /// <summary>
        /// To handle the event when the selection is changed 
        /// in a ComboBox
        /// </summary>
        /// <param name="sender">
        /// Event source
        /// </param>
        /// <param name="e">
        /// The <see cref="T:System.Windows.Controls.SelectionChangedEventArgs"/> instance containing the event data.
        /// </param>
        private void comboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// To handle the event when the selection is changed 
        /// in the read order ComboBox
        /// </summary>
        /// <param name="sender">
        /// event source 
        /// </param>
        /// <param name="e">
        /// The <see cref="T:System.Windows.Controls.SelectionChangedEventArgs"/> instance containing the event data.
        /// </param>
        private void comboBoxReadOrder_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// The panel is in error if either the view model rejects its values or the settling time
        /// text box currently fails its binding validation.
        /// </summary>
        bool ISettingsUserControl.IsUserControlInErrorState(out string errorString)
        {


            return this.mMoreSettingsViewModel.IsSettingValuesInError(out errorString) ||
                Validation.GetHasError(this.mTextSettlingTime);
        }

        /// <summary>
        /// Make sure we've finished updating all our range validators with the dynamic values before the user
        /// starts interacting with us
        /// </summary>
        private void MoreSettingsUI_OnLoaded(object sender, RoutedEventArgs e)
        {
            this.UpdateRangeValidators();
        }

        private void mTextSettlingTime_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Validation has already run when this fires, because the binding updates on every
            // property change, so the error flag reflects the new text.
            this.mMoreSettingsViewModel.IsError = Validation.GetHasError(this.mTextSettlingTime);
        }

        public void Dispose()
        {
            
        }

        #endregion

    }
}
