/*
 * Drives the reader settings dialog pane for this reader. It creates the wavelength page view
 * model, orders the navigation pages, and resolves help text for each settings tab name.
 */
using System;
using System.Collections.ObjectModel;
using GALRARIX.MultiModeDeviceWrapper;
using GALRARIX.Utilities;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.ReadersEmaxPlusGui;

namespace SoftMaxPro.ReadersEmaxPlus.Settings
{
    public sealed class EmaxPlusPaneViewModel : MaxlineSettingsPaneViewModel, IEmaxPlusSettingsPaneViewModel
    {
        public EmaxPlusPaneViewModel(IMaxlineSettings emaxPlusSettings) : base(emaxPlusSettings)
        {
        }

        /// <summary>
        /// Creates a new wavelength view model on every call, each bound to this pane.
        /// </summary>
        public IEmaxPlusAbsorbanceWavelengthSettingsViewModel GetWavelengthViewModel()
        {
            return new EmaxPlusWavelengthSettingsViewModel(this);
        }

        public void SetHelpInformationForPages(string page)
        {
            mHelpParameterSuite = GetHelpInformation(page, Settings);
        }

        /// <summary>
        /// Puts wavelength settings first and read area second, followed by whatever time-based
        /// pages AddTimeBasedSettings appends.
        /// </summary>
        protected override Collection<NavigationObject> GetNavigationListForPlateSettings()
        {
            var navOrderList = new Collection<NavigationObject>
                {
                    new NavigationObject
                    {
                        DisplayName =   mSettings.WavelengthSettings.DisplayName,
                        Tag =   mSettings.WavelengthSettings.GetUIClassType()
                    },
                    new NavigationObject
                    {
                        DisplayName =  mSettings.ReadAreaSettings.DisplayName,
                        Tag =  mSettings.ReadAreaSettings.GetUIClassType()
                    }
                };
            AddTimeBasedSettings(navOrderList);
            return navOrderList;
        }

        /// <summary>
        /// The tab name has to parse as a ReaderSettingsTabType value, which is then mapped to a
        /// resource key for the help suite. A name that does not parse yields an empty, unnamed
        /// suite.
        /// </summary>
        public override ParameterSuite GetHelpInformation(string tabType, IMaxlineSettings settings)
        {
            ReaderSettingsTabType myType;
            if (Enum.TryParse(tabType, out myType))
            {
                return GetResourceHelper.GetHelpParameterSuiteForSettingsTab(ResourceHelper.SettingsTabTypeResourceKeyMap[myType], settings);
            }

            return new ParameterSuite(String.Empty);
        }
    }
}
