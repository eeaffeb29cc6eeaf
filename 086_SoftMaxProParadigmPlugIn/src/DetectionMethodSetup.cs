/*
 * Translates the plug-in's stored read settings into parameter values on a device detection method
 * before a plate read. UpdateMethodParameters is the entry point. It branches on the measurement
 * technique into an absorbance path or a shared non-absorbance path, and each path then branches
 * on the read type: endpoint, kinetic, spectrum, well scan or membrane scan. Parameters are found
 * by name while walking method.Parameters, range-checked with CheckMinMax and then assigned, so an
 * out-of-range double stops the setup with an exception. The settings object is written as well as
 * read: read order, read-mode titles, PMT visibility flags and a reader dictionary entry are
 * updated along the way.
 */
using System;
using System.Globalization;
using System.Linq;
using Apex.Device;
using Apex.Device.Methods;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using Apex.Extensibility.Layouts;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.ParadigmPlugIn
{
    /// <summary>
    /// Implements IDetectionMethodSetup for one wavelength index. Instances come only from Generate
    /// or from subclasses, because the constructor is protected.
    /// </summary>
    public class DetectionMethodSetup : IDetectionMethodSetup
    {
        /// <summary>
        /// Settings used by every step. Several steps also write back into them, for example
        /// ReadOrder, ReadModeTitle and the PMT visibility flags.
        /// </summary>
        protected readonly IParadigmSettings mSettings;
        /// <summary>
        /// Chooses which absorbance wavelength entry the path-check and well-scan setups use, and
        /// how the multi-wavelength loop trims its list.
        /// </summary>
        private readonly int mWavelengthIndex;
        /// <summary>
        /// Used only by the membrane scan setup, which receives it unchanged.
        /// </summary>
        protected IExternalDataReadArgs mExternalDataReadArgs;

        /// <summary>
        /// Rejects a null settings object up front. The wavelength index and read arguments are
        /// stored without checks.
        /// </summary>
        public static IDetectionMethodSetup Generate(IParadigmSettings settings, int wavelengthIndex, IExternalDataReadArgs externalDataReadArgs)
        {
            if (settings == null) throw new ArgumentNullException("settings");
            return new DetectionMethodSetup(settings, wavelengthIndex, externalDataReadArgs);
        }

        protected DetectionMethodSetup(IParadigmSettings settings, int wavelengthIndex, IExternalDataReadArgs externalDataReadArgs)
        {
            mSettings = settings;
            mWavelengthIndex = wavelengthIndex;
            mExternalDataReadArgs = externalDataReadArgs;
        }

        /// <summary>
        /// Spectrum reads first switch MeasType to a wavelength scan, and the technique setup that
        /// follows may change further values. Techniques not listed in the switch leave the method
        /// untouched.
        /// </summary>
        public void UpdateMethodParameters(IDetectMethod method, ILabware labw, ILayout layout) {

            if (mSettings.ReadType == ReadType.Spectrum) {
                method.MeasType = MeasureTypes.WavelengthScan;
            }
            switch (mSettings.SelectedMethod)
            {
                case MeasureTech.Absorbance:
                    SetupAbsorbanceProtocol(method, labw, layout);
                    break;
                case MeasureTech.FluorescencePolarization:
                    SetupNonAbsorbanceProtocol(method, labw, layout);
                    // Only fluorescence polarization gets this reader dictionary entry, and it is
                    // added after the shared non-absorbance setup has run.
                    mSettings.GetReaderDictionary().AddItem("IsFluorescencePolarization", true);
                    break;
                case MeasureTech.DualLuminescence:
                case MeasureTech.FluorescenceIntensityTop:
                case MeasureTech.AlphaScreen:
                case MeasureTech.Luminescence:
                case MeasureTech.TimeResolvedFluorescence:
                case MeasureTech.BRET:
                case MeasureTech.Richflex:
                case MeasureTech.TimeResolved320:
                case MeasureTech.Chemiluminescence:
                case MeasureTech.BaseLuminescence:
                case MeasureTech.FluorescenceRET:
                case MeasureTech.TimeResolvedFRET:
                // HTRF is the same value as TimeResolvedFRET, so it needs no case of its own.
                    SetupNonAbsorbanceProtocol(method, labw, layout);
                    break;
            }
            
        }

        /// <summary>
        /// Sets up an absorbance read: it adjusts the read order, hands plate and layout to the
        /// method, then writes the wavelength and read-type values.
        /// </summary>
        protected void SetupAbsorbanceProtocol(IDetectMethod method, ILabware labw, ILayout layout)
        {
            // Path check is not combined with the DoubleM read order. The order is changed to
            // MatrixScan in both the settings and the layout before the layout is handed to the
            // method, so the method receives the changed direction.
            if (mSettings.PathCheckSettings.IsPathCheckSelected && ((ParadigmMoreSettings)mSettings.MoreSettings).ReadOrder == ProcModes.DoubleM)
            {
                ((ParadigmMoreSettings)mSettings.MoreSettings).ReadOrder = ProcModes.MatrixScan;
                layout.MeasurementDirection = ProcModes.MatrixScan;
            }
            UpdateMethodWithPlateAndLayout(method, layout, labw);
            switch (mSettings.ReadType)
            {
                case ReadType.Endpoint:
                    // With path check in use, an end-point read writes the single wavelength
                    // chosen by mWavelengthIndex. Otherwise the whole multi-wavelength list is
                    // written.
                    if (mSettings.IsPathCheckUsed)
                        SetupAbsorbancePathCheckProtocol(method);
                    else
                        SetupAbsorbanceEndPointProtocol(method);
                    break;
                case ReadType.Kinetic:
                    // Kinetic reads write the wavelengths first, then the cycle count and
                    // interval.
                    SetupAbsorbanceKineticProtocol(method);
                    SetupKineticProtocol(method, layout, labw);
                    break;
                case ReadType.Spectrum:
                    SetupSpectrumProtocol(method);
                    break;
                case ReadType.WellScan:
                    // Well scans reuse the single-wavelength path-check setup, then size the
                    // detection area.
                    SetupAbsorbanceWellScanProtocol(method);
                    SetupWellScanProtocol(method);
                    break;
            }
        }

        /// <summary>
        /// The as-casts mean only methods that implement the labware or layout consumer interfaces
        /// are notified, with labware passed before layout. A method that implements neither is
        /// left unchanged.
        /// </summary>
        protected static void UpdateMethodWithPlateAndLayout(IDetectMethod readMethod, ILayout layout, ILabware readLabware)
        {
            if ((readMethod as ILabwareConsumer) != null)
                (readMethod as ILabwareConsumer).OnLabwareChanged(readLabware);
            if ((readMethod as ILayoutConsumer) != null)
                (readMethod as ILayoutConsumer).OnLayoutChanged(layout);
        }

        protected void SetupAbsorbancePathCheckProtocol(IDetectMethod method)
        {
            // Returns without changes when the wavelength settings are not the absorbance type.
            var wls = mSettings.WavelengthSettings as ParadigmAbsorbanceWavelengthSettings;
            if (wls == null) return;

            wls.ReadModeTitle = method.FilterCarriers;
            //Setting the wavelength parameters
            foreach (var para in method.Parameters)
            {
                // The match is a case-insensitive substring test. Every parameter whose name
                // contains "excitationwl", such as MethodExcitationWL or MethodExcitationWL2,
                // receives the same value: the entry at mWavelengthIndex.
                if (para.Name.ToLower().Contains("excitationwl"))
                {
                    //depending on the selcted wavelength index configure the read params
                    CheckMinMax(wls.WavelengthList[mWavelengthIndex].Wavelength, para);
                    para.Value = wls.WavelengthList[mWavelengthIndex].Wavelength;
                }

                // FlyMode mirrors the speed-read switch. Speed becomes "Speed" when the switch is
                // on and "Performance" when it is off.
                if (para.Name == "FlyMode")
                    para.Value = mSettings.SpeedReadSettings.SpeedReadEnabled;
                if (para.Name == "Speed")
                    para.Value = mSettings.SpeedReadSettings.SpeedReadEnabled ? "Speed" : "Performance";
            }
        }

        /// <summary>
        /// Absorbance well scans use the same single-wavelength setup as path check.
        /// </summary>
        protected void SetupAbsorbanceWellScanProtocol(IDetectMethod method)
        {
            SetupAbsorbancePathCheckProtocol(method);
        }

        /// <summary>
        /// Writes the absorbance wavelengths to consecutively numbered MethodExcitationWL
        /// parameters. Its two callers, the kinetic and end-point wrappers, both pass true for
        /// flyModeAllowed, so FlyMode and Speed are always written from the speed-read settings
        /// here.
        /// </summary>
        private void SetupAbsorbanceMultiWLProtocol(IDetectMethod method, bool flyModeAllowed)
        {
            var wls = mSettings.WavelengthSettings as ParadigmAbsorbanceWavelengthSettings;
            if (wls == null) return;

            // Only the setup for wavelength index 0 turns on multi-mode when more than one
            // spectral sample is configured.
            if (mSettings.WavelengthSettings.NumberOfSpectralSamples > 1 && mWavelengthIndex == 0)
                method.MeasType = MeasureTypes.MultiMode;

            wls.ReadModeTitle = method.FilterCarriers;

            int index = 0;

            // Runs before the wavelength loop because it writes FlyMode from the PMT on-the-fly
            // setting. The loop below then overwrites FlyMode with the speed-read value.
            SetupMethodNonWavelengthParameters(method);

            //Setting the wavelength parameters
            for (var i = 0; i < wls.WavelengthList.Count; i++) {

                // With path check in use and more than four wavelengths, the list is trimmed.
                // Example with five wavelengths (5 + 2 = 7 > 6): for mWavelengthIndex 0 the last
                // entry is skipped, leaving four. For mWavelengthIndex 2, entries 0 and 1 are
                // skipped, leaving three. With four or fewer wavelengths nothing is skipped.
                if (mSettings.IsPathCheckUsed && wls.WavelengthList.Count + 2 > 6)
                {
                    if (mWavelengthIndex == 0 && i == wls.WavelengthList.Count - 1) continue;
                    if (mWavelengthIndex > 0 && mWavelengthIndex > i) continue;
                }
                // Names count only the wavelengths actually written: index 0 gives
                // "MethodExcitationWL", 1 gives "MethodExcitationWL2" and 2 gives
                // "MethodExcitationWL3". A skipped entry does not advance index, because continue
                // bypasses index++.
                var mexParaName = "MethodExcitationWL" + (index > 0 ? (index + 1).ToString() : "");
                // The whole parameter list is scanned once per wavelength, so FlyMode and Speed
                // are given the same value on every pass.
                foreach (var para in method.Parameters)
                {
                    if (para.Name == mexParaName)
                    {
                        CheckMinMax(wls.WavelengthList[i].Wavelength, para);
                        para.Value = wls.WavelengthList[i].Wavelength;
                    }
                    if (para.Name == "FlyMode" && flyModeAllowed)
                    {
                        para.Value = mSettings.SpeedReadSettings.SpeedReadEnabled;
                    }
                    if (para.Name == "Speed" && flyModeAllowed)
                    {
                        para.Value = mSettings.SpeedReadSettings.SpeedReadEnabled ? "Speed" : "Performance";
                    }
                }
                index++;
            }

            // When the multi-mode flag is set, by this method or earlier, the parameter at
            // position 6 receives the number of wavelengths written. In the trimmed example above
            // with mWavelengthIndex 2, that number is 3.
            if ((method.MeasType & MeasureTypes.MultiMode) == MeasureTypes.MultiMode) method.Parameters[6].Value = index;
        }

        protected void SetupAbsorbanceKineticProtocol(IDetectMethod method)
        {
            SetupAbsorbanceMultiWLProtocol(method, true);
        }

        protected void SetupAbsorbanceEndPointProtocol(IDetectMethod method)
        {
            SetupAbsorbanceMultiWLProtocol(method, true);
        }

        /// <summary>
        /// Shared by all non-absorbance techniques. The steps run in this order: wavelength
        /// parameters, non-wavelength parameters, refreshed PMT visibility, plate and layout, then
        /// read-type extras. Endpoint reads add nothing at the end.
        /// </summary>
        protected void SetupNonAbsorbanceProtocol(IDetectMethod method, ILabware labw, ILayout layout)
        {
            // Methods that implement ITunableWL take the tunable path and the others take the
            // filter path. On the filter path a failed as-cast gives null, and
            // SetupXMethodWavelengthParameters then returns without changes.
            if (method is ITunableWL)
                SetupMethodTuneWavelengthParameters(method, mSettings.WavelengthSettings);
            else
                SetupMethodWavelengthParameters(method, mSettings.WavelengthSettings as ParadigmWavelengthSettings);
            SetupMethodNonWavelengthParameters(method);
            mSettings.UpdatePmtSettingsVisibility();
            UpdateMethodWithPlateAndLayout(method, layout, labw);

            switch (mSettings.ReadType)
            {
                case ReadType.Endpoint:
                    break;
                case ReadType.Kinetic:
                    SetupKineticProtocol(method, layout, labw);
                    break;
                case ReadType.Spectrum:
                    SetupSpectrumProtocol(method);
                    break;
                case ReadType.WellScan:
                    SetupWellScanProtocol(method);
                    break;
                case ReadType.MembraneScan:
                    SetupMembraneScanProtocol(method);
                    break;
            }
        }

        /// <summary>
        /// Hands the whole membrane scan setup to MembraneScanReadSetup, passing along the stored
        /// read arguments.
        /// </summary>
        private void SetupMembraneScanProtocol(IDetectMethod method)
        {
            MembraneScanReadSetup.SetupMembraneScanProtocol(mSettings, method, mExternalDataReadArgs);
        }

        /// <summary>
        /// Virtual hook. By default it pulls the more-settings and PMT settings out of mSettings.
        /// </summary>
        protected virtual void SetupMethodNonWavelengthParameters(IDetectMethod method)
        {
            SetupMethodNonWavelengthParameters(method, mSettings);
        }

        /// <summary>
        /// Internal and static, so it can be called with any settings object. If either cast fails,
        /// the three-argument overload receives null and writes nothing.
        /// </summary>
        internal static void SetupMethodNonWavelengthParameters(IDetectMethod method, IParadigmSettings settings)
        {
            var settingsM = settings.MoreSettings as ParadigmMoreSettings;
            var pmtSetting = settings.SensitivitySettings as ParadigmPMTSettings;
            SetupMethodNonWavelengthParameters(method, settingsM, pmtSetting);
        }

        /// <summary>
        /// The five luminescence-type techniques listed use the luminescence wavelength settings,
        /// and every other technique uses the excitation/emission pair settings. A settings object
        /// of the wrong type casts to null, and the chosen method then returns early.
        /// </summary>
        protected void SetupMethodTuneWavelengthParameters(IDetectMethod method, WavelengthSettings settings)
        {
            if (method.MeasTech == MeasureTech.AlphaScreen ||
                method.MeasTech == MeasureTech.BaseLuminescence ||
                method.MeasTech == MeasureTech.BRET ||
                method.MeasTech == MeasureTech.Luminescence ||
                method.MeasTech == MeasureTech.Chemiluminescence)
                SetupMethodTuneLumiWavelengthParameters(method, settings as ParadigmTuneLumiWavelengthSettings);
            else {
                SetupMethodTuneFL_TRFWavelengthParameters(method, settings as ParadigmTuneWavelengthSettings);
            }
        }

        protected virtual void SetupMethodTuneFL_TRFWavelengthParameters(IDetectMethod method, ParadigmTuneWavelengthSettings settings)
        {
            if (settings == null || method == null) return;

            // More than one excitation/emission pair switches the method to multi-mode.
            if (settings.NrOfWavelengthPairs > 1) method.MeasType = MeasureTypes.MultiMode;

            // The selector exists only when the method supports advanced wavelength selection.
            // Where it reports an external excitation or emission source, the wavelength for that
            // side is not written.
            var twl = method as IAdvancedWavelengthSelection;
            IAdvancedWavelengthSelector sel = twl != null ? twl.GetSelector() : null;

            settings.ReadModeTitle = method.FilterCarriers;

            // Pairs 1 to 4 sit at array positions 0 to 3, read as exs[i - 1] and ems[i - 1] below.
            double[] exs = {
                settings.Excitation, settings.Excitation2, settings.Excitation3, settings.Excitation4
            };
            double[] ems =
            {
                settings.Emission, settings.Emission2, settings.Emission3, settings.Emission4
            };

            foreach (var para in method.Parameters)
            {
                // For i from 1 to 4 the suffix is empty for 1 and "2", "3" or "4" otherwise,
                // giving ExcitationFilter, ExcitationFilter2 and so on. A pair is written only if
                // NrOfWavelengthPairs >= i, so with 2 pairs the parameters for pairs 3 and 4 keep
                // their old values.
                for (int i = 1; i < 5; ++i)
                {
                    var append = string.Format("{0}", i < 2 ? "" : i.ToString("0"));
                    if (para.Name == "ExcitationFilter" + append && settings.NrOfWavelengthPairs >= i)
                    {
                        if (sel == null || sel.SelectedExcitationSource != WavelengthSource.External)
                        {
                            CheckMinMax(exs[i - 1], para);
                            para.Value = exs[i - 1];
                        }
                    }
                    if (para.Name == "EmissionFilter" + append && settings.NrOfWavelengthPairs >= i)
                    {
                        if (sel == null || sel.SelectedEmissionSource != WavelengthSource.External)
                        {
                            CheckMinMax(ems[i - 1], para);
                            para.Value = ems[i - 1];
                        }
                    }
                    // Emission2Filter plus the suffix takes the next pair's emission, ems[i].
                    // Emission2Filter gets Emission2, Emission2Filter2 gets Emission3 and
                    // Emission2Filter3 gets Emission4. Emission2Filter4 has no entry, and the
                    // bounds test skips it.
                    if (para.Name == "Emission2Filter" + append && settings.NrOfWavelengthPairs >= i)
                    {
                        if (sel == null || sel.SelectedEmissionSource != WavelengthSource.External)
                        {
                            if (i < ems.Length)
                            {
                                CheckMinMax(ems[i], para);
                                para.Value = ems[i];
                            }
                        }
                    }
                }

                // This chain runs once per parameter, separately from the pair loop above.
                if (para.Name == "NrOfWavelengthPairs") {
                    CheckMinMax(settings.NrOfWavelengthPairs, para);
                    para.Value = settings.NrOfWavelengthPairs;
                }

                else if (para.Name == "ExBandWidth") {
                    // CheckMinMax throws only for a double outside Min and Max. After that, the
                    // bandwidth is written only when supported bandwidths are listed and
                    // IsValueLegal accepts the value; otherwise the parameter keeps its value.
                    CheckMinMax(settings.BandwidthSettings.SelectedExBandwidth, para);
                    if (settings.BandwidthSettings.AllSupportedExBandwidths.Count > 0 &&
                        para.IsValueLegal(settings.BandwidthSettings.SelectedExBandwidth))
                        para.Value = settings.BandwidthSettings.SelectedExBandwidth;
                }

                else if (para.Name == "EmBandWidth") {
                    CheckMinMax(settings.BandwidthSettings.SelectedEmBandwidth, para);
                    if (settings.BandwidthSettings.AllSupportedEmBandwidths.Count > 0 &&
                        para.IsValueLegal(settings.BandwidthSettings.SelectedEmBandwidth))
                        para.Value = settings.BandwidthSettings.SelectedEmBandwidth;
                }
            }
        }

        /// <summary>
        /// Returns silently for legal values and for values that are not doubles. A double rejected
        /// by IsValueLegal throws only if it is below Min or above Max. Example: with Min 200, Max
        /// 1000 and value 150.0, the message is the parameter's Description followed by "150 lower
        /// than minimum 200". A boxed int, such as a collection Count, is not a double and never
        /// throws here. A rejected double that lies inside the range also returns without throwing.
        /// </summary>
        protected static void CheckMinMax(object newValue, MethodParameter para) {
            if (para.IsValueLegal(newValue)) return;
            if (!(newValue is double)) return;

            if (para.Min > (double) newValue)
                throw new Exception(String.Format("{2} {0} lower than minimum {1}", newValue, para.Min,
                    para.Description));
            if (para.Max < (double)newValue)
                throw new Exception(String.Format("{2} {0} higher than maximum {1}", newValue, para.Max,
                    para.Description));
        }

        /// <summary>
        /// Writes up to four luminescence emission wavelengths, taken from the list in order.
        /// </summary>
        protected static void SetupMethodTuneLumiWavelengthParameters(IDetectMethod method, ParadigmTuneLumiWavelengthSettings settings) {

            if (settings == null || method == null) return;

            // More than one luminescence wavelength switches the method to multi-mode.
            if (settings.LuminescenceWavelengths.Count > 1) method.MeasType = MeasureTypes.MultiMode;

            var twl = method as IAdvancedWavelengthSelection;
            IAdvancedWavelengthSelector sel = twl != null ? twl.GetSelector() : null;

            // When the settings ask for an external emission source, the selector is switched to
            // External if it is not already. This method never switches it back to another source.
            if (sel != null)
            {
                if (settings.UseEmissionFilter == WavelengthSource.External)
                {
                    if (sel.SelectedEmissionSource != WavelengthSource.External)
                        sel.ChangeEmissionSource(WavelengthSource.External);
                }
            }

            settings.ReadModeTitle = method.FilterCarriers;

            //Setting the wavelength parameters
            foreach (var para in method.Parameters)
            {
                // The first emission parameter is accepted under two names. Later ones are written
                // only if the list has enough entries: with two wavelengths, EmissionFilter3 and
                // EmissionFilter4 are left alone.
                if (para.Name == "EmissionFilter" || para.Name == "EmissionFilter1")
                {
                    CheckMinMax(settings.LuminescenceWavelengths[0].Wavelength, para);
                    para.Value = settings.LuminescenceWavelengths[0].Wavelength;
                }
                else if ((para.Name == "Emission2Filter" || para.Name == "EmissionFilter2") && settings.LuminescenceWavelengths.Count > 1)
                {
                    CheckMinMax(settings.LuminescenceWavelengths[1].Wavelength, para);
                    para.Value = settings.LuminescenceWavelengths[1].Wavelength;
                }
                else if (para.Name == "EmissionFilter3" && settings.LuminescenceWavelengths.Count > 2)
                {
                    CheckMinMax(settings.LuminescenceWavelengths[2].Wavelength, para);
                    para.Value = settings.LuminescenceWavelengths[2].Wavelength;
                }
                else if (para.Name == "EmissionFilter4" && settings.LuminescenceWavelengths.Count > 3)
                {
                    CheckMinMax(settings.LuminescenceWavelengths[3].Wavelength, para);
                    para.Value = settings.LuminescenceWavelengths[3].Wavelength;
                }
                else if (para.Name == "NrOfWavelengthPairs") {
                    // Count is an int, so CheckMinMax cannot throw for it.
                    CheckMinMax(settings.LuminescenceWavelengths.Count, para);
                    para.Value = settings.LuminescenceWavelengths.Count;
                }
                else if (para.Name == "EmBandWidth")
                {
                    CheckMinMax(settings.BandwidthSettings.SelectedEmBandwidth, para);
                    // A null bandwidth list counts as empty, and the bandwidth is then not
                    // written.
                    if ((settings.BandwidthSettings?.AllSupportedEmBandwidths?.Count ?? 0) > 0)
                        if (para.IsValueLegal(settings.BandwidthSettings.SelectedEmBandwidth))
                            para.Value = settings.BandwidthSettings.SelectedEmBandwidth;
                }
            }

            // When this is reached from SetupNonAbsorbanceProtocol, the method already implements
            // ITunableWL, so the cast succeeds there.
            if (settings.IsAllWavelengths) (method as ITunableWL).UnfilteredEmission = true;
        }

        /// <summary>
        /// Filter-based wavelength setup that writes up to two excitation and two emission values.
        /// The first of each is accepted under the bare name and under the name ending in 1. It is
        /// public and static, so callers outside this class can reuse it.
        /// </summary>
        public static void SetupXMethodWavelengthParameters(IDetectMethod method, ParadigmWavelengthSettings settings)
        {
            if (settings == null || method == null) return;

            settings.ReadModeTitle = method.FilterCarriers;

            //Setting the wavelength parameters
            foreach (var para in method.Parameters)
            {
                if (para.Name == "ExcitationFilter" || para.Name == "ExcitationFilter1")
                {
                    CheckMinMax(settings.Excitation, para);
                    para.Value = settings.Excitation;
                }
                else if (para.Name == "EmissionFilter" || para.Name == "EmissionFilter1")
                {
                    CheckMinMax(settings.Emission, para);
                    para.Value = settings.Emission;
                }
                else if (para.Name == "EmissionFilter2")
                {
                    CheckMinMax(settings.Emission2, para);
                    para.Value = settings.Emission2;
                }
                else if (para.Name == "ExcitationFilter2")
                {
                    CheckMinMax(settings.Excitation2, para);
                    para.Value = settings.Excitation2;
                }
            }
        }

        /// <summary>
        /// Virtual hook over the static filter setup.
        /// </summary>
        protected virtual void SetupMethodWavelengthParameters(IDetectMethod method, ParadigmWavelengthSettings settings)
        {
            SetupXMethodWavelengthParameters(method, settings);
        }
        
        /// <summary>
        /// Copies timing, pulse and more-settings values onto the matching parameters, then
        /// refreshes which PMT fields are hidden. Does nothing if the method or either settings
        /// object is null.
        /// </summary>
        protected static void SetupMethodNonWavelengthParameters(IDetectMethod method, ParadigmMoreSettings moreSettings, ParadigmPMTSettings pmtSettings)
        {
            if (method == null || moreSettings == null || pmtSettings == null) return;

            foreach (var para in method.Parameters)
            {
                if (para.Name == "IntegrationTime"  || para.Name == "IntegrationTime1")
                {                    
                        // Times are divided by 1000 before writing, so 20000 becomes 20.
                        // IntegrationTime and LedTime are written as current-culture strings with
                        // no range check, for example "0.5" or "0,5" depending on culture. The
                        // delays and the second integration time are written as doubles after
                        // CheckMinMax.
                        para.Value = (pmtSettings.IntegrationTime / 1000.0).ToString(CultureInfo.CurrentCulture);
                }
                else if (para.Name == "LedTime")
                {
                    para.Value = (pmtSettings.ExcitationTime / 1000.0).ToString(CultureInfo.CurrentCulture);
                }
                else if (para.Name == "FlyMode")
                {
                    para.Value = pmtSettings.OnTheFlyDetection;
                }
                else if (para.Name == "FlyModeOptimized" && pmtSettings.OnTheFlyDetection)
                {
                    para.Value = pmtSettings.OnTheFlyDetectionMode;
                }
                else if (para.Name == "Attenuation")
                {
                    para.Value = moreSettings.Attenuation;
                }
                else if (para.Name == "IntegrationTime2")
                {
                    CheckMinMax(pmtSettings.IntegrationTimeSecond / 1000.0, para);
                    para.Value = pmtSettings.IntegrationTimeSecond / 1000.0;
                }
                else if (para.Name == "Deley2MeasTime" || para.Name == "Deley2MeasTime1")
                {
                    CheckMinMax(pmtSettings.MeasurementDelay / 1000.0, para);
                    para.Value = pmtSettings.MeasurementDelay / 1000.0;
                }
                else if (para.Name == "Deley2MeasTime2")
                {
                    CheckMinMax(pmtSettings.MeasurementDelaySecond / 1000.0, para);
                    para.Value = pmtSettings.MeasurementDelaySecond / 1000.0;
                }
                else if (para.Name == "NrOfPulses")
                {
                    CheckMinMax(pmtSettings.NrOfPulses, para);
                    para.Value = pmtSettings.NrOfPulses;
                }
                else if (para.Name == "Normalization")
                {
                    para.Value = moreSettings.Normalization;
                }
                else if (para.Name == "CrosstalkSuppr")
                {
                    para.Value = moreSettings.InterlacedReading;
                }
            }
            // Runs after the values are written, so the visibility flags match the method's
            // parameters.
            UpdateVisibility(method, pmtSettings);

        }

        /// <summary>
        /// Every PMT field starts hidden. After SwitchToNewVersion, each field takes the Hidden
        /// flag of its matching parameter, so a field whose parameter the method lacks stays
        /// hidden.
        /// </summary>
        protected static void UpdateVisibility(IDetectMethod method, ParadigmPMTSettings pmtSettings)
        {
            if (method == null) return;
            pmtSettings.ExcitationTimeIsHidden = true;
            pmtSettings.IntegrationTimeIsHidden = true;
            pmtSettings.IntegrationTimeSecondIsHidden = true;
            pmtSettings.MeasurementDelayIsHidden = true;
            pmtSettings.MeasurementDelaySecondIsHidden = true;
            pmtSettings.NrOfPulsesIsHidden = true;

            pmtSettings.SwitchToNewVersion();

            foreach (var para in method.Parameters)
            {
                if (para.Name == "LedTime")
                {
                    pmtSettings.ExcitationTimeIsHidden = para.Hidden;
                }
                if (para.Name == "IntegrationTime" || para.Name == "IntegrationTime1")
                {
                    pmtSettings.IntegrationTimeIsHidden = para.Hidden;
                }
                if (para.Name == "IntegrationTime2")
                {
                    pmtSettings.IntegrationTimeSecondIsHidden = para.Hidden;
                }
                if (para.Name == "Deley2MeasTime" || para.Name == "Deley2MeasTime1")
                {
                    pmtSettings.MeasurementDelayIsHidden = para.Hidden;
                }
                if (para.Name == "Deley2MeasTime2")
                {
                    pmtSettings.MeasurementDelaySecondIsHidden = para.Hidden;
                }
                if (para.Name == "NrOfPulses")
                {
                    pmtSettings.NrOfPulsesIsHidden = para.Hidden;
                }
            }
        }

        /// <summary>
        /// Tunable methods go to the luminescence spectrum setup when the read mode is
        /// luminescence, and to the excitation/emission setup otherwise. Other methods get start,
        /// end and step through named parameters.
        /// </summary>
        protected void SetupSpectrumProtocol(IDetectMethod method)
        {
            if (method is ITunableWL)
            {
                //SpectrumLuminescence
                if (mSettings.ReadMode == ReadMode.Luminescence)
                    SetupTuneLumiSpectrumProtocol(method as ITunableWL);
                else 
                    SetupTuneSpectrumProtocol(method);                
            }
            else
            {
                //spectrum fluorescence
                foreach (var para in method.Parameters)
                {
                    // Read-only range parameters are skipped, and WLRanges is set to 1.
                    if (para.Name == "WLRanges" && !para.ReadOnly)
                    {
                        para.Value = 1;
                    }
                    else if (para.Name == "WLStep" && !para.ReadOnly)
                    {
                        CheckMinMax(mSettings.GetSpectrumStepWavelength(), para);
                        para.Value = (mSettings.GetSpectrumStepWavelength());
                    }
                    else if (para.Name == "StartWL" && !para.ReadOnly)
                    {
                        CheckMinMax(mSettings.GetSpectrumStartWavelength(), para);                        
                        para.Value = (mSettings.GetSpectrumStartWavelength());
                    }
                    else if (para.Name == "EndWL" && !para.ReadOnly)
                    {
                        CheckMinMax(mSettings.GetSpectrumEndWavelength(), para);
                        para.Value = (mSettings.GetSpectrumEndWavelength());
                    }
                    else if (para.Name == "FlyMode") {
                        para.Value = mSettings.SpeedReadSettings.SpeedReadEnabled;
                    }
                    else if (para.Name == "Speed") {
                        para.Value = mSettings.SpeedReadSettings.SpeedReadEnabled ? "Speed" : "Performance";
                    }
                }
            }
        }

        /// <summary>
        /// Only the emission range comes from the spectrum start and end, and both increments get
        /// the same step. The checks above the try can throw. The title update inside it ignores
        /// any failure and reads the title from mSettings.DetectMethod, not from twl.
        /// </summary>
        protected void SetupTuneLumiSpectrumProtocol(ITunableWL twl)
        {
            CheckMinMax(mSettings.GetSpectrumStartWavelength(), twl.StartEmission);
            twl.StartEmission.Value = mSettings.GetSpectrumStartWavelength();
            CheckMinMax(mSettings.GetSpectrumEndWavelength(), twl.EndEmission);
            twl.EndEmission.Value = mSettings.GetSpectrumEndWavelength();
            CheckMinMax(mSettings.GetSpectrumStepWavelength(), twl.ExcitationIncrement);
            CheckMinMax(mSettings.GetSpectrumStepWavelength(), twl.EmissionIncrement);
            twl.ExcitationIncrement.Value = twl.EmissionIncrement.Value =
                mSettings.GetSpectrumStepWavelength();

            try
            {
                ParadigmTuneLumiSpectrumWavelengthSettings i =
                    mSettings.WavelengthSettings as ParadigmTuneLumiSpectrumWavelengthSettings;
                if (i != null)
                {
                    i.ReadModeTitle = mSettings.DetectMethod.FilterCarriers;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Virtual. SetupSpectrumProtocol calls it only for methods that implement ITunableWL.
        /// </summary>
        protected virtual void SetupTuneSpectrumProtocol(IDetectMethod method)
        {
            var twl = method as ITunableWL;
            string newMsg = "";
            try
            {
                ParadigmTuneSpectrumWavelengthSettings wls = mSettings.WavelengthSettings as ParadigmTuneSpectrumWavelengthSettings;
                if (wls != null)
                {
                    wls.ReadModeTitle = mSettings.DetectMethod.FilterCarriers;

                    // For ExcitationSweep, excitation start and end are both fixed at
                    // ExcitationValue, and emission spans the spectrum start to end. Any other
                    // type fixes emission at EmissionValue and spans excitation instead.
                    if (wls.mExcitationEmissionType == ExcitationEmission.ExcitationSweep)
                    {
                        CheckMinMax(wls.ExcitationValue, twl.StartExcitation);
                        twl.EndExcitation.Value = twl.StartExcitation.Value = wls.ExcitationValue;
                        CheckMinMax(mSettings.GetSpectrumStartWavelength(), twl.StartEmission);
                        twl.StartEmission.Value = mSettings.GetSpectrumStartWavelength();
                        CheckMinMax(mSettings.GetSpectrumEndWavelength(), twl.EndEmission);
                        twl.EndEmission.Value = mSettings.GetSpectrumEndWavelength();
                    }
                    else
                    {
                        CheckMinMax(mSettings.GetSpectrumStartWavelength(), twl.StartExcitation);
                        twl.StartExcitation.Value = mSettings.GetSpectrumStartWavelength();
                        CheckMinMax(mSettings.GetSpectrumEndWavelength(), twl.EndExcitation);
                        twl.EndExcitation.Value = mSettings.GetSpectrumEndWavelength();
                        CheckMinMax(wls.EmissionValue, twl.StartEmission);
                        twl.StartEmission.Value = twl.EndEmission.Value = wls.EmissionValue;
                    }
                }

                // The increments are set even when the wavelength settings are not the spectrum
                // type.
                twl.ExcitationIncrement.Value = twl.EmissionIncrement.Value =
                    mSettings.GetSpectrumStepWavelength();

                return;
            } catch (Exception e) {
                // newMsg stays empty, so the rethrown exception carries only the original message.
                throw new Exception(string.IsNullOrEmpty(newMsg) ? e.Message : newMsg);
            }
        }

        /// <summary>
        /// When the time-based settings are well-scan settings, the point spacing sets both the X
        /// and Y resolution.
        /// </summary>
        protected void SetupWellScanProtocol(IDetectMethod method)
        {
            var settings = mSettings.TimeBasedSettings as ParadigmWellScanSettings;
            if (settings != null) {
                method.DetectionArea.XRes.Value = settings.PointSpacing;
                method.DetectionArea.YRes.Value = settings.PointSpacing;
            }
            // The pattern is matched case-insensitively, and horizontal is tested first. With
            // density 5, horizontal gives 5 by 1, vertical gives 1 by 5, and any other pattern
            // gives 5 by 5.
            if (mSettings.WellScanPattern.ToLower().Contains("horizontal"))
            {
                method.DetectionArea.X.Value = mSettings.WellScanDensity;
                method.DetectionArea.Y.Value = 1;
            }
            else if (mSettings.WellScanPattern.ToLower().Contains("vertical"))
            {
                method.DetectionArea.X.Value = 1;
                method.DetectionArea.Y.Value = mSettings.WellScanDensity;
            }
            else
            {
                method.DetectionArea.X.Value = mSettings.WellScanDensity;
                method.DetectionArea.Y.Value = mSettings.WellScanDensity;
            }
        }
        /// <summary>
        /// Plate and layout are pushed to the method again. Then NumberOfTimeSamples becomes the
        /// cycle count and TimeIntervalInSeconds the interval, each range-checked first.
        /// </summary>
        protected void SetupKineticProtocol(IDetectMethod method, ILayout layout, ILabware labw)
        {
            UpdateMethodWithPlateAndLayout(method, layout, labw);
            CheckMinMax(mSettings.TimeBasedSettings.NumberOfTimeSamples, method.Kinetic.NrCycles);
            method.Kinetic.NrCycles.Value = mSettings.TimeBasedSettings.NumberOfTimeSamples;
            CheckMinMax(mSettings.TimeIntervalInSeconds, method.Kinetic.Interval);
            method.Kinetic.Interval.Value = mSettings.TimeIntervalInSeconds;
        }
        

    }
}
