/*
 * Edits kinetic timing. The integration time writes through to the IKineticSettings taken from the
 * editor and refreshes the editor's summary. A schedule text is kept current from the integration
 * time, the number of time samples and the interval between them. Validation first requires more
 * than one time sample and then checks the integration time against the model's limits.
 */
using System;
using System.Globalization;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.Utilities;
using SoftMaxPro.Readers.CommonSettingsComponents.Properties;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReadersSpecLResourceHelper;

namespace SoftMaxPro.Readers.CommonSettingsComponents.SettingsViewController
{
    public class KineticSettingsViewModel : NotifyPropertyChanged
    {
        private readonly ISettingsEditorViewModel _mViewModel;
        private readonly IKineticSettings _mSettings;
        private string _mScheduleInformation;
        private bool mIsError;
        private readonly string _nextline = "\r\n";
        #region Constructors
        /// <summary>
        /// The schedule is built in the constructor so it is shown before any edit. This requires
        /// TimeBasedSettings to implement IKineticSettings.
        /// </summary>
        public KineticSettingsViewModel(ISettingsEditorViewModel model)
        {
            _mViewModel = model;
            _mSettings = _mViewModel.Settings.TimeBasedSettings as IKineticSettings;
            _mViewModel.HelpParameterSuite = GetHelpInformation();
            UpdateScheduleInformation();
        }
        #endregion Constructors

        #region Properties
        public string MinimumIntegrationTime
        {
            get
            {
                return _mSettings.MinimumIntegrationTime.ToString(CultureInfo.InvariantCulture);
            }
        }

        public string MaximumIntegrationTime
        {
            get { return _mSettings.MaximumIntegrationTime.ToString(CultureInfo.InvariantCulture); }
        }

        public double IntegrationTimeInSeconds
        {
            get
            {
                return _mSettings.IntegrateTimeInSeconds;
            }

            // Only the integration time is edited here. The sample count and interval that also
            // feed the schedule are read from the model each time the text is rebuilt.
            set
            {
                _mSettings.IntegrateTimeInSeconds = value;
                OnPropertyChanged("IntegrationTimeInSeconds");
                UpdateScheduleInformation();
                _mViewModel.RefreshSettingsSummary();
            }
        }

        public string ScheduleInformation
        {
            get
            {
                return _mScheduleInformation;
            }

            set
            {
                _mScheduleInformation = value;
                OnPropertyChanged("ScheduleInformation");
            }
        }

        /// <summary>
        /// The sample count is checked before the time range, so a single-sample setup reports the
        /// too-few-reads message even when the time is also out of range. That branch returns
        /// through errorString only and does not set IsError.
        /// </summary>
        public bool IsSettingValuesInError(out string errorString)
        {
            errorString = "";
            if (_mSettings.NumberOfTimeSamples <= 1)
            {
                errorString = Resources.TooFewKineticReads;
                return true;
            }
            if (!((_mSettings.IntegrateTimeInSeconds >= _mSettings.MinimumIntegrationTime) &&
                (_mSettings.IntegrateTimeInSeconds <= _mSettings.MaximumIntegrationTime)))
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
            set
            {
                mIsError = value;
                _mViewModel.ErrorNavigationObjectName = SettingsUI.KineticSettingsUI.NavigationName;
                _mViewModel.IsError = mIsError;
            }
        }

        /// <summary>
        /// The total time spans the gaps between samples, not the samples themselves. For example,
        /// 10 samples 30 seconds apart give (10-1)*30 = 270 seconds, shown as 0 h 4 min 30 s. Both
        /// the interval and the total are cast to int before formatting, so fractions of a second
        /// are dropped.
        /// </summary>
        private void UpdateScheduleInformation()
        {
            string integrationTimeString = string.Format(Resources.KineticScheduleFormat, IntegrationTimeInSeconds);
            string timeIntervalString = string.Format(Resources.KineticTimeFormat,
                _mSettings.NumberOfTimeSamples,
                GetTimeString((int)_mSettings.TimeIntervalInSeconds));
            string totalTimeString =
                string.Format(Resources.KineticTotalTimeFormat,
                    GetTimeString((int)((_mSettings.NumberOfTimeSamples - 1) * _mSettings.TimeIntervalInSeconds)));
            ScheduleInformation = Resources.ScheduleLabel + _nextline + integrationTimeString + _nextline + timeIntervalString + _nextline + totalTimeString;
        }

        /// <summary>
        /// Same split as elsewhere: 270 gives 0 hours, 270/60 = 4 minutes and 270%60 = 30 seconds.
        /// </summary>
        private string GetTimeString(int timeInSeconds)
        {
            return StringFormatter.FormatDateTimeStringForDisplay(
                new TimeSpan((timeInSeconds / 3600), (timeInSeconds % 3600) / 60, (timeInSeconds % 3600) % 60));
        }

        private ParameterSuite GetHelpInformation()
        {
            return ReadersSpecLResourceHelper.ResourceHelper.HelpParameterSuiteForSettingsTab("KineticTimingTab", "_Timing");
        }
        #endregion Properties
    }
}
