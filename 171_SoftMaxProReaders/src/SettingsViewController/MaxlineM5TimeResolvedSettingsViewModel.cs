/*
 * Binds the M5 time-resolved delay and integration times to a WPF settings pane. The constructor
 * takes the time-resolved settings from the pane's wavelength settings, choosing the wavelength
 * settings type by read type, and hands the tab's help suite to the pane. Each setter writes
 * through to those settings, then has the pane refresh its summary and recheck timing before
 * raising change notification.
 */
using System.Collections.ObjectModel;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.Utilities;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers.SettingsModel;

namespace SoftMaxPro.Readers.SettingsViewController
{
    public class MaxlineM5TimeResolvedSettingsViewModel : NotifyPropertyChanged 
    {
        private readonly MaxlineM5TimeResolvedSettings mSettings;
        private ParameterSuite mHelpInformationParameterSuite;
        private MaxlineSettingsPaneViewModel mViewModel;

        public MaxlineM5TimeResolvedSettingsViewModel(MaxlineSettingsPaneViewModel settingsModel)
        {
            mViewModel = settingsModel;
            if(mViewModel.Settings.ReadType == ReadType.Spectrum)
            {
                // Spectrum reads keep their time-resolved settings under the spectrum wavelength
                // settings type. The direct cast throws if the pane holds another type, and the as
                // cast leaves mSettings null when the settings are not M5 ones.
                mSettings = ((MaxlineTimeResolvedSpectrumWavelengthSettings) settingsModel.Settings.WavelengthSettings).TimeResolvedSettings as MaxlineM5TimeResolvedSettings;
            }
            else
            {
                mSettings = ((MaxlineTimeResolvedWavelengthSettings) settingsModel.Settings.WavelengthSettings).TimeResolvedSettings as MaxlineM5TimeResolvedSettings;
            }

            HelpInformationParameterSuite = GetHelpInformation();
        }

        /// <summary>
        /// Write-only: storing the suite also pushes it to the pane, which is how the pane comes to
        /// show time-resolved help.
        /// </summary>
        private ParameterSuite HelpInformationParameterSuite
        {
            set
            {
                mHelpInformationParameterSuite = value;
                mViewModel.HelpParameterSuite = mHelpInformationParameterSuite;
            }
        }

        #region VIEW PROPERTIES (i.e. BINDING)

        /// <summary>
        /// Static pass-throughs of the allowed ranges, shared by every instance.
        /// </summary>
        public static int DelayTimeFrom
        {
            get { return MaxlineM5TimeResolvedSettings.DelayFrom; }
        }

        public static int DelayTimeTo
        {
            get { return MaxlineM5TimeResolvedSettings.DelayTo; }
        }

        public static int IntegrationTimeFrom
        {
            get { return MaxlineM5TimeResolvedSettings.TimeFrom; }
        }

        public static int IntegrationTimeTo
        {
            get { return MaxlineM5TimeResolvedSettings.TimeTo; }
        }

        public int DelayTimeSelectedItem
        {
            get { return mSettings.DelayTime; }
            set
            {
                // The value is stored first so that the summary refresh and the timing check both
                // see it.
                mSettings.DelayTime = value;
                mViewModel.RefreshSettingsSummary();
                mViewModel.CheckTimingIsInError();
                OnPropertyChanged("DelayTimeSelectedItem");
            }
        }

        public int IntegrationTimeSelectedItem
        {
            get { return mSettings.IntegrationTime; }
            set
            {
                mSettings.IntegrationTime = value;
                mViewModel.RefreshSettingsSummary();
                mViewModel.CheckTimingIsInError();
                OnPropertyChanged("IntegrationTimeSelectedItem");
            }
        }

        /// <summary>
        /// Returns the settings' own collection, so changes made to it there reach the binding.
        /// </summary>
        public ObservableCollection<int> DelayTimeList
        {
            get { return mSettings.DelayTimeList; }
        }

        public ObservableCollection<int> IntegrationTimeList
        {
            get { return mSettings.IntegrationTimeList; }
        }

        #endregion

        private ParameterSuite GetHelpInformation()
        {
            return mViewModel.GetResourceHelper.GetHelpParameterSuiteForSettingsTab(ResourceHelper.SettingsTabTypeResourceKeyMap[ReaderSettingsTabType.TimeResolvedSettings], mViewModel.Settings);
        }
    }
}
