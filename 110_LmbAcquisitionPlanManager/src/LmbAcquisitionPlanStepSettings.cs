/*
 * Adapts a step's settings control to the acquisition-plan step interface and turns outside
 * property changes into this object's OnChanged event. The constructor subscribes to the optional
 * displayable setting, which forwards every change, and to the optional pane view model, which
 * forwards only two named properties. HasError asks the control for its error state when the
 * control implements ISettingsUserControl. PerformeAction lets a caller raise the delete or change
 * event by passing a reason string.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;
using AcquisitionPlanLib;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsUI;

namespace LmbAcquisitionPlanManager
{
    public sealed class LmbAcquisitionPlanStepSettings : IStepSettings
    {
        private readonly Control mControl;
        private readonly ISettingsUserControl _settingUserControl;

        public LmbAcquisitionPlanStepSettings(Control control, IStepSummary stepSummary, IDisplayableSetting displayableSetting = null, INotifyPropertyChanged pvmNotifyPropertyChanged = null, bool requiresReload = false)
        {
            mControl = control;
            // Null when the control does not implement ISettingsUserControl, in which case
            // HasError is always false.
            _settingUserControl = mControl as ISettingsUserControl;

            Summary = stepSummary;
            ChangesRequiresReload = requiresReload;

            if (displayableSetting != null)
            {
                displayableSetting.PropertyChanged += DisplayableSettingOnPropertyChanged;
            }
            if (pvmNotifyPropertyChanged != null)
            {
                pvmNotifyPropertyChanged.PropertyChanged += PaneViewModelNotifyPropertyChangedOnPropertyChanged;
            }
        }

        private void PaneViewModelNotifyPropertyChangedOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Only "IsError" and "SettingsSummary" changes are forwarded; any other pane property
            // change is ignored.
            if ((propertyChangedEventArgs.PropertyName.Equals("IsError") || propertyChangedEventArgs.PropertyName.Equals("SettingsSummary")))
            {
                OnChanged(this, null);
            }
        }

        private void DisplayableSettingOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            OnChanged(this, null);
        }

        #region Implementation of IStepSettings

        public Control GetSettingsControl()
        {
            return mControl;
        }

        public IStepSummary Summary { get; private set; }
        public bool ChangesRequiresReload { get; private set; }

        public bool HasError
        {
            get
            {
                string s;
                // The error text returned through the out parameter is discarded; only the boolean
                // state is reported.
                return _settingUserControl != null && _settingUserControl.IsUserControlInErrorState(out s);
            }
        }

        public void PerformeAction(string reason, IAcquisitionPlanStep step = null)
        {
            // Reasons are matched by exact, case-sensitive string; any other reason raises
            // nothing. A delete is reported with index 0.
            if (reason == "Delete" && OnDeleted != null)
            {
                OnDeleted(this, new StepAddedDeleteEventArgs(0));
            }
            if (reason == "Changed" && OnChanged != null)
            {
                OnChanged(this, null);
            }
        }

        /// <summary>
        /// Both events start with an empty handler, so they can be raised when no one has
        /// subscribed.
        /// </summary>
        public event EventHandler OnChanged = (b, e) => { };
        public event EventHandler<StepAddedDeleteEventArgs> OnDeleted = (b, e) => { };

        #endregion
    }
}
