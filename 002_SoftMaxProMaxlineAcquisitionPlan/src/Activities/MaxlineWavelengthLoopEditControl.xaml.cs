/*
 * Hosts the wavelength settings, through a MaxlineSettingsControlWrapper placed in
 * WavelengthSettingsContainer, and binds the read-order check box to the workflow view model.
 * Error checks are passed on to the wrapper.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Interop;
using SoftMaxPro.Readers.SettingsUI;
using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Activities.Root;
using AcquisitionPlanLib;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.Activities
{
	/// <summary>
	/// Interaction logic for MaxlineWavelengthLoopEditControl.xaml
	/// </summary>
	public partial class MaxlineWavelengthLoopEditControl : ISettingsUserControl
	{
		private readonly IMaxlineSettingsEditorViewModel _maxlineSettingsPaneViewModel;
		private ISettingsUserControl _settingsUserControl;
		private readonly MaxlineSettingsWorkFlowViewModel _maxlineSettingsWorkflowViewModel;
		private readonly AcquisitionPlanLib.IStepSettings _stepSettings;

		public MaxlineWavelengthLoopEditControl(MaxlineSettingsWorkFlowViewModel maxlineSettingsWorkflowViewModel, AcquisitionPlanLib.IStepSettings settingsWrapper, IMaxlineSettingsEditorViewModel maxlineSettingsPaneViewModel)
		{
			_stepSettings = settingsWrapper;
			_maxlineSettingsWorkflowViewModel = maxlineSettingsWorkflowViewModel;
			_maxlineSettingsPaneViewModel = maxlineSettingsPaneViewModel;

			// InitializeComponent must run first, because the two set-up calls use the named
			// elements that the XAML creates.
			this.InitializeComponent();
			InitializeWavelengthSettingsControl();
			InitializeReadOrderSelectionControl();
		}

		private void InitializeReadOrderSelectionControl()
		{
			// TwoWay writes the user's check back to IsWavelengthReadOrder; visibility only
			// follows IsReadOrderSwitchVisible.
			WavelgthPriorityCheckBox.SetBinding(CheckBox.IsCheckedProperty, new Binding("IsWavelengthReadOrder")
			{
				Source = _maxlineSettingsWorkflowViewModel,
				Mode = BindingMode.TwoWay
			});
			WavelgthPriorityCheckBox.SetBinding(CheckBox.VisibilityProperty, new Binding("IsReadOrderSwitchVisible")
			{
				Source = _maxlineSettingsWorkflowViewModel,
				Mode = BindingMode.OneWay
			});
		}

		private void InitializeWavelengthSettingsControl()
		{
			_settingsUserControl = new MaxlineSettingsControlWrapper(_stepSettings, _maxlineSettingsPaneViewModel);
			WavelengthSettingsContainer.Content = _settingsUserControl;
		}

		/// <summary>
		/// With no inner control, the method returns false and errorString stays empty; otherwise
		/// both the result and the string come from the wrapper.
		/// </summary>
		public bool IsUserControlInErrorState(out string errorString)
		{
			errorString = string.Empty;
			return _settingsUserControl != null && _settingsUserControl.IsUserControlInErrorState(out errorString);
		}

		public void Dispose()
		{
		}
	}
}
