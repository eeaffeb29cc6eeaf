/*
 * Holds the path-check options of a read for binding: whether path check is on, and the
 * IsWaterConstOrCuvetteRef flag, both stored in the MaxlineSettings' PathCheckSettings. On
 * construction it reads those settings and whether cuvettes are supported, then sends the
 * path-check help topic to the parent pane. Without cuvette support, turning path check on forces
 * the flag to true. IsSettingValuesInError reports path check on with the flag false, and IsError
 * pushes a result to the parent.
 */
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.ReaderInterface;
using GALRARIX.Utilities;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReadersCommon.Properties;

namespace SoftMaxPro.Readers.SettingsViewController
{
    public class PathCheckSettingsViewModel : NotifyPropertyChanged
    {
        #region ================= Field ============================
        SettingsModel.PathCheckSettings mPathCheckSettings = null;
        MaxlineSettingsPaneViewModel mSettingsModel;
        ParameterSuite mHelpInformationParameterSuite = null;
        bool mIsError = false;
        private bool mIsCuvetteAvailable = true;
        #endregion

        #region ================ Constructor ===================================================================================
        public PathCheckSettingsViewModel(MaxlineSettingsPaneViewModel settingsModel)
        {
            mSettingsModel = settingsModel;
            // An as-cast, so for any other settings type the path-check settings stay null and
            // cuvette support keeps its default of true.
            MaxlineSettings maxlineSettings = settingsModel.Settings as MaxlineSettings;
            if (maxlineSettings != null)
            {
                mPathCheckSettings = maxlineSettings.PathCheckSettings;
                mIsCuvetteAvailable = maxlineSettings.IsCuvetteSupported;
            }
            HelpInformationParameterSuite = GetHelpInformation();
        }

        #endregion

        #region ================ Property =========================================================================
        public SoftMaxPro.Readers.SettingsModel.PathCheckSettings PathCheckSettingsProp
        {
            get
            {
                return mPathCheckSettings;
            }
        }

        public bool IsCuvetteAvailable
        {
            get
            {
                return mIsCuvetteAvailable;
            }
        }

        /// <summary>
        /// The water constant is a valid reference with or without cuvettes, and the only one
        /// without them, so the option is always available.
        /// </summary>
        public bool IsWaterConstantAvailable
        {
            get
            {
                return true;
            }
        }

        public bool IsPathCheckSelected
        {
            get
            {
                return PathCheckSettingsProp.IsPathCheckSelected;
            }
            set
            {
                PathCheckSettingsProp.IsPathCheckSelected = value;
                // Without cuvette support, selecting path check while IsWaterConstOrCuvetteRef is
                // false sets the flag to true through its own setter. That setter refreshes the
                // summary and notifies, and the summary is then refreshed once more below.
                if (!mIsCuvetteAvailable && value && !IsWaterConstOrCuvetteRef)
                {
                    IsWaterConstOrCuvetteRef = true;
                }
                mSettingsModel.RefreshSettingsSummary();
                OnPropertyChanged(nameof(IsPathCheckSelected));
            }
        }

        public bool IsWaterConstOrCuvetteRef
        {
            get
            {
                return PathCheckSettingsProp.IsWaterConstOrCuvetteRef;
            }
            set
            {
                PathCheckSettingsProp.IsWaterConstOrCuvetteRef = value;
                mSettingsModel.RefreshSettingsSummary();
                OnPropertyChanged(nameof(IsWaterConstOrCuvetteRef));
            }
        }
        #endregion

        #region ==========IsError Event ============

        public bool IsSettingValuesInError(out string errorString)
        {
            bool isError = false;
            errorString = "";
            // This is an error only when cuvettes are unsupported, path check is selected and
            // IsWaterConstOrCuvetteRef is false. For example, cuvettes unsupported, path check on
            // and flag false return true with CuvettesNotSupported; if any one condition fails,
            // the method returns false with an empty string. The method does not set IsError
            // itself.
            bool isWaterConstClicked = !IsWaterConstOrCuvetteRef;
            if ((!IsCuvetteAvailable && IsPathCheckSelected) & isWaterConstClicked)
            {
                errorString = Resources.CuvettesNotSupported;
                isError = true;
            }
            return isError;
        }
        public bool IsError
        {
            get
            {
                return mIsError;
            }
            set
            {
                mIsError = value;
                // Sets the parent's error target to the literal name PathCheck before copying the
                // flag to the parent.
                mSettingsModel.ErrorNavigationObjectName = "PathCheck";
                mSettingsModel.IsError = mIsError;
            }
        }

        /// <summary>
        /// Write-only: keeps the suite and forwards it to the parent's HelpParameterSuite.
        /// </summary>
        private ParameterSuite HelpInformationParameterSuite
        {
            set
            {
                mHelpInformationParameterSuite = value;//To access the Help Information
                mSettingsModel.HelpParameterSuite = mHelpInformationParameterSuite;
            }
        }
        #endregion

        #region ==================== Private methods =====================================
        private ParameterSuite GetHelpInformation()
        {
            return mSettingsModel.GetResourceHelper.GetHelpParameterSuiteForSettingsTab(ResourceHelper.SettingsTabTypeResourceKeyMap[ReaderSettingsTabType.PathCheck], mSettingsModel.Settings);
        }
        #endregion


    }
}
