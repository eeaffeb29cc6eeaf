/*
 * Binds the membrane scan mode and ROI scan mode of ParadigmMembranePMTSettings to integer
 * selections in the settings pane. The constructor builds the list of localized scan mode names.
 * Each setter casts the chosen integer back to MembraneScanMode, stores it and refreshes the pane
 * summary.
 */
namespace SoftMaxPro.ParadigmPlugIn.SettingsViewController
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

    using SoftMaxPro.ParadigmPlugIn.Settings;

    using SoftMaxPro.Readers.SettingsViewController;
    using SoftMaxPro.ParadigmPlugIn.Utilities;
    using SoftMaxPro.ParadigmPlugIn.DataHandlers;

    internal class ParadigmMembranePMTSettingsViewModel : ParadigmFluorescencePMTSettingsViewModel
    {
        private readonly ParadigmMembranePMTSettings mSettings;
        private readonly MaxlineSettingsPaneViewModel mPaneViewModel;

        public ParadigmMembranePMTSettingsViewModel(MaxlineSettingsPaneViewModel settingsModel)
            : base(settingsModel)
        {
            mSettings = settingsModel.Settings.SensitivitySettings as ParadigmMembranePMTSettings;
            mPaneViewModel = settingsModel;

            var scanModes = new Collection<string>();
            // ExtraHigh is offered only when the MembraneScanSaveDataForSimulation value reads
            // true. With the default of false, it is left out of the choices.
            foreach (MembraneScanMode modeEnumValue in System.Enum.GetValues(typeof(MembraneScanMode)))
            {
                if (modeEnumValue == MembraneScanMode.ExtraHigh)
                {
                    if (!ParadigmDataHandlerHelper.GetBoolValue(
                            "MembraneScanSaveDataForSimulation",
                            false))
                    {
                        continue;
                    }
                }

                // Names are added in enum declaration order, so the list follows that order, with
                // ExtraHigh skipped when it is not offered.
                scanModes.Add(MembraneScanModeUtil.GetLocilizedName(modeEnumValue));
            }

            AllScanModes = scanModes;
        }

        public int SelectedScanMode
        {
            get
            {
                // Scan modes are compared by localized name against the localized names in the list. If
                // no name matches, the getter resets the mode to Normal. Reading this property can
                // therefore write the settings.
                bool found = false;
                foreach (string text in AllScanModes)
                {
                    if (text == MembraneScanModeUtil.GetLocilizedName(mSettings.ScanMode))
                    {
                        found = true;
                    }
                }

                if (!found)
                {
                    mSettings.ScanMode = MembraneScanMode.Normal;
                }

                // Returns the mode as its integer enum value, the same form the setter casts back.
                return (int)mSettings.ScanMode;
            }

            set
            {
                mSettings.ScanMode = (MembraneScanMode)value;
                mPaneViewModel.RefreshSettingsSummary();
            }
        }

        public int SelectedRoiScanMode
        {
            get
            {
                return (int)mSettings.RoiScanMode;
            }

            set
            {
                // Unlike the scan mode getter, the ROI mode is stored and returned without being
                // checked against AllScanModes.
                mSettings.RoiScanMode = (MembraneScanMode)value;
                mPaneViewModel.RefreshSettingsSummary();
            }
        }

        public IEnumerable<string> AllScanModes { get; private set; }
    }
}
