/*
 * Hosts the PMT settings for the membrane read mode. It wraps the pane view model in a PMT
 * settings view model, which becomes the DataContext. On construction it also pushes the PMT tab's
 * help parameters to the pane view model.
 */
using System;
using System.Windows.Controls;
using SoftMaxPro.ParadigmPlugIn.SettingsViewController;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsUI;
using GALRARIX.Utilities;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.ParadigmPlugIn.SettingsUI
{
    /// <summary>
	/// Interaction logic for ParadigmMembranePMTSettingsUI.xaml
	/// </summary>
	public partial class ParadigmMembranePMTSettingsUI : UserControl, ISettingsUserControl, IDisposable
    {
        private readonly ParadigmMembranePMTSettingsViewModel mPmtSettingsVc;
        private readonly ParadigmSettingsPaneViewModel mViewModel;

        public ParadigmMembranePMTSettingsUI(ParadigmSettingsPaneViewModel settingsModel)
        {
            mViewModel = settingsModel;
            // The pane view model is stored first because GetHelpInformation and the help setter
            // read it.
            mPmtSettingsVc = new ParadigmMembranePMTSettingsViewModel(settingsModel);
            InitializeComponent();
            DataContext = mPmtSettingsVc;
            
            HelpInformationParameterSuite = GetHelpInformation();
        }

        public bool IsUserControlInErrorState(out string errorString)
        {
            errorString = string.Empty;
           // Always reports no error and an empty message.
           return false;
        }

        public void Dispose()
        {

        }

        #region Content Help

        private ParameterSuite mHelpInformationParameterSuite;

        /// <summary>
        /// Write-only: setting it also hands the suite to the pane view model's HelpParameterSuite.
        /// </summary>
        private ParameterSuite HelpInformationParameterSuite
        {
            set
            {
                mHelpInformationParameterSuite = value;
                mViewModel.HelpParameterSuite = mHelpInformationParameterSuite;
            }
        }

        private ParameterSuite GetHelpInformation()
        {
            // Maps the PMT tab type to its resource key and builds the help suite from the pane's
            // current settings.
            return mViewModel.GetResourceHelper.GetHelpParameterSuiteForSettingsTab(ResourceHelper.SettingsTabTypeResourceKeyMap[ReaderSettingsTabType.PMT], mViewModel.Settings);

        }

        #endregion Content Help
    }
}
