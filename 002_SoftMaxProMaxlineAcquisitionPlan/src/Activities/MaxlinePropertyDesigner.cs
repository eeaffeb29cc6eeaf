/*
 * Shows one acquisition plan step's settings editor in a property designer and keeps the
 * designer's header, description and validation in step with it. The constructor subscribes to the
 * shared settings-pane view model, then wraps the step's settings control in a
 * MaxlineSettingsControlWrapper and computes the summary. The wrapper's ValidationState and
 * ValidationMessage flow one way into the designer's own properties. When the view model reports
 * SettingsSummary, the handler detaches itself, refreshes the header and description from the
 * step's settings, then reattaches.
 */
using System;
using System.Activities.Presentation.Validation;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Media;
using GALRARIX.Workflow.Presentation.Activities;
using AcquisitionPlanLib;
using SoftMaxPro.Readers.SettingsUI;
using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.Utilities;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.Activities
{
    internal class MaxlinePropertyDesigner : ThemedActivityPropertyDesigner, ISettingsUserControl, IDisposable
    {
        private readonly IAcquisitionPlanStep _step;
        private MaxlineSettingsControlWrapper _maxlineSettingsControlWrapper;

        /// <summary>
        /// Initialised with an empty delegate so OnValidationStateChanged can raise it without a
        /// null check.
        /// </summary>
        public event EventHandler<ValidationState> ValidationStateChanged = delegate { };

        /// <summary>
        /// Re-entry guard for SettingsEditPane_PropertyChanged. It is true only while that handler
        /// is running.
        /// </summary>
        private bool _inPropertyChangeHandler;
        private readonly IMaxlineSettingsEditorViewModel _settingsPaneViewModel;
        private readonly WeakEventReference<PropertyChangedEventArgs> _weakEventReference;

        public MaxlinePropertyDesigner(IAcquisitionPlanStep step, IMaxlineSettingsEditorViewModel settingsPaneViewModel)
        {
            _step = step;
            _settingsPaneViewModel = settingsPaneViewModel;
            // The same Handler instance is used for every += and -=, so detaching in the callback
            // removes exactly this subscription.
            _weakEventReference = new WeakEventReference<PropertyChangedEventArgs>(SettingsEditPane_PropertyChanged);
            _settingsPaneViewModel.PropertyChanged += _weakEventReference.Handler;

            Icon = new ImageBrush(_step.ButtonElement.Icon);
            InitializeContent(settingsPaneViewModel);
            UpdateSummary();
        }

        private void InitializeContent(IMaxlineSettingsEditorViewModel settingsPaneViewModel)
        {
            // If the step has no settings, or its settings give no control, no wrapper is built.
            // Content and the validation bindings then stay unset, and IsUserControlInErrorState
            // reports false.
            if (_step.GetSettings()?.GetSettingsControl() == null)
            {
                return;
            }

            _maxlineSettingsControlWrapper = new MaxlineSettingsControlWrapper(_step?.GetSettings(), settingsPaneViewModel);

            // OneWay, so the designer follows the wrapper's validation state and never writes back
            // to it.
            SetBinding(ValidationStateProperty, new Binding("ValidationState")
            {
                Source = _maxlineSettingsControlWrapper,
                Mode = BindingMode.OneWay
            });

            SetBinding(ValidationMessageProperty, new Binding("ValidationMessage")
            {
                Source = _maxlineSettingsControlWrapper,
                Mode = BindingMode.OneWay
            });

            Content = _maxlineSettingsControlWrapper;
        }


        /// <summary>
        /// Forwards each change of the bound ValidationState to ValidationStateChanged subscribers.
        /// </summary>
        protected override void OnValidationStateChanged()
        {
            ValidationStateChanged(this, ValidationState);
        }

        private void SettingsEditPane_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_inPropertyChangeHandler)
            {
                return;
            }
            _inPropertyChangeHandler = true;
            // Detached while the summary is refreshed so that notifications raised during the
            // update are not handled again. It is reattached before the guard is cleared.
            _settingsPaneViewModel.PropertyChanged -= _weakEventReference.Handler;

            // Only SettingsSummary triggers a refresh; every other property name is ignored.
            if (e.PropertyName.Equals("SettingsSummary"))
            {
                UpdateSummary();
            }

            _settingsPaneViewModel.PropertyChanged += _weakEventReference.Handler;
            _inPropertyChangeHandler = false;
        }

        private void UpdateSummary()
        {
            // When the settings or their summary are null, Header and Description become null.
            Header = _step.GetSettings()?.Summary?.Header;
            Description = _step.GetSettings()?.Summary?.ShortSummary();
        }

        public bool IsUserControlInErrorState(out string errorString)
        {
            // Defaults to empty. When a wrapper exists, its own out value replaces this.
            errorString = string.Empty;
            return _maxlineSettingsControlWrapper != null && _maxlineSettingsControlWrapper.IsUserControlInErrorState(out errorString);
        }

        public void Dispose()
        {
        }
    }
}
