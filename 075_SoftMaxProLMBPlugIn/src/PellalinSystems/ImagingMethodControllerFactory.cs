using Apex.Extensibility.Interfaces;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    /// <summary>
    /// Factory for IImagingMethodController devices.  This class controls which ImagingMethodController to serve.
    /// </summary>
    internal static class ImagingMethodControllerFactory
    {
        /// <summary>
        /// Retrieve ImagingMethodController type.
        /// </summary>
        /// <returns>
        /// An instance of an IImagingMethodController type.
        /// </returns>
        public static IMethodController GetImagingMethodController(IMiniMaxSettings paradigmSettings, bool isSimulated)
        {
            // A simulated run never consults the reader.
            if (isSimulated) return new SimulatedImagingMethodController();

            // Returns null when the configured reader is not an ILmbReader, so callers must check
            // the result.
            var reader = paradigmSettings.ParadigmReader as ILmbReader;
            return reader == null ? null : reader.GetControllerForReadingOneWell(paradigmSettings);
        }

    }
}
