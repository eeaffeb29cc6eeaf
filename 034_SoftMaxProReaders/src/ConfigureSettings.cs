/*
 * Configures a plate or cuvette data store for an endpoint read and gathers that read's
 * wavelengths. ConfigureEndpointSettings is a read-mode visitor: a ReadModeBase subclass calls
 * back the matching Visit method. That method first initialises well data through
 * SetupEndpointSettings, then copies wavelengths from the mode's settings into the shared emission
 * and excitation lists, or, for luminescence, writes them as text properties on the data store.
 * Callers then read the lists through the two getter methods, and the public flags show which
 * wavelengths were recorded. Nothing here clears the lists, so every visit appends to what earlier
 * visits added.
 */
using GALRARIX.Utilities;
using SoftMaxPro.ReadersCommon.Properties;
using System.Collections.ObjectModel;
using System.Globalization;

namespace SoftMaxPro.Readers
{
    public class ConfigureSettings
    {
        /// <summary>
        /// Set only by the luminescence visit, together with _emwavelengthsSet; no other code here
        /// reads it.
        /// </summary>
        [System.CLSCompliant(false)]
        public bool _wavelengthsSet;
        /// <summary>
        /// Set when the absorbance visit filled the emission list or the luminescence visit wrote
        /// its wavelength properties; the fluorescence, time-resolved and polarization visits fill
        /// the lists without setting it.
        /// </summary>
        [System.CLSCompliant(false)]
        public bool _emwavelengthsSet;

        //Data
        [System.CLSCompliant(false)]
        protected DocumentModelInterface.IPlateOrCuvetteDataAccess _plateOrCuvetteDataAccess;

        /// <summary>
        /// Absorbance visits store their wavelengths in this emission list as well.
        /// </summary>
        [System.CLSCompliant(false)]
        protected Collection<double> _emWavelengthList = new Collection<double>();

        [System.CLSCompliant(false)]
        protected Collection<double> _exWavelengthList = new Collection<double>();

        public ConfigureSettings(DocumentModelInterface.IPlateOrCuvetteDataAccess plateOrCuvetteDataAccess)
        {
            _plateOrCuvetteDataAccess = plateOrCuvetteDataAccess;
        }

        /// <summary>
        /// Joins each entry's wavelength with single spaces using invariant culture, writing the
        /// word All for entries flagged IsAll, then trims the trailing space. Entries All, 560 and
        /// 620.5 give "All 560 620.5"; an empty list gives an empty string.
        /// </summary>
        public string GetLuminescenceWavelengths(SettingsModel.MaxlineLuminescenceWavelengthSettings wavelengthSettings)
        {
            string wavelengths = "";
            var settingsLuminescenceWavelengths=wavelengthSettings.LuminescenceWavelengths;
            foreach (SettingsModel.LuminescenceWavelength wavelengthEntry in settingsLuminescenceWavelengths)
            {
                wavelengths = wavelengths + (wavelengthEntry.IsAll == true
                    ? "All "
                    : wavelengthEntry.Wavelength.ToString(CultureInfo.InvariantCulture) + " ");
            }
            return wavelengths.TrimEnd();
        }

        /// <summary>
        /// Returns the field itself rather than a copy, so callers see later additions and their
        /// own changes reach this object.
        /// </summary>
        public Collection<double> GetEmissionWavelengthList()
        {
            return _emWavelengthList;
        }

        public Collection<double> GetExcitationWavelengthList()
        {
            return _exWavelengthList;
        }
    }

    public class ConfigureEndpointSettings : ConfigureSettings, IReadModeVisitor
    {
        public ConfigureEndpointSettings(DocumentModelInterface.IPlateOrCuvetteDataAccess plateOrCuvetteDataAccess)
            :
                base(plateOrCuvetteDataAccess)
        {
        }

        /// <summary>
        /// Initialises per-well numeric storage sized by the time and spectral sample counts, marks
        /// the data as not timed and tags the plate type as endpoint. The path-check variant runs
        /// only when the store is a plate and path check is on; a cuvette store, or a plate without
        /// path check, gets the plain initialisation.
        /// </summary>
        private void SetupEndpointSettings(SettingsModel.MaxlineSettings settings)
        {
            {
                DocumentModelInterface.IPlateDataAccess plateDataAccess=_plateOrCuvetteDataAccess as DocumentModelInterface.IPlateDataAccess;
                if (plateDataAccess != null && settings.IsPathCheckUsed)
                {
                    plateDataAccess.InitializeNumericalWellDataWithPathCheck((ushort)settings.NumberOfTimeSamples,
                        (ushort)settings.NumberOfSpectralSamples);
                }
                else
                {
                    _plateOrCuvetteDataAccess.InitializeNumericalWellData((ushort)settings.NumberOfTimeSamples,
                        (ushort)settings.NumberOfSpectralSamples);
                }
                _plateOrCuvetteDataAccess.SetDataTimed(false);
                _plateOrCuvetteDataAccess.SetProperty("!PlateType",Resources.Endpoint);
            }
        }

        public void VisitAbsorbance(AbsorbanceReadMode absorbance)
        {
            SetupEndpointSettings(absorbance.MaxlineSettings);

            // AbsorbanceWavelengthSettings is null when the wavelength settings are of another
            // type. The generic value list is then used instead, and if that is also null the list
            // and the flag stay unchanged.
            if (absorbance.AbsorbanceWavelengthSettings != null)
            {
                foreach (ReaderInterface.WavelengthObject wavelengthEntry in absorbance.AbsorbanceWavelengthSettings.WavelengthList)
                {
                    _emWavelengthList.Add(wavelengthEntry.Wavelength);
                }
                _emwavelengthsSet = true;
            }
            else
            {
                Collection<double> wavelengthValues =
                    absorbance.MaxlineSettings.WavelengthSettings.GetWavelengthValuesList();
                if (wavelengthValues != null)
                {
                    foreach (var wavelength in wavelengthValues)
                    {
                        _emWavelengthList.Add(wavelength);
                    }
                    _emwavelengthsSet = true;
                }
            }
        }

        public void VisitFluorescence(FlourescenceReadMode fluorescence)
        {
            SetupEndpointSettings(fluorescence.MaxlineSettings);

            // Each selection appends its emission value to one list and its excitation value to
            // the other in the same step.
            foreach (SettingsModel.FluorescenceWavelength wavelengthSelection in fluorescence.FluorescenceWavelengthSettings.WavelengthList)
            {
                _emWavelengthList.Add(wavelengthSelection.EmissionWavelength);
                _exWavelengthList.Add(wavelengthSelection.ExcitationWavelength);
            }
        }

        public void VisitLuminescence(LuminescenceReadMode luminescence)
        {
            SetupEndpointSettings(luminescence.MaxlineSettings);

            // Luminescence stores its wavelengths as one space-separated text instead of in the
            // lists; the same text goes to both the !Wavelengths and !EmWavelengths properties.
            var wavelengths = GetLuminescenceWavelengths(luminescence.LuminescenceWavelengthSettings);
            _plateOrCuvetteDataAccess.SetProperty("!Wavelengths", wavelengths);
            _plateOrCuvetteDataAccess.SetProperty("!EmWavelengths", wavelengths);
            _wavelengthsSet = _emwavelengthsSet = true;
        }

        public void VisitTimeResolved(TimeResolveReadMode timeResolved)
        {
            SetupEndpointSettings(timeResolved.MaxlineSettings);

            foreach (SettingsModel.FluorescenceWavelength wavelengthSelection in timeResolved.FluorescenceWavelengthSettings.WavelengthList)
            {
                _emWavelengthList.Add(wavelengthSelection.EmissionWavelength);
                _exWavelengthList.Add(wavelengthSelection.ExcitationWavelength);
            }
        }

        public void VisitFluorescencePolarization(FluorescencePolarizationReadMode fluorescencePolarization)
        {
            SetupEndpointSettings(fluorescencePolarization.MaxlineSettings);

            foreach (SettingsModel.FluorescenceWavelength wavelengthSelection in fluorescencePolarization.FluorescenceWavelengthSettings.WavelengthList)
            {
                _emWavelengthList.Add(wavelengthSelection.EmissionWavelength);
                _exWavelengthList.Add(wavelengthSelection.ExcitationWavelength);
            }
            _plateOrCuvetteDataAccess.SetDataIsFP(true);
        }

        public void VisitImaging(ImagingReadMode imagingReadMode)
        {
            // Imaging modes, including ImageAnalysisReadMode, reach this method and always throw,
            // so they cannot be configured as an endpoint read here.
            throw new System.NotSupportedException();
        }
    }
}
