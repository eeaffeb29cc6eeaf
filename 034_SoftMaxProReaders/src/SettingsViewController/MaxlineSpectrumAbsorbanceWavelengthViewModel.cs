/*
 * Exposes the start, stop and step of a spectrum absorbance scan for binding, reading and writing
 * them straight through to the wavelength settings held by the parent settings pane model. The
 * constructor casts those settings, pushes the wavelength help topic to the parent and copies the
 * allowed wavelength bounds once. Each setter writes the settings object, asks the parent to
 * rebuild its settings summary, then raises change notification. Error state is reported to the
 * parent through IsError.
 */
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers.SettingsModel;
using GALRARIX.Utilities;
using SoftMaxPro.ReadersCommon.Properties;

namespace SoftMaxPro.Readers.SettingsViewController
{
    public class MaxlineSpectrumAbsorbanceWavelengthViewModel : NotifyPropertyChanged
    {
        #region ================ Field ===================================================================================
        /// <summary>
        /// The parent's wavelength settings viewed as the spectrum absorbance type; every
        /// wavelength property below reads and writes this object.
        /// </summary>
        private SoftMaxPro.Readers.SettingsModel.MaxlineAbsorbanceSpectrumWavelengthSettings mSettings;
        private MaxlineSettingsPaneViewModel mSettingsModel;
        #endregion
        
        #region ================ Constructor ===================================================================================
        public MaxlineSpectrumAbsorbanceWavelengthViewModel(MaxlineSettingsPaneViewModel settingsModel)
        {
            mSettingsModel = settingsModel;
            // The parent's wavelength settings must be a
            // MaxlineAbsorbanceSpectrumWavelengthSettings here, because the following lines read
            // through the result of this cast.
            mSettings = settingsModel.Settings.WavelengthSettings as MaxlineAbsorbanceSpectrumWavelengthSettings;
            settingsModel.HelpParameterSuite = GetHelpInformation();
            // The bounds are copied once at construction and have private setters with no
            // notification, so later changes to the settings' limits do not show up here.
            this.MinimumWavelength = mSettings.MinimumWavelength;
            this.MaximumWavelength = mSettings.MaximumWavelength;
        }
        #endregion

        #region ================ Property =========================================================================
        /// <summary>
        /// Static label text for the start field, shared by every instance.
        /// </summary>
        public static string WavelengthLabel
        {
            get
            {
                return Resources.Start;
            }
        }

        public int MinimumWavelength { get; private set; }
        public int MaximumWavelength { get; private set; }

        public double StartWavelength
        {
            get
            {
                return mSettings.StartWavelength;
            }

            set
            {
                mSettings.StartWavelength = value;
                mSettingsModel.RefreshSettingsSummary();
                OnPropertyChanged(nameof(StartWavelength));
            }
        }
        /// <summary>
        /// Records the wavelength tab as the error target on the parent, then sets the parent's
        /// error flag; passing false clears the flag.
        /// </summary>
        public void IsError(bool isError)
        {
            mSettingsModel.ErrorNavigationObjectName = Resources.WavelengthSettings;
            mSettingsModel.IsError = isError;
        }
        public double StopWavelength
        {
            get
            {
                return mSettings.StopWavelength;
            }

            set
            {
                mSettings.StopWavelength = value;
                mSettingsModel.RefreshSettingsSummary();
                OnPropertyChanged(nameof(StopWavelength));
            }
        }

        public double Step
        {
            get
            {
                return mSettings.Step;
            }

            set
            {
                mSettings.Step = value;
                mSettingsModel.RefreshSettingsSummary();
                OnPropertyChanged(nameof(Step));
            }
        }
        #endregion

        #region ==================== Private methods =====================================

        private ParameterSuite GetHelpInformation()
        {
            return mSettingsModel.GetResourceHelper.GetHelpParameterSuiteForSettingsTab(ResourceHelper.SettingsTabTypeResourceKeyMap[ReaderSettingsTabType.Wavelength], mSettingsModel.Settings);
        }
        #endregion
    }
}
