/*
 * Configures the data store for a spectrum read, where wavelengths are swept rather than timed.
 * SetupSpectrumSettings runs first in every supported Visit method. It sizes the well data to one
 * time sample by the spectral sample count, marks the data spectral, and stores the sweep range in
 * the start, step and steps fields. The Visit methods then read those fields to list each swept
 * wavelength. For fluorescence and time-resolved modes they also choose whether excitation or
 * emission is the fixed wavelength.
 */
using System;
using System.Globalization;
using DocumentModelInterface;
using SoftMaxPro.Readers.SettingsModel;

namespace SoftMaxPro.Readers
{
    public class ConfigureSpectrumSettings : ConfigureSettings, IReadModeVisitor
    {
        /// <summary>
        /// Sweep range filled by GetSpectralWavelengthRange in SetupSpectrumSettings; the loops in
        /// the Visit methods read it, so SetupSpectrumSettings must be called before them in the
        /// same visit.
        /// </summary>
        private double start;
        private double step;
        private int steps;

        public ConfigureSpectrumSettings(IPlateOrCuvetteDataAccess plateOrCuvetteDataAccess)
            : base(plateOrCuvetteDataAccess)
        { }

        private void SetupSpectrumSettings(SettingsModel.MaxlineSettings settings)
        {
            ushort numberOfSpectrumSamples = (ushort)settings.NumberOfSpectralSamples;
            _plateOrCuvetteDataAccess.InitializeNumericalWellData(1, numberOfSpectrumSamples);
            _plateOrCuvetteDataAccess.SetDataSpectral(true);
            settings.GetSpectralWavelengthRange(out start, out step, out steps);
            _plateOrCuvetteDataAccess.SetProperty("!StartSweep", start);
            _plateOrCuvetteDataAccess.SetProperty("!StepSweep", step);
            // The end of the sweep is the last of steps points: for start 400, step 10 and steps 5
            // this is 400 + 10 * 4 = 440.
            _plateOrCuvetteDataAccess.SetProperty("!EndSweep", start + (step * (steps - 1)));
            _plateOrCuvetteDataAccess.SetProperty("!PlateType", ReadersCommon.Properties.Resources.Spectrum);
        }

        public void VisitAbsorbance(AbsorbanceReadMode absorbance)
        {
            SetupSpectrumSettings(absorbance.MaxlineSettings);

            // Lists every swept wavelength as start + i * step for i from 0 to steps - 1; with the
            // values above that gives 400, 410, 420, 430, 440, and steps of 0 or less adds
            // nothing.
            for (int i = 0; i < steps; i++)
            {
                _emWavelengthList.Add(start + (i * step));
            }
            // Both text wavelength properties are written as empty strings, and both flags are set
            // true once the emission list is filled.
            _plateOrCuvetteDataAccess.SetProperty("!Wavelengths", "");
            _plateOrCuvetteDataAccess.SetProperty("!EmWavelengths", "");

            _wavelengthsSet = _emwavelengthsSet = true;
        }

        public void VisitFluorescence(FlourescenceReadMode fluorescence)
        {
            SetupSpectrumSettings(fluorescence.MaxlineSettings);
            // * ExFixedOn True means there is avingle excitation and mulitple emissions. 
            // * False indicates multiple excitations and a single fixed emission
            _plateOrCuvetteDataAccess.SetProperty("!ExFixedOn", (fluorescence.FluorescenceSpectrumWavelengthSettings.mExcitationEmissionType == ExcitationEmission.EmissionSweep));

            // Only ExcitationSweep takes this branch; EmissionSweep and any other value take the
            // else branch, which fixes excitation. Fixed values are written in invariant culture
            // so the decimal separator does not follow the machine locale, and in this branch only
            // the fixed emission is added to a list.
            if (fluorescence.FluorescenceSpectrumWavelengthSettings.mExcitationEmissionType == ExcitationEmission.ExcitationSweep)
            {
                // single emission and multiple excitations
                _plateOrCuvetteDataAccess.SetProperty("!EmFixedWavelength", fluorescence.FluorescenceSpectrumWavelengthSettings.EmissionValue.ToString(CultureInfo.InvariantCulture));
                _emWavelengthList.Add(fluorescence.FluorescenceSpectrumWavelengthSettings.EmissionValue);
            }
            else
            {
                // single excitation and multiple emissions
                _plateOrCuvetteDataAccess.SetProperty("!ExFixedWavelength", fluorescence.FluorescenceSpectrumWavelengthSettings.ExcitationValue.ToString(CultureInfo.InvariantCulture));
                _exWavelengthList.Add(fluorescence.FluorescenceSpectrumWavelengthSettings.ExcitationValue);
                // Here the swept wavelengths are emissions, so they fill the emission list while
                // the excitation list gets only the fixed value.
                for (int i = 0; i < steps; i++)
                {
                    _emWavelengthList.Add(start + (i * step));
                }
            }
        }


        /// <summary>
        /// Only the emission list is filled from the sweep; no text properties or flags are set
        /// here.
        /// </summary>
        public void VisitLuminescence(LuminescenceReadMode luminescence)
        {
            SetupSpectrumSettings(luminescence.MaxlineSettings);
            for (int i = 0; i < steps; i++)
            {
                _emWavelengthList.Add(start + (i * step));
            }
        }

        /// <summary>
        /// Follows VisitFluorescence step for step, reading FluorescenceSpectrumWavelengthSettings
        /// from the time-resolved mode.
        /// </summary>
        public void VisitTimeResolved(TimeResolveReadMode timeResolved)
        {
            SetupSpectrumSettings(timeResolved.MaxlineSettings);

            // * ExFixedOn True means there is avingle excitation and mulitple emissions. 
            // * False indicates multiple excitations and a single fixed emission
            _plateOrCuvetteDataAccess.SetProperty("!ExFixedOn", (timeResolved.FluorescenceSpectrumWavelengthSettings.mExcitationEmissionType == ExcitationEmission.EmissionSweep));

            if (timeResolved.FluorescenceSpectrumWavelengthSettings.mExcitationEmissionType == ExcitationEmission.ExcitationSweep)
            {
                // single emission and multiple excitations
                _plateOrCuvetteDataAccess.SetProperty("!EmFixedWavelength", timeResolved.FluorescenceSpectrumWavelengthSettings.EmissionValue.ToString(CultureInfo.InvariantCulture));
                _emWavelengthList.Add(timeResolved.FluorescenceSpectrumWavelengthSettings.EmissionValue);
            }
            else
            {
                // single excitation and multiple emissions
                _plateOrCuvetteDataAccess.SetProperty("!ExFixedWavelength", timeResolved.FluorescenceSpectrumWavelengthSettings.ExcitationValue.ToString(CultureInfo.InvariantCulture));
                _exWavelengthList.Add(timeResolved.FluorescenceSpectrumWavelengthSettings.ExcitationValue);
                for (int i = 0; i < steps; i++)
                {
                    _emWavelengthList.Add(start + (i * step));
                }
            }
        }

        /// <summary>
        /// Only the common spectrum setup runs; no wavelengths are listed and no flags are set for
        /// fluorescence polarization.
        /// </summary>
        public void VisitFluorescencePolarization(FluorescencePolarizationReadMode fluorescencePolarization)
        {
            SetupSpectrumSettings(fluorescencePolarization.MaxlineSettings);
        }

        /// <summary>
        /// Imaging has no spectrum configuration here; calling this throws NotSupportedException.
        /// </summary>
        public void VisitImaging(ImagingReadMode imagingReadMode)
        {
            throw new System.NotSupportedException();
        }
    }
}
