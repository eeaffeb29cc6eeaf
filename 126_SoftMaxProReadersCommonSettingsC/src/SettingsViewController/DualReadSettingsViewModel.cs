/*
 * Presents dual-read timing settings to a WPF view. Each bindable property reads or writes
 * straight through to the IDualReadSettings taken from the editor, raises change notifications
 * and, for time values, asks the editor to refresh its summary. A flag decides whether the
 * pre-read integration time is edited on its own or follows the main integration time. The same
 * flag also switches the label text and the visibility of the pre-read field. Validation checks
 * both times against the model's limits and reports a failure to the editor through IsError.
 */
using System.Globalization;
using System.Windows;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.Utilities;
using SoftMaxPro.Readers.CommonSettingsComponents.Properties;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReadersSpecLResourceHelper;

namespace SoftMaxPro.Readers.CommonSettingsComponents.SettingsViewController
{
    public class DualReadSettingsViewModel : NotifyPropertyChanged
    {
        private readonly ISettingsEditorViewModel _mViewModel;
        private readonly IDualReadSettings _mSettings;
        private string _mIntegrateTimeLabel;
        private Visibility _mIsPReadTimeVisible;
        private bool mIsError;
        #region Constructors
        /// <summary>
        /// The editor's TimeBasedSettings must implement IDualReadSettings, because the model is
        /// read right away. Assigning the flag to itself runs the property setter, so the label and
        /// the pre-read visibility match the stored value from the start.
        /// </summary>
        public DualReadSettingsViewModel(ISettingsEditorViewModel model)
        {
            _mViewModel = model;
            _mSettings = _mViewModel.Settings.TimeBasedSettings as IDualReadSettings;
            _mViewModel.HelpParameterSuite = GetHelpInformation();
            UseDifferentPreIntegrationTime = _mSettings.UseDifferentPreIntegrationTime;
        }

        #endregion Constructors

        #region Properties
        /// <summary>
        /// The limits are formatted with the invariant culture, so 0.5 shows as "0.5" on every
        /// locale.
        /// </summary>
        public string MinimumIntegrationTime
        {
            get
            {
              return _mSettings.MinimumIntegrationTime.ToString(CultureInfo.InvariantCulture);
            }
        }

        public string MaximumIntegrationTime
        {
            get 
            { 
                return _mSettings.MaximumIntegrationTime.ToString(CultureInfo.InvariantCulture);
            }
        }

        public string IntegrateTimeLabel
        {
            get
            {
                return _mIntegrateTimeLabel;
            }

            set
            {
                _mIntegrateTimeLabel = value;
                OnPropertyChanged("IntegrateTimeLabel");
            }
        }

        public bool UseDifferentPreIntegrationTime
        {
            get
            {
                return _mSettings.UseDifferentPreIntegrationTime;
            }

            // The label is chosen from the model after the write, so it always reflects the new
            // value. The pre-read value is re-announced so a field that was hidden picks up the
            // current number when it becomes visible.
            set
            {
                _mSettings.UseDifferentPreIntegrationTime = value;
                OnPropertyChanged("UseDifferentPreIntegrationTime");
                IntegrateTimeLabel = UseDifferentPreIntegrationTime
                                   ? Resources.MReadIntegrateTimeLabel
                                   : Resources.DualIntegrateTimeLabel;

                IsPReadTimeVisible = value ? Visibility.Visible : Visibility.Collapsed;
                OnPropertyChanged("PReadIntegrateTimeInSeconds");
            }
        }

        public double PReadIntegrateTimeInSeconds
        {
            get
            {
                return _mSettings.PreIntegrateTimeInSeconds;
             }

            set
            {
                _mSettings.PreIntegrateTimeInSeconds = value;
                OnPropertyChanged("PReadIntegrateTimeInSeconds");
                _mViewModel.RefreshSettingsSummary();
            }
        }

        public double IntegrationTimeInSeconds
        {
            get
            {
                return _mSettings.IntegrateTimeInSeconds;
            }

            // The summary is refreshed before the mirroring step below, and the return leaves the
            // pre-read time untouched when it is edited separately. With the flag off, setting 0.5
            // stores 0.5 as both the integration time and the pre-integration time.
            set
            {
                _mSettings.IntegrateTimeInSeconds = value;
                OnPropertyChanged("IntegrationTimeInSeconds");
                _mViewModel.RefreshSettingsSummary();
                if (UseDifferentPreIntegrationTime)
                {
                    return;
                }

                _mSettings.PreIntegrateTimeInSeconds = value;
                OnPropertyChanged("PReadIntegrateTimeInSeconds");
            }
        }

        public Visibility IsPReadTimeVisible
        {
            get
            {
                return _mIsPReadTimeVisible;
            }

            set
            {
                _mIsPReadTimeVisible = value;
                OnPropertyChanged("IsPReadTimeVisible");
            }
        }


        /// <summary>
        /// Both times must lie inside the inclusive range. For example, with limits 0.1 and 2, a
        /// pre-read time of 0 fails even when the main time is 1. On success, IsError is left as it
        /// is.
        /// </summary>
        public bool IsSettingValuesInError(out string errorString)
        {
            errorString = "";
            if (_mSettings.IntegrateTimeInSeconds < _mSettings.MinimumIntegrationTime ||
                _mSettings.IntegrateTimeInSeconds > _mSettings.MaximumIntegrationTime || _mSettings.PreIntegrateTimeInSeconds < _mSettings.MinimumIntegrationTime || _mSettings.PreIntegrateTimeInSeconds > _mSettings.MaximumIntegrationTime)
            {
                errorString = Resources.IntegrationTimeError;
                IsError = true;
                return true;
            }
            return false;
        }

        public bool IsError
        {
            get { return mIsError; }
            // Besides storing the flag, the setter points the editor at this tab's navigation name
            // and copies the flag to the editor, so the editor can lead the user to the failing
            // tab.
            set
            {
                mIsError = value;
                _mViewModel.ErrorNavigationObjectName = SettingsUI.DualReadSettingsUI.NavigationName;
                _mViewModel.IsError = mIsError;
            }
        }

        private ParameterSuite GetHelpInformation()
        {
            return ReadersSpecLResourceHelper.ResourceHelper.HelpParameterSuiteForSettingsTab("DualReadTimingTab", "_Timing");
        }

        #endregion Properties
    }
}
