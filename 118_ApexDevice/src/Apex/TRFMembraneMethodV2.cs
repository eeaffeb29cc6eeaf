/*
 * Defines a time-resolved fluorescence detection method for membrane plates. Assigning MeasType
 * runs the overridden setter, which loads limits and correction factors from custom parameters and
 * builds the ordered parameter list. The index-based accessors (LedTime through IntegrationTime)
 * rely on that order. GetCommands formats those parameters into one MEAS command. The timing
 * properties estimate well, row and column durations, and RecalcKineticInterval uses them to set
 * the lower bound of the kinetic interval. Fly mode switches the timing model and hides the pulse
 * count. TransformRawValue turns raw channel readings into corrected counts with the factors
 * loaded in the setter.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;

using Apex.Extensibility.Interfaces;
using Apex.Extensibility.Device;
using Apex.Extensibility.Data;
using Apex.Extensibility.Layouts;
using Apex.Device.Cartridges;
using Apex.Device.Filters;
using Apex.LabwareLib;

using ResourceReader = Nordanix.ResourceReader;
using Nordanix.ResourceReader;

namespace Apex
{
    namespace Device
    {
        namespace Methods
        {
            public class TRFMembraneMethodV2 : DetectionMethodV2
            {
                /// <summary>
                /// Prefix put in front of most custom-parameter keys read in the MeasType setter,
                /// so one cartridge can hold several sets of limits. LedCheckPulses is read without
                /// it. When empty, the plain key names are used.
                /// </summary>
                private string mPrefixDefValues = "";

                /// <summary>
                /// Upper limit for NrOfPulses while fly mode is on, read from NumberOfPulsesOTF
                /// with a fallback of 30000. OnFlyModeChanged applies it.
                /// </summary>
                private int nrPulsesOTF;


                /// <summary>
                /// Extra pulses added to NrOfPulses only in the non-fly WellPureTime estimate. Its
                /// fallback custom parameter pins it at 0.
                /// </summary>
                private int ledCheckPulses = 0;


                /// <summary>
                /// Loaded in the MeasType setter and used by TransformRawValue; they stay null
                /// until that setter has run.
                /// </summary>
                private MethodParameter linFactorPmt1;
                private MethodParameter linFactorPmt2;
                /// <summary>
                /// Read from the AttFactorPMT1 key but applied to the second channel in
                /// TransformRawValue.
                /// </summary>
                private MethodParameter attenuationFactorPmt2;

                /// <summary>
                /// Chains through with no cartridges and an empty label, so the Kinetic built for
                /// the base keeps -1 as its cycle maximum.
                /// </summary>
                public TRFMembraneMethodV2(string name, FluoroNG instr) : this(name, instr, null, "") { }
                public TRFMembraneMethodV2(string name, FluoroNG instr, Cartridge[] dependingCartridges, string methodLabel) : this(name, instr, dependingCartridges, methodLabel, "") { }
                /// <summary>
                /// dependingCartridges[0] is dereferenced while building the base Kinetic; the
                /// shorter overload passes null, which leaves the cycle maximum at its default.
                /// </summary>
                public TRFMembraneMethodV2(string name, FluoroNG instr, Cartridge[] dependingCartridges, string methodLabel, string prefixDefValues = "")
                    : base(name, instr, MeasureTypes.Fluorescence, new Kinetic(1, dependingCartridges == null ? -1 : (int)dependingCartridges[0].GetCustomParameterMaximum("KineticCycleMaximum"), 0, 65535), new DetectionAreaV2(), dependingCartridges, methodLabel)
                {
                    // Must be set before MeasType is assigned below, because the setter builds
                    // every prefixed custom-parameter key from it.
                    mPrefixDefValues = prefixDefValues;

                    // Replaces the empty DetectionAreaV2 handed to the base with one bound to this
                    // method, 28 by 28, with 1000 points allowed on each axis.
                    this._detectArea = new DetectionAreaV2(28, 28, this);
                    this._detectArea.MaximumXPoints = this._detectArea.MaximumYPoints = 1000;
                    // This assignment runs the overridden MeasType setter, which creates the
                    // parameter list, FlyMode values and PMT factors used everywhere else.
                    MeasType = _AllTypes = MeasureTypes.Fluorescence;
                    _currResType = _allResTypes = ResultTypes.WellValue;
                    _AllFormats |= PlateFormats.Membrane;

                    _bCanShake = false;

                    // Shaking is reported as unavailable, but a ShakeMethod is still created with
                    // ShkParam_OnChange as its callback. Shake changes therefore still recompute
                    // the kinetic interval.
                    this._Shaking = new ShakeMethod(0, instr, ShkParam_OnChange);
                }




                /// <summary>
                /// The order matters: the base setter runs first, then the custom limits are read,
                /// then the parameter list is rebuilt. Rebuilding discards earlier parameter values
                /// in favour of the custom-parameter defaults.
                /// </summary>
                public override MeasureTypes MeasType
                {
                    set
                    {
                        base.MeasType = value;
                        String[] waveLengthsEx, waveLengthsCut;
                        // Each GetCustomParameter call takes a key and a fallback MethodParameter
                        // of value, min, max and step. The LedTime fallback pins it at 0.00005 s
                        // because its min and max are equal.
                        MethodParameter ledTimeCustomParams = GetCustomParameter(mPrefixDefValues + "LedTimeLimits", new MethodParameter("LedTimeLimits", "", (Double)0.00005, 0.00005, 0.00005, 0.000001));
                        MethodParameter delay2MeasLimitsCustomParams = GetCustomParameter(mPrefixDefValues + "Delay2MeasLimits", new MethodParameter("Delay2MeasLimits", "", (Double)0.0001, 0, 0.001, 0.000001));
                        MethodParameter integrationTimeLimitsCustomParams = GetCustomParameter(mPrefixDefValues + "IntegrationTimeLimits", new MethodParameter("IntegrationTimeLimits", "", (Double)0.00001, 0.00001, 0.01, 0.000001));
                        MethodParameter nrOfPulsesCustomParams = GetCustomParameter(mPrefixDefValues + "NumberOfPulsesLimits", new MethodParameter("NumberOfPulsesLimits", "", (object)50, 1, 1000000, 1));
                        MethodParameter pulseDelayLimitCustomParams = GetCustomParameter(mPrefixDefValues + "PulseDelayLimits", new MethodParameter("PulseDelayLimits", "PulseDelayLimits", (Double)0.00000001, 0.00000001, 0.00001, 0.000000001));
                        // This key is not prefixed, and the fallback allows only 0, so check
                        // pulses appear only when a cartridge supplies the parameter.
                        MethodParameter ledCheckCustomParams = GetCustomParameter("LedCheckPulses", new MethodParameter("LedCheckPulses", "LedCheckPulses", (object)0, 0, 0, 1));
                        this.ledCheckPulses = (int)ledCheckCustomParams;

                        // The explicit MethodParameter to int conversion keeps only the value; the
                        // limits of NumberOfPulsesOTF are not kept.
                        this.nrPulsesOTF = (int)GetCustomParameter(mPrefixDefValues + "NumberOfPulsesOTF", new MethodParameter("NumberOfPulsesOTF", "", (object)30000, 30000, 30000, 1));
                        linFactorPmt1 = GetCustomParameter(mPrefixDefValues + "LinFactorPMT1", new MethodParameter("LinFactorPMT1", "", (Double)24E-09, 1E-09, 1E-3, 1E-09));
                        linFactorPmt2 = GetCustomParameter(mPrefixDefValues + "LinFactorPMT2", new MethodParameter("LinFactorPMT2", "", (Double)24E-09, 1E-09, 1E-3, 1E-09));
                        attenuationFactorPmt2 = GetCustomParameter(mPrefixDefValues + "AttFactorPMT1", new MethodParameter("AttFactorPMT1", "", (object)303, 1, 10000, 1));
                        MeasureTypes measType = _CurrentType;

                        // Index 0 of each array becomes the default filter, so both arrays need at
                        // least one entry or the list build throws.
                        GetLegalFilterParams(out waveLengthsEx, out waveLengthsCut);

                        // FluoroLmb instruments get seven parameters without Attenuation. Others
                        // get an eighth boolean Attenuation parameter, which defaults to false.
                        // Both lists share indices 0 to 6, which the accessors below depend on.
                        if (_instr is FluoroLmb)
                        {
                            CreateParametersList(
                                new MethodParameter("ExcitationFilter", ResourceReader.Resources.Text.GetText("MethodExcitationFilter"), waveLengthsEx[0], waveLengthsEx),
                                new MethodParameter("EmissionFilter", ResourceReader.Resources.Text.GetText("MethodEmissionWL"), waveLengthsCut[0], waveLengthsCut),
                                new MethodParameter("LedTime", ResourceReader.Resources.Text.GetText("MethodLedTime"), ledTimeCustomParams.Value, ledTimeCustomParams.Min, ledTimeCustomParams.Max, ledTimeCustomParams.Step),
                                new MethodParameter("NrOfPulses", ResourceReader.Resources.Text.GetText("MethodNrOfPulses"), nrOfPulsesCustomParams.Value, nrOfPulsesCustomParams.Min, nrOfPulsesCustomParams.Max, nrOfPulsesCustomParams.Step),
                                new MethodParameter("PulseDelay", ResourceReader.Resources.Text.GetText("MethodPulseDelay"), pulseDelayLimitCustomParams.Value, pulseDelayLimitCustomParams.Min, pulseDelayLimitCustomParams.Max, pulseDelayLimitCustomParams.Step),
                                new MethodParameter("Deley2MeasTime", ResourceReader.Resources.Text.GetText("MethodDeley2MeasTime"), delay2MeasLimitsCustomParams.Value, delay2MeasLimitsCustomParams.Min, delay2MeasLimitsCustomParams.Max, delay2MeasLimitsCustomParams.Step),
                                new MethodParameter("IntegrationTime", ResourceReader.Resources.Text.GetText("MethodIntegrationTime"), integrationTimeLimitsCustomParams.Value, integrationTimeLimitsCustomParams.Min, integrationTimeLimitsCustomParams.Max, integrationTimeLimitsCustomParams.Step));
                        }
                        else
                        {
                            CreateParametersList(
                                new MethodParameter("ExcitationFilter", ResourceReader.Resources.Text.GetText("MethodExcitationFilter"), waveLengthsEx[0], waveLengthsEx),
                                new MethodParameter("EmissionFilter", ResourceReader.Resources.Text.GetText("MethodEmissionWL"), waveLengthsCut[0], waveLengthsCut),
                                new MethodParameter("LedTime", ResourceReader.Resources.Text.GetText("MethodLedTime"), ledTimeCustomParams.Value, ledTimeCustomParams.Min, ledTimeCustomParams.Max, ledTimeCustomParams.Step),
                                new MethodParameter("NrOfPulses", ResourceReader.Resources.Text.GetText("MethodNrOfPulses"), nrOfPulsesCustomParams.Value, nrOfPulsesCustomParams.Min, nrOfPulsesCustomParams.Max, nrOfPulsesCustomParams.Step),
                                new MethodParameter("PulseDelay", ResourceReader.Resources.Text.GetText("MethodPulseDelay"), pulseDelayLimitCustomParams.Value, pulseDelayLimitCustomParams.Min, pulseDelayLimitCustomParams.Max, pulseDelayLimitCustomParams.Step),
                                new MethodParameter("Deley2MeasTime", ResourceReader.Resources.Text.GetText("MethodDeley2MeasTime"), delay2MeasLimitsCustomParams.Value, delay2MeasLimitsCustomParams.Min, delay2MeasLimitsCustomParams.Max, delay2MeasLimitsCustomParams.Step),
                                new MethodParameter("IntegrationTime", ResourceReader.Resources.Text.GetText("MethodIntegrationTime"), integrationTimeLimitsCustomParams.Value, integrationTimeLimitsCustomParams.Min, integrationTimeLimitsCustomParams.Max, integrationTimeLimitsCustomParams.Step),
                                new MethodParameter("Attenuation", ResourceReader.Resources.Text.GetText("MethodAttenuationDescr"), false, true, false));
                        }

                        // FlyMode defaults to true and is hidden; FlyModeOptimized offers
                        // Performance or Speed and defaults to Speed. Only the values are copied
                        // into the existing FlyMode parameters.
                        FlyMode.Value = GetCustomParameter(mPrefixDefValues + "FlyMode", new MethodParameter("FlyMode", ResourceReader.Resources.Text.GetText("MethodFlyModeDescr"), true, new object[] { true, false }, MethodAttributes.Hidden)).Value;
                        FlyModeOptimized.Value = GetCustomParameter(
                           mPrefixDefValues + "FlyModeOptimized",
                           new MethodParameter("FlyModeOptimized", ResourceReader.Resources.Text.GetText("MethodFlyModeOptimizedDescr"), "Speed", "Performance", "Speed")).Value;


                        // Allows well, row and column processing and turns off kinetic and scan
                        // support.
                        _allmodes = ProcModes.Column | ProcModes.Row | ProcModes.Well;
                        _bCanKinetic = false;
                        _bCanScan = false;
                    }
                }

                /// <summary>
                /// Index-based accessors: LedTime is 2, NrOfPulses 3, PulseDelay 4, Deley2MeasTime
                /// 5 and IntegrationTime 6. Reordering the CreateParametersList arguments would
                /// silently swap the values used by GetCommands and the timing estimates.
                /// </summary>
                protected MethodParameter LedTime
                {
                    get
                    {
                        return this.Parameters[2];
                    }
                }

                /// <summary>
                /// Internal so other device code can read it; OnFlyModeChanged changes both its
                /// value and its Hidden attribute.
                /// </summary>
                internal MethodParameter NrOfPulses
                {
                    get
                    {
                        return this.Parameters[3];
                    }
                }

                protected MethodParameter PulseDelay
                {
                    get
                    {
                        return this.Parameters[4];
                    }
                }

                protected MethodParameter Deley2MeasTime
                {
                    get
                    {
                        return this.Parameters[5];
                    }
                }

                protected MethodParameter IntegrationTime
                {
                    get
                    {
                        return this.Parameters[6];
                    }
                }

                /// <summary>
                /// Integer multiplier used only for the second channel in TransformRawValue; its
                /// fallback is 303, within 1 to 10000.
                /// </summary>
                internal MethodParameter AttenuationFactorPMT2
                {
                    get
                    {
                        return attenuationFactorPmt2;
                    }
                }

                internal MethodParameter LinearisationFactorPMT1
                {
                    get
                    {
                        return linFactorPmt1;
                    }
                }

                internal MethodParameter LinearisationFactorPMT2
                {
                    get
                    {
                        return this.linFactorPmt2;
                    }
                }
                #region ILumiMethod Members

                /// <summary>
                /// Single measurement is not offered by this method.
                /// </summary>
                public override bool CanSingle
                {
                    get { return false; }
                }

                /// <summary>
                /// Expects space-separated numbers. Fields 0, 1, 2 and 5 are microseconds,
                /// converted to seconds; field 4 is the pulse count; fields 3 and 6 are not read.
                /// For example, the default string gives LedTime 1e-6, which is clamped up to its
                /// 5e-5 minimum. It gives IntegrationTime 2e-6, clamped to 1e-5, and 10000 pulses,
                /// left unchanged.
                /// </summary>
                public override void SetLWOptimizationParams(string parameters)
                {
                    // A null or empty string, or one starting with 65535, is replaced by the
                    // default string.
                    if (string.IsNullOrEmpty(parameters) || parameters.StartsWith("65535"))
                        parameters = "1 0 2 0 10000 0 0"; // a default, good for tests

                    // Parsing happens before anything is changed. Fewer than six fields or a
                    // non-numeric field is swallowed by the outer catch and leaves every
                    // parameter, including FlyMode, untouched.
                    try
                    {
                        String[] parts = parameters.Split(' ');
                        double optimalTime_LedTime = double.Parse(parts[0]) / 1000000;
                        double optimalTime_Delay2Meas = double.Parse(parts[1]) / 1000000;
                        double optimalTime_IntTm = double.Parse(parts[2]) / 1000000;
                        int optimalTime_NrOfPulses = int.Parse(parts[4]);
                        double optimalTime_PulseDelay = double.Parse(parts[5]) / 1000000;

                        // Fly mode is switched off first, which makes WellPureTime use the
                        // per-pulse values set below instead of OTFDualWellTime.
                        foreach (MethodParameter m in Parameters)
                            if (m.Name == "FlyMode") m.Value = false;

                        foreach (MethodParameter mpar in Parameters)
                        {
                            try
                            {
                                // -10 marks a parameter with no matching name; such parameters
                                // keep their current value.
                                double val = -10.0;
                                if (mpar.Name == "LedTime") val = optimalTime_LedTime;
                                if (mpar.Name == "NrOfPulses") val = optimalTime_NrOfPulses;
                                if (mpar.Name == "PulseDelay") val = optimalTime_PulseDelay;

                                // These two match by prefix, while the three above need an exact
                                // name.
                                if (mpar.Name.StartsWith("Deley2MeasTime")) val = optimalTime_Delay2Meas;
                                if (mpar.Name.StartsWith("IntegrationTime")) val = optimalTime_IntTm;
                                if (val != -10)
                                {
                                    // Clamps to the parameter's own limits. A pulse count of 0,
                                    // for example, becomes the NrOfPulses minimum of 1 under the
                                    // fallback limits.
                                    if (val < mpar.Min) val = mpar.Min;
                                    if (val > mpar.Max) val = mpar.Max;
                                    mpar.Value = val;
                                }
                            }
                            catch (Exception e)
                            {
                                // A failure on one parameter is logged, and the loop goes on with
                                // the remaining ones.
                                Trace.WriteLine("NanoTRFMethodV2:SetLWOptimizationParams: Cannot Set Optimized Parameter: " + parameters + " " + e.Message);
                            }
                        }
                    }
                    catch { }
                }
                /// <summary>
                /// Returns a single command. Placeholder 13, the MeasCommand mnemonic, comes right
                /// after MEAS, and the numbered arguments follow in order. Times go through
                /// TranslateTime, the part field is fixed at 0, and Attenuation is sent as 1 or 0.
                /// </summary>
                public override string[] GetCommands(int x, int y, int ordTempl, int ordKin)
                {
                    string cmd = "MEAS {13} {0} {1} {2} {3} {4} {5} {6} {7} {8} {9} {10} {11} {12}";

                    return new string[] { String.Format(cmd,
                         this.CommandCartridgeParameters, //0
                        this.MeasureIdParameter, //1
                        CommandFilterParameters, //2
                        Fluoro.GetCommandParameter(x, y, this._lay.Orientation, this.ProcessMode), //3
                        "1 1 0", //4
                        TranslateTime((Double)LedTime), //5
                        TranslateTime((Double)Deley2MeasTime), //6
                        TranslateTime((Double)IntegrationTime), //7
                        0, // no part, // 8
                        NrOfPulses.Value, // 9
                        TranslateTime((Double)PulseDelay), //10
                        this.Attenuation ? "1" : "0", // 11                      
                        GetCommonCommandEnd(x, y, ordTempl, ordKin), // 12

                        MeasCommand
                        )
                    };

                }
                #endregion

                /// <summary>
                /// Searches by name rather than by index, because the parameter exists only on
                /// non-FluoroLmb instruments. Without it the result is false.
                /// </summary>
                public bool Attenuation
                {
                    get
                    {
                        foreach (var p in _params)
                            if (p.Name == "Attenuation")
                                return (bool)p;
                        return false;
                    }
                }

                /// <summary>
                /// With a null labware the plate format is left unchanged, but the detection area
                /// is still notified with the null.
                /// </summary>
                public override void OnLabwareChanged(ILabware lbw)
                {
                    if (lbw != null)
                        PlateFormat = Apex.LabwareLib.Labware.GetPlateFormat(lbw);
                    _detectArea.OnLabwareChanged(lbw);
                }

                public override MeasureTech MeasTech
                {
                    get
                    {
                        // Reports the Nano_TRF technology.
                        return MeasureTech.Nano_TRF;
                    }
                }


                // 20 sec init overhead
                public override float InitTime
                {
                    get
                    {
                        return 20.0f;
                    }
                }

                /// <summary>
                /// Starts from 1.7 s. A detection area wider than one point adds WellPureTime;
                /// otherwise it adds one kinetic run per well. For example, interval 1 s and 10
                /// cycles give 1.7 + (1 + 0.0187) × 10 = 11.887 s.
                /// </summary>
                public override float WellTime
                {
                    get
                    {
                        double t = 1.7;
                        if ((int)_detectArea.X > 1)
                            t += WellPureTime;
                        else // Well Kinetic 
                            t += ((Double)Kinetic.Interval.Value + 18.7E-3) * (int)Kinetic.NrCycles.Value;
                        return (float)t; // seconds
                    }
                }

                /// <summary>
                /// Drive time depends on fly mode, then WellPureTime is added once per column. For
                /// example, with 12 columns and WellPureTime 0.5 s, the result is the drive time
                /// plus 6 s.
                /// </summary>
                public override float RowTime
                {
                    get
                    {
                        double t;
                        // following should not happen, programatically since FlyMode is set invisible when changing modes etc.
                        // still left the special check for FlyMode in row time calculation
                        if (!(bool)FlyMode)
                        {
                            t = RowDriveTime;
                        }
                        else
                            t = OTFRowDriveTime;

                        t += WellPureTime * Layout.GetCols(_CurrentFormat, _lay);
                        return (float)t; // seconds
                    }
                }

                /// <summary>
                /// Same as RowTime but crosses a column, so WellPureTime is multiplied by the
                /// number of rows.
                /// </summary>
                public override float ColTime
                {
                    get
                    {
                        double t;
                        if (!(bool)FlyMode)
                        {
                            t = ColDriveTime;
                        }
                        else
                            t = OTFColDriveTime;

                        t += WellPureTime * Layout.GetRows(_CurrentFormat, _lay);
                        return (float)t; // seconds
                    }
                }
                /// <summary>
                /// Without fly mode, the time is one pulse cycle times (NrOfPulses +
                /// ledCheckPulses). With the fallback limits this is (5e-5 + 1e-8 + 1e-4 + 1e-5) ×
                /// 50 = 0.0080005 s. With fly mode on, the per-well time comes from OTFDualWellTime
                /// instead.
                /// </summary>
                private double WellPureTime
                {
                    get
                    {
                        double t;
                        if (!(bool)FlyMode)
                        {
                            t = (Double)LedTime + (Double)PulseDelay + (Double)Deley2MeasTime + (Double)IntegrationTime;
                            t = ((int)NrOfPulses + ledCheckPulses) * t;


                        }
                        else
                        {
                            t = OTFDualWellTime;

                        }
                        return t;// seconds
                    }
                }

                /// <summary>
                /// The key is built from the FlyModeOptimized value and the current plate format.
                /// When the cartridge has no such custom parameter, 1 s per well is assumed.
                /// </summary>
                protected double OTFDualWellTime
                {
                    get
                    {
                        MethodParameter param = GetCustomParameter(
                                   string.Format("OTFDual{0}WellTime{1}", FlyModeOptimized.Value.ToString(), _CurrentFormat), null);
                        if (param != null)
                            return (Double)param;
                        return 1;
                    }
                }
                /// <summary>
                /// Mnemonic placed into slot 13 of the MEAS command; derived methods can override
                /// it to send another measurement type with the same arguments.
                /// </summary>
                protected virtual string MeasCommand
                {
                    get { return "TRMEM"; }
                }

                // in seconds
                private double LedExtraTime
                {
                    get
                    {
                        double extraLedTime = ((int)((Double)IntegrationTime / 7.5E-3)) * 0.7e-3;
                        return extraLedTime > 0 ? extraLedTime : 0.7E-3;
                    }
                }

              


                /// <summary>
                /// Reports time-resolved filter handling, unlike plain intensity methods.
                /// </summary>
                public override FilterMeasureTech FilterTech
                {
                    get { return FilterMeasureTech.TimeResolved; }
                }


                /// <summary>
                /// Called by the ShakeMethod created in the constructor whenever a shake setting
                /// changes.
                /// </summary>
                protected void ShkParam_OnChange()
                {
                    RecalcKineticInterval();
                }

                /// <summary>
                /// Does nothing until a layout is set. Otherwise it sets the lowest allowed kinetic
                /// interval to the time needed for one pass over the layout, rounded up to whole
                /// seconds. For example, in column mode a RowTime of 6.5 s over rows 0 to 7 with no
                /// shaking gives 52.
                /// </summary>
                protected override void RecalcKineticInterval()
                {
                    if (_lay == null)
                    {
                        return;
                    }

                    int bt = 0;
                    if ((int)this.Shaking.Duration > 0)
                    {
                        // we will need Shaking estimation if =enabled so we force assignment here 
                        _instr.Shaker.Type = this.Shaking.Type;
                        _instr.Shaker.Intensity = (ShakeIntensity)this.Shaking.Intensity.Value;
                        _instr.Shaker.Duration = (int)this.Shaking.Duration;
                        bt = (int)_instr.Shaker.EstimTime;
                    }

                    double wellSurationStatic;
                    switch (ProcessMode)
                    {
                        case ProcModes.Well:
                        case ProcModes.Column:
                        default:
                            // Well, Column and any unlisted mode take RowTime once per layout row.
                            wellSurationStatic = RowTime * (_lay.MaxRow - _lay.MinRow + 1) + bt;
                            break;
                        case ProcModes.Row:
                            wellSurationStatic = ColTime * (_lay.MaxCol - _lay.MinCol + 1) + bt;
                            break;
                        case ProcModes.Scan:
                            // loop scanner case
                            wellSurationStatic = WellPureTime;

                            break;
                    };

                    // When scanning, the bound is capped at 65535, which is also the interval
                    // maximum passed below.
                    if (IsScan && wellSurationStatic > 65535) wellSurationStatic = 65535;

                    Kinetic.Interval.RefreshRange(Math.Ceiling(wellSurationStatic), 65535);
                    // single value kinetic => set to minimum

                    if (Kinetic.NrCycles == 1)
                        Kinetic.Interval.Value = Kinetic.Interval.Min;
                }
                /// <summary>
                /// Turning fly mode on caps NrOfPulses at nrPulsesOTF and hides it. Turning it off
                /// only makes it visible again and does not restore the earlier larger value.
                /// </summary>
                protected override void OnFlyModeChanged(bool enabled)
                {
                    base.OnFlyModeChanged(enabled);

                    if (enabled)
                    {

                        if ((int)NrOfPulses > nrPulsesOTF)
                            NrOfPulses.Value = nrPulsesOTF;

                        NrOfPulses.ApplyAttribute(MethodAttributes.Hidden);
                    }
                    else
                    {

                        NrOfPulses.RemoveAttribute(MethodAttributes.Hidden);
                    }

                }

                /// <summary>
                /// Each well yields one value.
                /// </summary>
                public override int ValuesPerWell
                {
                    get { return 1; }
                }

                /// <summary>
                /// Membrane scanning is supported, unlike CanSingle above.
                /// </summary>
                public override bool CanMembraneScan
                {
                    get { return true; }
                }

                /// <summary>
                /// Channel1 uses the first PMT factor with a multiplier of 1. Every other channel
                /// uses the second PMT factor and the attenuation factor.
                /// </summary>
                internal virtual WellStatus TransformRawValue(ref double d, FilterChannels ch)
                {
                    // normalization and linearisation
                    if (ch == FilterChannels.Channel1)
                        return NormalizeAndLinearize(ref d, (Double)IntegrationTime, (int)NrOfPulses, (Double)linFactorPmt1, 1);
                    else
                        return NormalizeAndLinearize(ref d, (Double)IntegrationTime, (int)NrOfPulses, (Double)linFactorPmt2, (int)attenuationFactorPmt2);
                }

                /// <summary>
                /// Turns the raw sum into a per-time rate, applies the correction c / (1 - c·k),
                /// then scales it back and multiplies by the attenuation factor. Example: d = 1000,
                /// T = 1e-5, N = 50 gives c = 2e6 and c·k = 0.048. The result is 2100840.3 × 5e-4 =
                /// 1050.42, which rounds to 1050, or to 318277 with factor 303.
                /// </summary>
                internal static WellStatus NormalizeAndLinearize(ref double d, double integrationTime, int nrOfPulses, double linFactor , int attnFactor)
                {
                    double c = d / (integrationTime * nrOfPulses);
                    // As c·k approaches 1 the result grows without bound, and above 1 it turns
                    // negative; a zero integrationTime or nrOfPulses makes c infinite or NaN.
                    d = c / (1 - c * linFactor);

                    // Math.Round with zero digits rounds exact halves to the nearest even integer.
                    d = Math.Round(d * integrationTime * nrOfPulses * attnFactor,0);

                    // The status is always OK; no saturation or error flags are derived here.
                    return WellStatus.OK; // no flags passed
                }



            }
        }
    }
}
