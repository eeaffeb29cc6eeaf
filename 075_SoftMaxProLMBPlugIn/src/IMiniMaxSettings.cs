/*
 * Extends the reader settings with image setup, imaging well area and image analysis settings. It
 * also adds an image analysis mode check, an image setup update driven by the wavelength choice,
 * and temporary folder access and cleanup.
 */
#region Using Directives

using SoftMaxPro.LMBPlugIn.Settings;
using SoftMaxPro.LMBPlugIn.SettingsViewController;

#endregion Using Directives

namespace SoftMaxPro.LMBPlugIn
{
    public interface IMiniMaxSettings : ILMBSettings
    {
        ParadigmImageSetupSettings ImageSetupSettings { get; }

        ParadigmImagingWellAreaSettings ImagingWellAreaSettings { get; }

        ParadigmImageAnalysisSettings ImageAnalysisSettings { get; }

        bool IsImageAnalysisMode();

        void UpdateImageSetupSettingsBasedOnWavelengthChoice();

        void CleanUpTempData();

        ITempFolder GetTempFolder();
    }
}
