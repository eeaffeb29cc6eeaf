/*
 * Picks the image setup settings controller for a read mode. Imaging gets the acquisition
 * controller and ImageAnalysis gets the analysis controller, both built from the same settings
 * object.
 */
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.LMBPlugIn.Settings
{
    internal static class ImageSetupModelControllerFactory
    {
        internal static IImageSetupSettingsController Generate(ReadMode readMode, ParadigmImageSetupSettings imageSetupSettings)
        {
            switch (readMode)
            {
                case ReadMode.Imaging:
                    return AcquisitionImageSetupSettingsController.Generate(imageSetupSettings);

                case ReadMode.ImageAnalysis:
                    return AnalysisImageSetupSettingsController.Generate(imageSetupSettings);
                // Any other read mode gets null, so callers must handle a missing controller.
                default:
                    return null;
            }
        }
    }
}
