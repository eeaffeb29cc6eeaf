/*
 * Binds the time-resolved start and end selections of a read to the settings model, picking the
 * time-resolved settings object out of the parent's wavelength settings by read type. The range
 * bounds and choice lists are read-only pass-throughs. Only the two selected values can be
 * written, and each write goes to the settings, refreshes the parent's summary and raises change
 * notification. On construction it also sends the time-resolved help topic to the parent pane.
 */
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers.SettingsModel;
using System.Collections.ObjectModel;
using GALRARIX.Utilities;
using SoftMaxPro.ReadersCommon.Properties;

namespace SoftMaxPro.Readers.SettingsViewController
{
    public class MaxlineTimeResolvedSettingsViewModel : NotifyPropertyChanged
    {
        #region ================= Field ============================
        /// <summary>
        /// Assigned once in the constructor from whichever wavelength settings type matches the
        /// read type; every property below delegates to it.
        /// </summary>
        readonly MaxlineTimeResolvedSettings mSettings = null;
        private MaxlineSettingsPaneViewModel mViewModel;
        //Help Information
        ParameterSuite mHelpInformationParameterSuite = null;
        #endregion


        #region ================ Constructor ===================================================================================
        public MaxlineTimeResolvedSettingsViewModel(MaxlineSettingsPaneViewModel settingsModel)
        {
            mViewModel = settingsModel;

            // Spectrum reads carry their time-resolved settings in a spectrum wavelength settings
            // object, and other read types in the plain time-resolved one. Either explicit cast
            // throws InvalidCastException if the parent holds a different type.
            if (mViewModel.Settings.ReadType == ReadType.Spectrum)
            {
                mSettings = ((MaxlineTimeResolvedSpectrumWavelengthSettings)settingsModel.Settings.WavelengthSettings).TimeResolvedSettings;
            }
            else
            {
                mSettings = ((MaxlineTimeResolvedWavelengthSettings)settingsModel.Settings.WavelengthSettings).TimeResolvedSettings;
            }
            HelpInformationParameterSuite = GetHelpInformation();
        }

        #endregion

        #region ================ Property (ReadOnly) ==========================================================================
        /// <summary>
        /// Write-only: keeps the suite in the local field and forwards it to the parent's
        /// HelpParameterSuite, so the parent shows this tab's help.
        /// </summary>
        private ParameterSuite HelpInformationParameterSuite
        {
            set
            {
                mHelpInformationParameterSuite = value;//To access the Help Information
                mViewModel.HelpParameterSuite = mHelpInformationParameterSuite;
            }
        }

        /// <summary>
        /// The From/To pairs give the bounds for the start and end times as the settings report
        /// them; they have no setters and raise no notification.
        /// </summary>
        public int TimeStartFrom
        {
            get
            {
                return mSettings.TimeStartFrom;
            }
        }

        public int TimeStartTo
        {
            get
            {
                return mSettings.TimeStartTo;
            }
        }

        public int TimeEndFrom
        {
            get
            {
                return mSettings.TimeEndFrom;
            }
        }

        public int TimeEndTo
        {
            get
            {
                return mSettings.TimeEndTo;
            }
        }

        public int TimeStartSelectedItem
        {
            get
            {
                return mSettings.TimeStart;
            }

            // The value is stored in the settings before the summary is refreshed, so the rebuilt
            // summary already includes the new start time.
            set
            {
                mSettings.TimeStart = value;
                mViewModel.RefreshSettingsSummary();
                OnPropertyChanged(nameof(TimeStartSelectedItem));

            }
        }

        public int TimeEndSelectedItem
        {
            get
            {
                return mSettings.TimeEnd;
            }

            set
            {
                mSettings.TimeEnd = value;
                mViewModel.RefreshSettingsSummary();
                OnPropertyChanged(nameof(TimeEndSelectedItem));
            }
        }

        /// <summary>
        /// The items offered for the start and end selections, returned as the settings object
        /// provides them.
        /// </summary>
        public ObservableCollection<int> TimeStartList
        {
            get
            {
                return mSettings.TimeStartList;
            }
        }

        public ObservableCollection<int> TimeEndList
        {
            get
            {
                return mSettings.TimeEndList;
            }
        }
        #endregion

        #region ==================== Private methods =====================================
        private ParameterSuite GetHelpInformation()
        {
            string helpTopicResourceKey = ResourceHelper.SettingsTabTypeResourceKeyMap[ReaderSettingsTabType.TimeResolvedSettings];
            return mViewModel.GetResourceHelper.GetHelpParameterSuiteForSettingsTab(helpTopicResourceKey, mViewModel.Settings);
        }
        #endregion
    }
}
