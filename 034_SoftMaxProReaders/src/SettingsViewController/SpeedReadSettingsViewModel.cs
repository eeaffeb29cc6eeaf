/*
 * Binds the speed-read switch of a reader's settings to the settings pane. The constructor takes
 * the speed-read settings from the parent pane view model and hands that parent the help suite for
 * the speed-read tab; setting SpeedReadEnabled writes into those settings, then has the parent
 * recheck timing errors and refresh its summary.
 */
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.Utilities;

using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.Readers.SettingsViewController
{
    /// <summary>
    /// View Model for Speed Read settings
    /// </summary>
    public class SpeedReadSettingsViewModel : NotifyPropertyChanged
    {
        private MaxlineSettingsPaneViewModel mViewModel;

        private readonly SoftMaxPro.Readers.SettingsModel.SpeedReadSettings mSettings;

        private ParameterSuite mHelpInformationParameterSuite;

        public SpeedReadSettingsViewModel(MaxlineSettingsPaneViewModel settingsModel)
        {
            this.mViewModel = settingsModel;
            this.mSettings = settingsModel.Settings.SpeedReadSettings;
            // Assigning through the setter is what makes the parent pane show this tab's help.
            this.HelpInformationParameterSuite = this.GetHelpInformation();
        }

        private ParameterSuite HelpInformationParameterSuite
        {
            set
            {
                this.mHelpInformationParameterSuite = value;
                this.mViewModel.HelpParameterSuite = this.mHelpInformationParameterSuite;
            }
        }

        private ParameterSuite GetHelpInformation()
        {
            return this.mViewModel.GetResourceHelper.GetHelpParameterSuiteForSettingsTab(
                ResourceHelper.SettingsTabTypeResourceKeyMap[ReaderSettingsTabType.SpeedRead], this.mViewModel.Settings);
        }

        public bool SpeedReadEnabled
        {
            get { return mSettings.SpeedReadEnabled; }
            set
            {
                // The value is stored before the checks so the timing check and summary read the
                // new state.
                mSettings.SpeedReadEnabled = value;
                this.mViewModel.CheckTimingIsInError();
                this.mViewModel.RefreshSettingsSummary();
            }
        }
    }
}
