/*
 * Wraps the base reader with filter-slider handling. After initialization, and after each drawer
 * open or close, SetupFilter refreshes the instrument and updates its cartridge information.
 * Before a read, IsSelectedCartridgeInInstrument refreshes the filters again and checks that the
 * excitation and emission carriers hold a filter for each wavelength the settings need, naming the
 * side that is missing. New reads are refused while inject mode is active, LMB settings get their
 * read from ReadFactory, and the finalizer stops the camera.
 */
using Apex.Device;
using Apex.Device.Cartridges;
using Apex.Device.Filters;
using Apex.Device.Methods;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using SoftMaxPro.GimliPlugin;
using SoftMaxPro.LMBPlugIn;
using SoftMaxPro.Logger;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ParadigmPlugIn.DeviceDetection;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.Readers;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReadersiD5.Settings;
using System;
using System.Collections.Concurrent;
using System.ComponentModel.Design;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;

namespace SoftMaxPro.ReadersiD5
{
    public class ReadersiD5Reader : GimliReader
    {
        public ReadersiD5Reader(bool automated, IInstrumentDetector detector) : base(automated, detector)
        {
        }
        /// <summary>
        /// An exception that escapes a finalizer ends the process, so failures here are only
        /// logged. A reader that is not the fluorescence type, or has no transport controller,
        /// skips the stop through the null-conditional calls.
        /// </summary>
        ~ReadersiD5Reader()
        { 
            try
            {
                FluoroGimli fl= Reader as FluoroGimli;
                fl?.GeTransportController()?.CameraFunctions.StopCamera();
            }
            catch (Exception e)
            {
                SmpLogger.Error("Error stopping camera during reader cleanup. " + e.Message);
            }
        }
        /// <summary>
        /// Filters are refreshed after base initialization, and the base status is returned
        /// unchanged even if SetupFilter logs an error.
        /// </summary>
        public override ReaderStatus Initialize(string communicationName, int version)
        {
            ReaderStatus status= base.Initialize(communicationName, version);
            SetupFilter();
            return status;
        }

        /// <summary>
        /// Returns null while inject mode is active, so callers must handle a missing read.
        /// Settings that are not LMB settings fall back to the base reader's read.
        /// </summary>
        public override IParadigmRead SetupNewRead(IParadigmSettings paradigmSettings, IDataReady dataReady)
        {
            if (IsInInjectmode(true, IsAutomated))
                return null;

            ILMBSettings lmbSettings = paradigmSettings as ILMBSettings;
            return lmbSettings != null ? ReadFactory.GetReadersiD5Read(this, lmbSettings, dataReady) :
                base.SetupNewRead(paradigmSettings, dataReady);
        }

        /// <summary>
        /// Refreshes only when a reader exists, is connected and is not busy; otherwise the call
        /// does nothing. Errors are logged and never rethrown. Device and general errors also go
        /// through CheckIfInstrumentIsNotConnected, while remoting errors are only logged.
        /// </summary>
        public void SetupFilter()
        {
            try
            {
                if (Reader != null && !Reader.InstrumentBusy() && Reader.Connected)
                {
                    Reader.Refresh();
                    UpdateCartridgesWitheasType();
                }
            }
            catch (RemotingException e)
            {
                SmpLogger.Error("Retrieving FilterSliders from Instrument but Instrument is not connected. " + e);
            }
            catch (DeviceException e)
            {
                SmpLogger.Error("Error retrieving FilterSlider Information from Instrument. DeviceException: " +
                                   e.Message);
                CheckIfInstrumentIsNotConnected(e, true);
            }
            catch (Exception e)
            {
                SmpLogger.Error("Error retrieving FilterSlider Information from Instrument. " + e.Message);
                CheckIfInstrumentIsNotConnected(e, true);
            }
        }
        public override void OpenCloseUpperDrawer()
        {
            if (IsInInjectmode(true, IsAutomated))
                return;
            if (IsInInjectmode(true, false))
            {
                return;
            }
            // Toggles the excitation slider, ejecting it if loaded and loading it otherwise, then
            // refreshes the filter info so later cartridge checks see the new state.
            if (DirectAccess.IsExcitationFilterSliderLoaded())
                DirectAccess.EjectExcitationFilters();
            else
                DirectAccess.LoadExcitationFilters();
            SetupFilter();
        }
        public override void OpenCloseLowerDrawer()
        {
            if (IsInInjectmode(true, IsAutomated))
                return;
            if (IsInInjectmode(true, false))
            {
                return;
            }
            // Same toggle for the emission slider, followed by the same refresh.
            if (DirectAccess.IsEmissionFilterSliderLoaded())
                DirectAccess.EjectEmissionFilters();
            else
                DirectAccess.LoadEmissionFilters();
            SetupFilter();
        }
        /// <summary>
        /// Non-FP settings always pass. FP needs the carrier to hold both a horizontal and a
        /// vertical polarizer entry named "No Filter"; a carrier with only the horizontal entry,
        /// for example, fails.
        /// </summary>
        private bool IsPolyFilmInstalled(FilterCarrier fc, ReadersiD5WavelengthSettings wls)
        {
            if (!wls.IsFP)
                return true;
            bool down = false;
            bool up = false;
            foreach (var mf in fc.Filters)
            {
                if (mf.PolFilm == PolarizationFilm.Horizontal && mf.Name == "No Filter")
                    up = true;
                if (mf.PolFilm == PolarizationFilm.Vertical && mf.Name == "No Filter")
                    down = true;
            }

            return up && down;
        }
        /// <summary>
        /// Reports whether the carrier holds a filter for every wavelength the settings need on the
        /// given side. Luminescence settings check only the emission side, using each luminescence
        /// wavelength formatted as a whole number. For other reads, a side not set to filters falls
        /// back to the polarization-film check; otherwise the first NrOfWavelengthPairs excitation
        /// or emission values are checked. Settings of neither type pass.
        /// </summary>
        private bool IsFilterInstalled(IMultimodeSettings settings, bool excitation , FilterCarrier fc)
        {
            int nrOfWavelengthsToCheck = 1;
            string[] wavelengthsToCheck = null;
            FilterMeasureTech ft = FilterMeasureTech.Fluorescence;

            ParadigmTuneLumiWavelengthSettings luminescenceSettings = settings.WavelengthSettings as ParadigmTuneLumiWavelengthSettings;
            if (luminescenceSettings != null)
            {
                // For luminescence, the excitation side always passes, and so does an emission
                // side that is not set to filters.
                if ((luminescenceSettings.UseEmissionFilter != WavelengthSource.Filter || excitation))
                    return true;
                
                ft = FilterMeasureTech.Luminescence;

                nrOfWavelengthsToCheck = luminescenceSettings.LuminescenceWavelengths.Count;
                wavelengthsToCheck = new string[nrOfWavelengthsToCheck];
                for (int i = 0; i < luminescenceSettings.LuminescenceWavelengths.Count ;i++)
                {
                    wavelengthsToCheck[i] = luminescenceSettings.LuminescenceWavelengths[i].Wavelength.ToString("0");
                }
            }
            else
            {
                ReadersiD5WavelengthSettings parWavelengthSettings = settings.WavelengthSettings as ReadersiD5WavelengthSettings;
                if (parWavelengthSettings == null)
                    return true;

                if (excitation && parWavelengthSettings.UseExcitationFilter != WavelengthSource.Filter)
                    return IsPolyFilmInstalled(fc, parWavelengthSettings);

                if (!excitation && parWavelengthSettings.UseEmissionFilter != WavelengthSource.Filter)
                    return IsPolyFilmInstalled(fc, parWavelengthSettings);

                wavelengthsToCheck = new string[] { parWavelengthSettings.Emission.ToString(), parWavelengthSettings.Emission2.ToString(), parWavelengthSettings.Emission3.ToString(), parWavelengthSettings.Emission4.ToString() };

                if(excitation)
                    wavelengthsToCheck = new string[] { parWavelengthSettings.Excitation.ToString(), parWavelengthSettings.Excitation2.ToString(), parWavelengthSettings.Excitation3.ToString(), parWavelengthSettings.Excitation4.ToString() };
                nrOfWavelengthsToCheck = parWavelengthSettings.NrOfWavelengthPairs;

                if (settings.ReadMode == ReadMode.FluorescencePolarization)
                    ft = FilterMeasureTech.Polarization;
                if(settings.ReadMode == ReadMode.FluorescencePolarization)
                    ft = FilterMeasureTech.TRFPolarization;
                if (settings.ReadMode == ReadMode.Absorbance)
                    ft = FilterMeasureTech.Absorbance;
            }

            if (wavelengthsToCheck[0] == null)
                return false;
            // Stops at the first wavelength the carrier lacks for the chosen measurement
            // technique; with 2 pairs, for example, only entries 0 and 1 are checked.
            for (int index = 0; index < nrOfWavelengthsToCheck; ++index)
            {                
                if (!fc.IsFilterInstalled(wavelengthsToCheck[index], ft))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// A disconnected instrument is treated as having the cartridge. Otherwise the filters are
        /// refreshed and each side is checked, and if both fail the two names are joined with "
        /// &amp; ". The base check runs only when both sides pass, and it may reassign
        /// missingCartridge.
        /// </summary>
        public override bool IsSelectedCartridgeInInstrument(IMultimodeSettings paradigmSettings, out string missingCartridge)
        {

            missingCartridge = "";

            if (!IsConnected())
                return true;
            SetupFilter();

            if (!IsFilterInstalled(paradigmSettings, true, Config.ExcitationFilters))
                missingCartridge = Properties.Resources.ExcitationFilter;

            if (!IsFilterInstalled(paradigmSettings, false, Config.EmissionFilters))                            
                missingCartridge += (string.IsNullOrEmpty(missingCartridge) ? "" : " & ") + Properties.Resources.EmissionFilter;

            if (!string.IsNullOrEmpty(missingCartridge))
                return false;
            
            return base.IsSelectedCartridgeInInstrument(paradigmSettings, out missingCartridge);
        }

        /// <summary>
        /// A non-empty type skips the base lookup and asks the provider for a method with an empty
        /// name on this reader, using the provider's first filter set, or null when it has none.
        /// </summary>
        protected override IDetectMethod CreateMethodFromProvider(MethodProvider provider, string type)
        {
            if (string.IsNullOrEmpty(type))
                return base.CreateMethodFromProvider(provider, type);

            return provider.GetMethod(string.Empty, Reader, provider.FilterSets.FirstOrDefault());
        }

    }
}
