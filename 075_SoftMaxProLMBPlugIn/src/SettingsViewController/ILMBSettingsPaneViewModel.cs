/*
 * Settings pane view model contract: exposes the MiniMax settings, cartridge presence and an error
 * flag with the object name for error navigation, and receives wavelength-change and
 * summary-refresh calls.
 */
using GALRARIX.CommonComponents;
using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.LMBPlugIn.SettingsUI;

namespace SoftMaxPro.LMBPlugIn.SettingsViewController
{
    public interface ILMBSettingsPaneViewModel
    {
        IMiniMaxSettings MiniMaxSettings { get; }

        bool PellalinTransmittedLightCartridgeInstalled { get; }

        string ErrorNavigationObjectName { get; set; }

        bool IsError { get; set; }

        void OnWavelengthSettingChange(bool isWavelengthChoiceModified);

        /// <summary>
        /// Reflect any change to the parameter settings.
        /// </summary>
        void RefreshSettingsSummary();
    }

}
