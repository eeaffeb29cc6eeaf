/*
 * Configures the data store for a well scan read. SetWellScanSettings sizes the well data by time
 * and spectral sample counts, flags it as a well scan and stores the localized plate type label;
 * then each Visit method gathers that mode's wavelengths. Fluorescence polarization and imaging
 * throw NotSupportedException.
 */
using DocumentModelInterface;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.Readers
{
    public class ConfigureWellscanSettings : ConfigureSettings, IReadModeVisitor
    {
        public ConfigureWellscanSettings(IPlateOrCuvetteDataAccess plateOrCuvetteDataAccess)
            : base(plateOrCuvetteDataAccess)
        { }

        /// <summary>
        /// Unlike the kinetic setup, no time interval is passed and no timing properties are
        /// written.
        /// </summary>
        private void SetWellScanSettings(SettingsModel.MaxlineSettings settings)
        {
            ushort numberOfTimeSamples = (ushort)settings.NumberOfTimeSamples;
            ushort numberOfSpectralSamples = (ushort)settings.NumberOfSpectralSamples;

            _plateOrCuvetteDataAccess.InitializeNumericalWellData(numberOfTimeSamples, numberOfSpectralSamples);
            _plateOrCuvetteDataAccess.SetDataIsWellScan(true);
            _plateOrCuvetteDataAccess.SetProperty("!PlateType", ReadersCommon.Properties.Resources.WellScan);
        }

        public void VisitAbsorbance(AbsorbanceReadMode absorbance)
        {
            SetWellScanSettings(absorbance.MaxlineSettings);
            // AbsorbanceWavelengthSettings is read with no null check and no Maxline fallback, so
            // it must be set for a well scan absorbance read.
            foreach (WavelengthObject wavelength in absorbance.AbsorbanceWavelengthSettings.WavelengthList)
            {
                _emWavelengthList.Add(wavelength.Wavelength);
            }
            _emwavelengthsSet = true;
        }

        public void VisitFluorescence(FlourescenceReadMode fluorescence)
        {
            SetWellScanSettings(fluorescence.MaxlineSettings);
            foreach (SettingsModel.FluorescenceWavelength wavelength in fluorescence.FluorescenceWavelengthSettings.WavelengthList)
            {
                _emWavelengthList.Add(wavelength.EmissionWavelength);
                _exWavelengthList.Add(wavelength.ExcitationWavelength);
            }
        }

        /// <summary>
        /// Wavelengths go out as one string under both property names rather than into the lists;
        /// both flags are then set true.
        /// </summary>
        public void VisitLuminescence(LuminescenceReadMode luminescence)
        {
            SetWellScanSettings(luminescence.MaxlineSettings);
            string wavelengths = GetLuminescenceWavelengths(luminescence.LuminescenceWavelengthSettings);
            _plateOrCuvetteDataAccess.SetProperty("!Wavelengths", wavelengths);
            _plateOrCuvetteDataAccess.SetProperty("!EmWavelengths", wavelengths);

            _wavelengthsSet = _emwavelengthsSet = true;
        }

        /// <summary>
        /// Time-resolved pairs come from FluorescenceWavelengthSettings here, one emission and one
        /// excitation per entry in the same order.
        /// </summary>
        public void VisitTimeResolved(TimeResolveReadMode timeResolved)
        {
            SetWellScanSettings(timeResolved.MaxlineSettings);
            foreach (var wavelength in timeResolved.FluorescenceWavelengthSettings.WavelengthList)
            {
                _emWavelengthList.Add(wavelength.EmissionWavelength);
                _exWavelengthList.Add(wavelength.ExcitationWavelength);
            }
        }

        public void VisitFluorescencePolarization(FluorescencePolarizationReadMode fluorescencePolarization)
        {
            throw new System.NotSupportedException();
        }

        public void VisitImaging(ImagingReadMode imagingReadMode)
        {
            throw new System.NotSupportedException();
        }
    }
}
