/*
 * Configures a plate or cuvette data store for a kinetic (timed) read, with one visitor method per
 * read mode. Each Visit method first runs SetupKineticSettings, which sizes the well data by time
 * and spectral sample counts and writes the timing properties. It then collects that mode's
 * wavelengths into the inherited emission and excitation lists, or writes them as text properties.
 * The inherited flags _wavelengthsSet and _emwavelengthsSet are set where a mode settles its
 * wavelengths here, and imaging reads throw NotSupportedException.
 */
using System.Collections.ObjectModel;
using DocumentModelInterface;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.Readers
{
    public class ConfigureKineticSettings : ConfigureSettings, IReadModeVisitor
    {
        public ConfigureKineticSettings(IPlateOrCuvetteDataAccess plateOrCuvetteDataAccess)
            : base(plateOrCuvetteDataAccess)
        { }

        /// <summary>
        /// Shared first step of every supported Visit method in this class. The time interval goes
        /// both to InitializeNumericalWellData and to SetTimeInterval, SetDataTimed(true) marks the
        /// data as timed, and the run time and the localized kinetic plate type label are stored as
        /// named properties.
        /// </summary>
        private void SetupKineticSettings(SettingsModel.MaxlineSettings settings)
        {
            _plateOrCuvetteDataAccess.InitializeNumericalWellData((ushort)settings.NumberOfTimeSamples, (ushort)settings.NumberOfSpectralSamples,
                settings.TimeIntervalInSeconds);

            _plateOrCuvetteDataAccess.SetDataTimed(true);
            _plateOrCuvetteDataAccess.SetTimeInterval(settings.TimeIntervalInSeconds);
            _plateOrCuvetteDataAccess.SetProperty("!RunTime", settings.RunTimeInSeconds);
            _plateOrCuvetteDataAccess.SetProperty("!PlateType", ReadersCommon.Properties.Resources.Kinetic);
        }

        public void VisitAbsorbance(AbsorbanceReadMode absorbance)
        {
            SetupKineticSettings(absorbance.MaxlineSettings);

            // Explicit absorbance wavelength settings take priority; only when they are null does
            // the code fall back to the wavelength values held in the Maxline settings.
            SettingsModel.MaxlineAbsorbanceWavelengthSettings wavelengthSettings = absorbance.AbsorbanceWavelengthSettings;
            if (wavelengthSettings != null)
            {
                foreach (WavelengthObject wavelength in wavelengthSettings.WavelengthList)
                {
                    _emWavelengthList.Add(wavelength.Wavelength);
                }
                _emwavelengthsSet = true;
            }
            else
            {
                Collection<double> userWavelengthsList = absorbance.MaxlineSettings.WavelengthSettings.GetWavelengthValuesList();
                // A null list adds nothing and leaves _emwavelengthsSet as it was, so the emission
                // list can stay empty for this read.
                if (userWavelengthsList != null)
                {
                    foreach (double wavelength in userWavelengthsList)
                    {
                        _emWavelengthList.Add(wavelength);
                    }
                    _emwavelengthsSet = true;
                }
            }
        }

        /// <summary>
        /// Both lists gain one value per fluorescence wavelength entry, emission and excitation in
        /// the same order; no flag is set here.
        /// </summary>
        public void VisitFluorescence(FlourescenceReadMode fluorescence)
        {
            SetupKineticSettings(fluorescence.MaxlineSettings);
            foreach (SettingsModel.FluorescenceWavelength wavelength in fluorescence.FluorescenceWavelengthSettings.WavelengthList)
            {
                _emWavelengthList.Add(wavelength.EmissionWavelength);
                _exWavelengthList.Add(wavelength.ExcitationWavelength);
            }
        }

        /// <summary>
        /// Luminescence wavelengths are not added to the lists; they go out as one string written
        /// under both !Wavelengths and !EmWavelengths, and both flags are then set true.
        /// </summary>
        public void VisitLuminescence(LuminescenceReadMode luminescence)
        {
            SetupKineticSettings(luminescence.MaxlineSettings);
            string wavelengths = GetLuminescenceWavelengths(luminescence.LuminescenceWavelengthSettings);
            _plateOrCuvetteDataAccess.SetProperty("!Wavelengths", wavelengths);
            _plateOrCuvetteDataAccess.SetProperty("!EmWavelengths", wavelengths);

            _wavelengthsSet = _emwavelengthsSet = true;
        }

        public void VisitTimeResolved(TimeResolveReadMode timeResolved)
        {
            SetupKineticSettings(timeResolved.MaxlineSettings);
            foreach (var wavelength in timeResolved.TimeResolvedWavelengthSettings.WavelengthList)
            {
                _emWavelengthList.Add(wavelength.EmissionWavelength);
                _exWavelengthList.Add(wavelength.ExcitationWavelength);
            }
        }

        /// <summary>
        /// Gathers emission/excitation pairs as VisitFluorescence does and flags the data as FP. It
        /// then appends absorbance or user wavelengths to the same emission list, so that list
        /// holds the fluorescence emissions first and the absorbance values after them.
        /// </summary>
        public void VisitFluorescencePolarization(FluorescencePolarizationReadMode fluorescencePolarization)
        {
            SetupKineticSettings(fluorescencePolarization.MaxlineSettings);

            foreach (var wavelength in fluorescencePolarization.FluorescencePolarizationWavelengthSettings.WavelengthList)
            {
                _emWavelengthList.Add(wavelength.EmissionWavelength);
                _exWavelengthList.Add(wavelength.ExcitationWavelength);
            }

            _plateOrCuvetteDataAccess.SetDataIsFP(true);

            // Same priority as in VisitAbsorbance: explicit absorbance settings, else the Maxline
            // wavelength values, else nothing is added.
            SettingsModel.MaxlineAbsorbanceWavelengthSettings wavelengthSettings = fluorescencePolarization.AbsorbanceWavelengthSettings;
            if (wavelengthSettings != null)
            {
                foreach (WavelengthObject wavelength in wavelengthSettings.WavelengthList)
                {
                    _emWavelengthList.Add(wavelength.Wavelength);
                }
                _emwavelengthsSet = true;
            }
            else
            {
                Collection<double> userWavelengthsList = fluorescencePolarization.MaxlineSettings.WavelengthSettings.GetWavelengthValuesList();
                if (userWavelengthsList != null)
                {
                    foreach (double wavelength in userWavelengthsList)
                    {
                        _emWavelengthList.Add(wavelength);
                    }
                    _emwavelengthsSet = true;
                }
            }
        }

        /// <summary>
        /// Imaging has no kinetic configuration here; calling this throws NotSupportedException.
        /// </summary>
        public void VisitImaging(ImagingReadMode imagingReadMode)
        {
            throw new System.NotSupportedException();
        }
    }
}
