/*
 * Edits fast-kinetic timing. Integration time and reads per well write through to the
 * IFastKineticSettings taken from the editor. After each change, a multi-line schedule text is
 * rebuilt from the current values and the model's minimum interval. A change to the integration
 * time notifies the editor through OnSettingsChanged, while a change to the reads per well only
 * refreshes the summary. Validation covers the integration time only.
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
    public class FastKineticSettingsViewModel : NotifyPropertyChanged
    {
        private readonly ISettingsEditorViewModel _mViewModel;
        private readonly IFastKineticSettings _mSettings;
        private string _mScheduleInformation;
        private bool mIsError;
        /// <summary>
        /// Windows line break used to join the lines of the schedule text.
        /// </summary>
        private readonly string _nextline = "\r\n";
        #region Constructors
        /// <summary>
        /// The schedule text is built once here, so the view shows it before any edit. Building it
        /// needs the settings cast to have succeeded.
        /// </summary>
        public FastKineticSettingsViewModel(ISettingsEditorViewModel model)
        {
            _mViewModel = model;
            _mSettings = _mViewModel.Settings.TimeBasedSettings as IFastKineticSettings;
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

        public string MinimumNumberReadsOfPerWell
        {
            get
            {
                return _mSettings.MinimumNumberOfReadsPerWell.ToString(CultureInfo.InvariantCulture);
            }
        }

        public string MaximumNumberReadsOfPerWell
        {
            get { return _mSettings.MaximumNumberOfReadsPerWell.ToString(CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// The schedule is rebuilt after the model is written, because the total time comes from
        /// GetMinimumInterval, which is read from the model.
        /// </summary>
        public double IntegrationTimeInSeconds
        {
            get
            {
                return _mSettings.IntegrateTimeInSeconds;
            }

            set
            {
                _mSettings.IntegrateTimeInSeconds = value;
                OnPropertyChanged("IntegrationTimeInSeconds");
                UpdateScheduleInformation();
                _mViewModel.OnSettingsChanged(this);
            }
        }

        public int NumberOfReadsPerWell
        {
            get
            {
                return _mSettings.NumberOfReadsPerWell;
            }

            // The reads-per-well range exposed above is not checked here or in validation; the
            // value is stored as given.
            set
            {
                _mSettings.NumberOfReadsPerWell = value;
                OnPropertyChanged("NumberOfReadsPerWell");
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
        /// Only the integration time is checked, inclusively against the model's limits. On
        /// success, IsError keeps its earlier value.
        /// </summary>
        public bool IsSettingValuesInError(out string errorString)
        {
            errorString = "";
            if ((_mSettings.IntegrateTimeInSeconds >= _mSettings.MinimumIntegrationTime) &&
                (_mSettings.IntegrateTimeInSeconds <= _mSettings.MaximumIntegrationTime))
            {
                return false;
            }

            errorString = Resources.IntegrationTimeError;
            IsError = true;
            return true;
        }
        public bool IsError
        {
            get { return mIsError; }
            set
            {
                mIsError = value;
                _mViewModel.ErrorNavigationObjectName = SettingsUI.FastKineticSettingsUI.NavigationName;
                _mViewModel.IsError = mIsError;
            }
        }

        /// <summary>
        /// The text is joined from three parts: the schedule label, the integration time with reads
        /// per well, and the total run time. The minimum interval is cast to int, so fractional
        /// seconds are dropped, and 12.9 becomes 12.
        /// </summary>
        private void UpdateScheduleInformation()
        {
            string integrationTimeString = string.Format(Resources.FastKineticScheduleFormat, IntegrationTimeInSeconds, NumberOfReadsPerWell);
            string totalTimeString =
                string.Format(Resources.KineticTotalTimeFormat,
                    GetRunTimeString((int)_mSettings.GetMinimumInterval()));
            ScheduleInformation = Resources.ScheduleLabel + _nextline + integrationTimeString + _nextline + totalTimeString;
        }

        /// <summary>
        /// Splits whole seconds into hours, minutes and seconds. For example, 3725 gives 3725/3600
        /// = 1 hour; then 3725%3600 = 125, so 125/60 = 2 minutes and 125%60 = 5 seconds.
        /// </summary>
        private string GetRunTimeString(int runTimeInSeconds)
        {
            return StringFormatter.FormatDateTimeStringForDisplay(
                new TimeSpan((runTimeInSeconds / 3600), (runTimeInSeconds % 3600) / 60, (runTimeInSeconds % 3600) % 60));
        }

        private ParameterSuite GetHelpInformation()
        {
            return ReadersSpecLResourceHelper.ResourceHelper.HelpParameterSuiteForSettingsTab("FastKineticTimingTab", "_Timing");
        }

        #endregion Properties
    }
}
