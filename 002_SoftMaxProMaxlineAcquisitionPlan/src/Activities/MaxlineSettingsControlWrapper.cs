/*
 * Shows the settings control supplied by the step settings as this control's content, and mirrors
 * that control's error state into two dependency properties, ValidationState and
 * ValidationMessage. The inner control is fetched when the wrapper loads, or again during a
 * validation pass if it is missing or reports an error while the wrapper is hidden. Changes to
 * IsError or SettingsSummary on the pane view model trigger a new validation pass. During each
 * pass the view-model handler is detached, so property changes raised while querying or rebuilding
 * the inner control cannot re-enter the pass. Callers reading IsUserControlInErrorState always
 * trigger a fresh pass before getting the result.
 */
using System;
using System.Activities.Presentation;
using System.Activities.Presentation.Validation;
using System.ComponentModel;
using System.Windows;
using GALRARIX.Workflow.Presentation;
using GALRARIX.Workflow.Presentation.Properties;
using GALRARIX.Workflow.Presentation.ViewModels;
using SoftMaxPro.Readers.SettingsUI;
using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.Utilities;
using AcquisitionPlanLib;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.Activities
{
	/// <summary>
	/// UI Helper Wf Control for Maxline Wavelength Edit control.
	/// Could be used for automixSettings and further.
	/// </summary>
	public class MaxlineSettingsControlWrapper : System.Windows.Controls.ContentControl, ISettingsUserControl
	{
		/// <summary>
		/// The same Handler instance from _weakEventReference is used for every later -= and +=, so
		/// the field must keep it for removal to match the subscription.
		/// </summary>
		public MaxlineSettingsControlWrapper(AcquisitionPlanLib.IStepSettings settingsWrapper, IMaxlineSettingsEditorViewModel settingsPaneViewModel)
		{
			_settingsWrapper = settingsWrapper;
			_settingsPaneViewModel = settingsPaneViewModel;

			_weakEventReference = new WeakEventReference<PropertyChangedEventArgs>(SettingsEditPane_PropertyChanged);
			_settingsPaneViewModel.PropertyChanged += _weakEventReference.Handler;
			Loaded += OnLoaded;
		}

		/// <summary>
		/// The content is rebuilt unless a control exists, ValidationState is not Valid and the
		/// last check reported an error; a control already showing an error is kept as it is.
		/// </summary>
		private void OnLoaded(object sender, RoutedEventArgs args)
		{
			if (_maxlineSettingsUI == null || (ValidationState == ValidationState.Valid) || !_lastIsErrorCheckResult)
			{
				InitializeSettingsUI();
				UpdateValidation();
			}
		}

		/// <summary>
		/// If _settingsWrapper is null, or its control does not implement ISettingsUserControl,
		/// _maxlineSettingsUI becomes null and Content is cleared; the flag blocks re-entry while
		/// the control is being fetched.
		/// </summary>
		private void InitializeSettingsUI()
		{
			if (_initializingSettingsUI)
			{
				return;
			}
			_initializingSettingsUI = true;
			var settingsControl =_settingsWrapper?.GetSettingsControl();

			_maxlineSettingsUI = settingsControl as ISettingsUserControl;
			Content = _maxlineSettingsUI;
			_initializingSettingsUI = false;
		}

		public ValidationState ValidationState {
			get
			{
				return (ValidationState)GetValue(ValidationStateProperty);
			}
			set
			{
				SetValue(ValidationStateProperty, value);
			}
		}

		public string ValidationMessage {
			get
			{
				return (string)GetValue(ValidationMessageProperty);
			}
			set
			{
				SetValue(ValidationMessageProperty, value);
			}
		}

		/// <summary>
		/// Defaults are Valid and an empty message, so a wrapper that was never validated reports
		/// no error.
		/// </summary>
		public static readonly DependencyProperty ValidationStateProperty = DependencyProperty.Register("ValidationState",
		typeof(ValidationState), typeof(MaxlineSettingsControlWrapper), new PropertyMetadata(ValidationState.Valid));

		public static readonly DependencyProperty ValidationMessageProperty = DependencyProperty.Register("ValidationMessage",
			typeof(string), typeof(MaxlineSettingsControlWrapper), new PropertyMetadata(String.Empty));

		private readonly AcquisitionPlanLib.IStepSettings _settingsWrapper;
		private ISettingsUserControl _maxlineSettingsUI;
		/// <summary>
		/// Holds the outcome of the last check in UpdateValidation; OnLoaded reads it to decide
		/// whether to rebuild the content.
		/// </summary>
		private bool _lastIsErrorCheckResult;
		private bool _initializingSettingsUI;
		private bool _inPropertyChangeHandler;
		private readonly IMaxlineSettingsEditorViewModel _settingsPaneViewModel;
		private readonly WeakEventReference<PropertyChangedEventArgs> _weakEventReference;

		/// <summary>
		/// The flag and the detach guard against this handler running again for events raised while
		/// validation updates; all other property names are ignored.
		/// </summary>
		private void SettingsEditPane_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (_inPropertyChangeHandler)
			{
				return;
			}
			_inPropertyChangeHandler = true;
			_settingsPaneViewModel.PropertyChanged -= _weakEventReference.Handler;
			if (e.PropertyName.Equals("IsError") || e.PropertyName.Equals("SettingsSummary"))
			{
				UpdateValidation();
			}
			_settingsPaneViewModel.PropertyChanged += _weakEventReference.Handler;
			_inPropertyChangeHandler = false;
		}

		/// <summary>
		/// The first query only decides whether to rebuild the inner control; the second query,
		/// after any rebuild, produces the stored result. For example, an error whose message is
		/// blank or whitespace gets the standard replacement text, while a valid result sets an
		/// empty message.
		/// </summary>
		private void UpdateValidation()
		{
			_settingsPaneViewModel.PropertyChanged -= _weakEventReference.Handler;
			bool isUserControlInErrorState = false;
			string localizedSettingsErrorMessage;
			if (_maxlineSettingsUI != null)
			{
				isUserControlInErrorState = _maxlineSettingsUI.IsUserControlInErrorState(out localizedSettingsErrorMessage);
			}
			if (_maxlineSettingsUI == null || (isUserControlInErrorState && !IsVisible))
			{
				InitializeSettingsUI();
			}
			if (_maxlineSettingsUI != null)
			{
				var isErrorState = _maxlineSettingsUI.IsUserControlInErrorState(out localizedSettingsErrorMessage);
				_lastIsErrorCheckResult = isErrorState;
				ValidationState = isErrorState ? ValidationState.Error : ValidationState.Valid;
				localizedSettingsErrorMessage = string.IsNullOrEmpty(localizedSettingsErrorMessage.Trim()) ? GALRARIX.Workflow.Presentation.Properties.Resources.WF4StandardErrorMessageReplacementText : localizedSettingsErrorMessage;
				ValidationMessage = isErrorState ? localizedSettingsErrorMessage : string.Empty;
			}
			_settingsPaneViewModel.PropertyChanged += _weakEventReference.Handler;
		}

		#region ISettingsUserControl implementation
		/// <summary>
		/// Any ValidationState other than Valid counts as an error, and errorString is the message
		/// that this pass has just set.
		/// </summary>
		public bool IsUserControlInErrorState(out string errorString)
		{
			UpdateValidation();
			errorString = ValidationMessage;
			return ValidationState != ValidationState.Valid;
		}

		#endregion

		public void Dispose()
		{
		}
	}
}
