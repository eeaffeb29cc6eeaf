using System.Collections.Generic;
#pragma warning disable 1587, 1591

namespace SoftMaxPro.LMBPlugIn.Settings
{
    /// <summary>
    /// Defines a paradigm model view of imaging wavelengths selected to imaging.
    /// </summary>
    public interface IWavelengthChoice
    {
        /// <summary>
        /// The excitation and emission wavelengths the user set for this choice.
        /// </summary>
        IImagingWavelength ExcitationWavelength();
        IImagingWavelength EmissionWavelength();
    }

    /// <summary>
    /// In the Settings area, this interface instantiates IWavelengthChoice objects for paradigm that represents the wavelengths selected in the model.
    /// </summary>
    public interface IWavelengthChoiceFactory
    {
        /// <summary>
        /// Builds one choice for each calibrated wavelength set of the instrument.
        /// </summary>
        IEnumerable<IWavelengthChoice> GetWavelengthChoice(SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData.ISmmWavelengths smmCalibrationWavelengths);
    }

    /// <summary>
    /// Defines a wavelength used in the Settings UI.
    /// </summary>
    public interface IImagingWavelength
    {
        /// <summary>
        /// A wavelength in nanometres.
        /// </summary>
        double WavelengthNM { get; }
    }

    /// <summary>
    /// The wavelength pairs chosen in the settings view, together with the transmitted light flag.
    /// </summary>
    public interface IParadigmImagingWavelengthSettings
    {
        /// <summary>
        /// Returns a collection of ExcitationEmmissionWavelengtPair selected in the view.
        /// </summary>
        IEnumerable<ExcitationEmissionWavelengthPair> SelectedWavelengthPairs { get; }

        /// <summary>
        /// Returns whether the Transmitted light is selected or not.
        /// </summary>
        bool IsTransmittedLightSelected { get; }

        /// <summary>
        /// Returns whether one or more Flouro channels are selected or not.
        /// </summary>
        bool IsFlouroChannelSelected { get; }

        /// <summary>
        /// Indicates whether Selected wavelengths of the current setting is corrected or not.
        /// </summary>
        bool IsSelectedWavelengthPairsCorrected { get; }

        /// <summary>
        /// Sets the wavelength pairs as the current selected wavelengths.
        /// </summary>
        /// <param name="wavelengthPairs">The wavelength pairs to select.</param>
        void SetSelectedWavelengths(IEnumerable<ExcitationEmissionWavelengthPair> wavelengthPairs);
    }
}
