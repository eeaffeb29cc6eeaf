using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using System;

namespace SoftMaxPro.LMBPlugIn.Settings
{
    /// <summary>
    /// Interface to ensure the selected wavelengths are selected in the Instrument.
    /// </summary>
    public interface IWavelengthPairSupport
    {
        /// <summary>
        /// Given a calibration type drop down selected (which is a ExcitationEmissionPair)
        /// giving the current user set of wavelengths selected like Excitation and Emission wavelengths (as ranges)
        /// determines how it matches to an ExcitationEmissionWavelengthPair in SoftMax.
        /// Single wavelength contains some kind of wavelength.
        /// A null wavelength is a reserved wavelength value that represents transmitted light
        /// InRangeWavelength indicates that this wavelength is in a user defined range
        /// </summary>
        /// <param name="excitationEmissionWavelengthPair">calibration paradigm selection - excitation and emission wavelengths</param>
        /// <param name="wavelengthChoice">user set excitation and emission wavelength values</param>
        /// <returns>whether the excitation and emmision wavelength pair is compatible with the selected wavelength choice</returns>
        WavelengthCompatibilityCheckResult IsWavelengthPairCompatibleWithChoice(
            ExcitationEmissionWavelengthPair excitationEmissionWavelengthPair,
            IWavelengthChoice wavelengthChoice);

        /// <summary>
        /// Determines if the given ExcitationEmissionWavelengthPair is supported on the current instrument.
        /// </summary>
        /// <param name="excitationEmissionWavelengthPair">calibration paradigm selection - excitation andn emission wavelengths</param>
        /// <returns>whether the excitation and emmision wavelength pair is compatible with the selected instrument</returns>
        WavelengthCompatibilityCheckResult IsWavelengthPairSupportedOnCurrentInstrument(
            ExcitationEmissionWavelengthPair excitationEmissionWavelengthPair);
    }
}
