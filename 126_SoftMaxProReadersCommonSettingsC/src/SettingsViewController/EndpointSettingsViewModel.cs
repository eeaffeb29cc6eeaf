/*
 * Binds the endpoint integration time to a view. The property writes through to the
 * IEndpointSettings taken from the editor and refreshes the editor's summary. Validation checks
 * the time against the model's limits and flags the editor on failure.
 */
using System.Globalization;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.Utilities;
using SoftMaxPro.Readers.CommonSettingsComponents.Properties;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReadersSpecLResourceHelper;

namespace SoftMaxPro.Readers.CommonSettingsComponents.SettingsViewController
{
    public class EndpointSettingsViewModel : NotifyPropertyChanged
    {
        private readonly ISettingsEditorViewModel _mViewModel;
        private readonly IEndpointSettings _mSettings;
        private bool mIsError;
        #region Constructors
        /// <summary>
        /// The editor's TimeBasedSettings must implement IEndpointSettings for the properties below
        /// to work. The help topic is pushed to the editor as soon as the view model is built.
        /// </summary>
        public EndpointSettingsViewModel(ISettingsEditorViewModel model)
        {
            _mViewModel = model;
            _mSettings = _mViewModel.Settings.TimeBasedSettings as IEndpointSettings;
            _mViewModel.HelpParameterSuite = GetHelpInformation();
        }
        #endregion Constructors

        #region Properties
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
                _mViewModel.RefreshSettingsSummary();
            }
        }

        /// <summary>
        /// Both limits are returned as invariant-culture strings, presumably for display or input
        /// checks in the view.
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

        /// <summary>
        /// The range is inclusive at both ends. With limits 0.1 and 2, a value of exactly 2 passes
        /// and 2.01 fails. When the value passes, IsError is not reset.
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
            // The editor receives this tab's navigation name along with the flag, so its error
            // state refers to the endpoint timing page.
            set
            {
                mIsError = value;
                _mViewModel.ErrorNavigationObjectName = SettingsUI.EndpointSettingsUI.NavigationName;
                _mViewModel.IsError = mIsError;
            }
        }

        private ParameterSuite GetHelpInformation()
        {
            return ReadersSpecLResourceHelper.ResourceHelper.HelpParameterSuiteForSettingsTab("EndpointTimingTab", "_Timing");
        }

        #endregion Properties
    }
}
