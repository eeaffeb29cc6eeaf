/*
 * Edits the additional settings through a MoreSettingsViewModel built on the pane's settings model
 * and used as the DataContext. The settling time box uses a range validator whose minimum comes
 * from the view model. The control reports an error when either the view model or WPF validation
 * on that box reports one.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using SoftMaxPro.Readers.SettingsUI;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.View
{
    /// <summary>
    /// Interaction logic for ApeMoreSettingsUI.xaml
    /// </summary>
    public sealed partial class ApeMoreSettingsUI : ISettingsUserControl
    {
        private readonly MoreSettingsViewModel _mMoreSettingsViewModel;

        public ApeMoreSettingsUI()
        {
            InitializeComponent();
        }

        public ApeMoreSettingsUI(IMaxlineSettingsEditorViewModel settingsModel) : this()
        {
            _mMoreSettingsViewModel = new MoreSettingsViewModel(settingsModel);

            DataContext = _mMoreSettingsViewModel;
            // The minimum is set as text formatted in the current culture, so the validator's
            // value matches the format the user types.
            mSettlingTimeValidator.MinimumValue = _mMoreSettingsViewModel.MinimumSettlingTime.ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Pushing the current text through the binding runs the validation rules, so
        /// Validation.HasError is correct before the user edits anything.
        /// </summary>
        private void UpdateRangeValidators()
        {
            mTextSettlingTime.GetBindingExpression(TextBox.TextProperty).UpdateSource();
        }

        /// <summary>
        /// Marking the selection change handled stops it from bubbling on to parent elements.
        /// </summary>
        private void comboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            e.Handled = true;
        }

        public bool IsUserControlInErrorState(out string errorString)
        {
            return _mMoreSettingsViewModel.IsSettingValuesInError(out errorString) || Validation.GetHasError(mTextSettlingTime);
        }

        private void MoreSettingsUI_OnLoaded(object sender, RoutedEventArgs e)
        {
            UpdateRangeValidators();
        }

        private void mTextSettlingTime_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Copies the box's validation error into the view model's IsError, so listeners on the
            // view model see text errors as the user types.
            _mMoreSettingsViewModel.IsError = Validation.GetHasError(mTextSettlingTime);
        }

        public void Dispose()
        {
        }
    }
}
