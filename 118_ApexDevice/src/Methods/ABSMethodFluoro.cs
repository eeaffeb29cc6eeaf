/*
 * Defines an absorbance measurement method for a Fluoro instrument. Setting the measurement type
 * rebuilds the parameter list for single-wavelength, bichromatic or multichromatic reads, along
 * with the allowed processing modes. Handlers on the kinetic settings, detection area, shaking,
 * filter and path-check parameters keep the scan, kinetic and shake permission flags and the
 * minimum kinetic interval current. Path check is offered only when the instrument supports it.
 * When selected, it adds two instrument-configured wavelengths to the ABS command, gives five
 * values per well and disables kinetic and scan. Timing getters estimate row, column and well
 * times for interval limits.
 */
using Nordanix.Utilities;
using Apex.Device.Filters;
using Apex.Extensibility.Data;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using Apex.Extensibility.Layouts;
using System;
using System.Diagnostics;
using static Nordanix.ResourceReader.Resources;

namespace Apex.Device.Methods
{
    /// <summary>
    /// ABSMethodFluoro - class for ABSMethodFluoro method.
    /// </summary>
    public class ABSMethodFluoro : DetectMethodBase, IPathCheck
    {
        /// <summary>Public constructor</summary>
        /// <param name="Name">Protocol name</param>
        /// <param name="instr">Instrument</param>
        public ABSMethodFluoro(string Name, Fluoro instr)
            : this(Name, MeasureTypes.Absorbance, instr)
        {
        }

        /// <summary>Public constructor</summary>
        /// <param name="Name">Protocol name</param>
        /// <param name="mt">Measure type</param>
        /// <param name="instr">Instrument</param>
        public ABSMethodFluoro(string Name, MeasureTypes mt, Fluoro instr)
            : base(
                null,
                Name,
                MeasureTypes.Absorbance,
                new Kinetic(1, -1, 16d, 65535d),
                null,
                instr)
        {
            // The detection area starts at 28 by 28 and reports its changes to this method through
            // DetectArea_Changed.
            _detectArea = new DetectionAreaFluoro(28, 28, this);
            // The base constructor always receives Absorbance, so the requested type takes effect
            // only here. The MeasType setter rebuilds _params and the capability flags for that
            // type.
            MeasType = mt;

            // The |= adds 96- and 384-well formats to whatever the base already allows, rather
            // than replacing them.
            _AllFormats |= (PlateFormats.P96 | PlateFormats.P384);
            _allResTypes = (ResultTypes.OD | ResultTypes.RawData | ResultTypes.Net);
            _currResType = ResultTypes.OD;
            _AllTypes = (MeasureTypes.Absorbance | MeasureTypes.Bichromatic);
            _bCanShake = true;

            // Shake parameter changes call ShkParam_OnChange, because shaking time is part of the
            // minimum kinetic interval.
            _Shaking = new ShakeMethod(0, instr, new ParameterChangedEventHandler(ShkParam_OnChange));

            // A change in the cycle count can allow or forbid scanning, so the scan flag is
            // recomputed on every kinetic change.
            Kinetic.KineticChanged += new EventHandler(Kinetic_KineticChanged);
            // Area changes decide whether kinetic reads are permitted; see DetectArea_Changed.
            DetectionArea.AreaChanged += new EventHandler(DetectArea_Changed);
        }

        /// <summary>
        /// Getter for type of measurement
        /// </summary>
        public override MeasureTypes MeasType
        {
            set
            {
                base.MeasType = value;
                object[] filtersarray;
                if (_instr != null)
                {
                    // The instrument's absorbance filters from the excitation carrier pool become
                    // the legal values of every filter parameter built below.
                    filtersarray = _instr.GetConfig().ExCarrierPool.GetFilterArray(FilterMeasureTech.Absorbance);
                }
                else
                {
                    // Without an instrument, every filter parameter gets an empty list of legal
                    // values.
                    filtersarray = new object[] { };
                }
                // Any type not listed falls into the absorbance branch through the default label.
                switch (_CurrentType)
                {
                    case MeasureTypes.Absorbance:
                    default:
                        // Path check parameters are offered only when an instrument exists and
                        // supports it.
                        if (_instr != null && ((Fluoro)_instr).CanDoPathCheck)
                        {
                            // Order matters here: FilterParam_OnChange and PathCheckParam_OnChange
                            // reach PathCheck as _params[1] and the constant as _params[2] by
                            // position. The filter change handler also resets PathCheck. The
                            // background constant defaults to 0 within 0 to 2 in steps of 0.001.
                            _params = new MethodParameter[]
                            {
                                new MethodParameter("ExcitationFilter",
                                    Text.GetText("MethodExcitationFilter"),
                                    "",
                                    filtersarray,
                                    new ParameterChangedEventHandler(FilterParam_OnChange),
                                    MethodAttributes.ReadOnly),
                                new MethodParameter("PathCheck",
                                    Text.GetText("PathCheckDescr"),
                                    false,
                                    new object[]{true,false},
                                    new ParameterChangedEventHandler(PathCheckParam_OnChange)),
                                new MethodParameter("PlateBackgroundConstant",
                                    Text.GetText("MethodPlateBackgroundConstant"),
                                    0.0,
                                    0.0,
                                    2.0,
                                    0.001,
                                    MethodAttributes.ProtocolEditable),
                            };
                        }
                        else
                        {
                            // With only one parameter, the PathCheck lookup returns null, so
                            // SupportPathCheck and IsPathCheckSelected both stay false.
                            _params = new MethodParameter[]
                            {
                                new MethodParameter("ExcitationFilter",
                                    Text.GetText("MethodExcitationFilter"),
                                    "",
                                    filtersarray),
                            };
                        }

                        _allmodes = ProcModes.EndPoint;
                        // FastKinetic is added only when the software setting "MCMSwitch" reads as
                        // the text "True". A missing setting falls back to false.
                        if (AppSetting.All.Software["MCMSwitch", false].ToString() == bool.TrueString)
                            _allmodes = _allmodes | ProcModes.FastKinetic;

                        SetKineticAndScan();
                        break;
                    case MeasureTypes.Bichromatic:
                        // Two filters give the measuring and reference wavelengths. Refresh
                        // recognises this layout by its length of 2.
                        _params = new MethodParameter[]
                        {
                            new MethodParameter("ExcitationFilter",
                                Text.GetText("MethodExcitationFilter"),
                                "",
                                filtersarray),
                            new MethodParameter("ReferenceExcitationFilter",
                                Text.GetText("MethodReferenceExcitationFilter"),
                                "",
                                filtersarray),
                        };
                        _allmodes = ProcModes.EndPoint;
                        SetKineticAndScan();
                        break;
                    case MeasureTypes.Multichromatic:
                        // Six filter slots, all drawing on the same filter list. ValuesPerWell
                        // counts only the non-empty ones, and Refresh recognises this layout by
                        // its length of 6.
                        _params = new MethodParameter[]
                        {
                            new MethodParameter("ExcitationFilter1",
                                Text.GetText("MethodExcitationFilter"),
                                "",
                                filtersarray),
                            new MethodParameter("ExcitationFilter2",
                                Text.GetText("MethodExcitationFilter"),
                                "",
                                filtersarray),
                            new MethodParameter("Excitation3Filter",
                                Text.GetText("MethodExcitationFilter"),
                                "",
                                filtersarray),
                            new MethodParameter("Excitation4Filter",
                                Text.GetText("MethodExcitationFilter"),
                                "",
                                filtersarray),
                            new MethodParameter("Excitation5Filter",
                                Text.GetText("MethodExcitationFilter"),
                                "",
                                filtersarray),
                            new MethodParameter("Excitation6Filter",
                                Text.GetText("MethodExcitationFilter"),
                                "",
                                filtersarray),
                        };
                        _allmodes = ProcModes.EndPoint;
                        SetKineticAndScan();
                        break;
                }
            }
        }


        #region IPathCheck
        /// <summary>
        /// Path check forbids both kinetic and scan. Otherwise kinetic is allowed here, although
        /// DetectArea_Changed can still turn it off for an area larger than one point.
        /// </summary>
        private void SetKineticAndScan()
        {
            if (IsPathCheckSelected)
            {
                _bCanKinetic = _bCanScan = false;
            }
            else
            {
                _bCanKinetic = true;
                _bCanScan = IsScanAvailable();
            }
        }

        /// <summary>
        /// True only when a PathCheck parameter exists with exactly two legal values.
        /// FilterParam_OnChange shrinks the legal values to just false when the chosen filter lacks
        /// the path-check wavelengths, which makes this false.
        /// </summary>
        public bool SupportPathCheck
        {
            get
            {
                if (PathCheck == null || PathCheck.LegalValues.Count != 2)
                    return false;
                return true;
            }
        }

        public bool IsPathCheckSelected
        {
            get
            {
                // Because of short-circuit evaluation, PathCheck is never cast to bool when the
                // parameter is absent.
                if (SupportPathCheck && (bool)PathCheck)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// A linear search by name over the current parameters. It returns 0 for layouts that have
        /// no such parameter, such as bichromatic or multichromatic.
        /// </summary>
        public double PlateBackgroundConstant
        {
            get
            {
                foreach (MethodParameter par in _params)
                {
                    if (par.Name == "PlateBackgroundConstant")
                        return (double)par;
                }
                return 0;
            }
        }

        public MethodParameter PathCheck
        {
            get
            {
                foreach (MethodParameter par in _params)
                {
                    if (par.Name == "PathCheck")
                        return par;
                }
                return null;
            }
        }

        /// <summary>
        /// Reads PCWL1 and PCWL2 from the instrument configuration, passing defaults of 900 and 998
        /// within 200 to 1000. This requires an instrument whose configuration is a FluoroConfig.
        /// The configuration is read again on every access.
        /// </summary>
        public int[] WLNeededForPathCheck
        {
            get
            {
                MethodParameter wl1 = (_instr.GetConfig() as FluoroConfig).GetInstrumentParameter("PCWL1", new MethodParameter("PCWL1", "", 900, 200d, 1000d, 1d));
                MethodParameter wl2 = (_instr.GetConfig() as FluoroConfig).GetInstrumentParameter("PCWL2", new MethodParameter("PCWL2", "", 998, 200d, 1000d, 1d));
                return new int[] { (int)wl1, (int)wl2 };
            }
        }

        /// <summary>
        /// Reads PCWC from the instrument configuration, passing a default of 0.148 within 0.01 to
        /// 1, in steps of 0.001.
        /// </summary>
        public double PathCheckWaterConstant
        {
            get
            {
                MethodParameter constant = (_instr.GetConfig() as FluoroConfig).GetInstrumentParameter("PCWC", new MethodParameter("PCWC", "", 0.148, 0.01, 1d, 0.001));
                return (double)constant;
            }
        }

        #endregion
        /// <summary>
        /// Getter for method technology
        /// </summary>
        public override MeasureTech MeasTech
        {
            get { return MeasureTech.Absorbance; }
        }


        public override ProcModes ProcessMode
        {
            set
            {
                // Shaking is not allowed in FastKinetic mode and is re-enabled for any other mode.
                base.ProcessMode = value;
                if (value == ProcModes.FastKinetic)
                    _bCanShake = false;
                else
                    _bCanShake = true;
            }
        }

        /// <summary>
        /// Getter and Setter for plate format
        /// </summary>
        public override PlateFormats PlateFormat
        {
            set
            {
                base.PlateFormat = value;
                // When the new format rules out scanning, the detection area drops to a single 1
                // by 1 point. This also raises AreaChanged, which can re-enable kinetic.
                _bCanScan = IsScanAvailable();
                if (!_bCanScan)
                {
                    _detectArea.X.Value = 1;
                    _detectArea.Y.Value = 1;
                }
            }
        }

        /// <summary>
        /// Method for sending command to instrument
        /// </summary>
        public override string[] GetCommands(int x, int y, int ordTempl, int ordKin)
        {
            // Builds a single command line. The method ID, filter fields, position for x and y,
            // detection area, mode and orientation fields, template and kinetic order, kinetic
            // interval and result type fill the placeholders. Fixed zeros and the trailing "e
            // INFO" are literal text.
            return new string[]
            {string.Format("ABS {0} {1} {2} {3} 0 0 0 0 {4} {5} {6} {7} {8} e INFO",
                                 Fluoro.GetMeasureID(this),
                                 GetFilterParams(this, _instr),
                                 Fluoro.GetCommandParameter(x, y, _lay.Orientation, ProcessMode),
                                 Fluoro.GetDetectAreaParams(this),
                                 Fluoro.GetCommandParameter(ProcessMode, _lay.Orientation, this),
                                 ordTempl,
                                 ordKin,
                                 Fluoro.GetKineticIntervalPar(this),
                                 Fluoro.GetCommandParameter(ResultType))
            };
        }

        /// <summary>
        /// The aBSMethodFluoro argument is not read; the current instance is used throughout.
        /// </summary>
        private string GetFilterParams(ABSMethodFluoro aBSMethodFluoro, InstrumentBase _instr)
        {
            // With path check, the filter field is the literal 3, the two path-check wavelengths
            // and the wavelength of the first filter parameter, for example "3 900 998 w" with the
            // default wavelengths. Otherwise the standard filter fields from Fluoro are used.
            if (IsPathCheckSelected)
                return string.Format("3 {0} {1} {2}",
                                        WLNeededForPathCheck[0],
                                        WLNeededForPathCheck[1],
                                        Fluoro.GetWavelength(Parameters[0], (Fluoro)_instr, FilterType.Excitation, FilterTech));
            else
                return Fluoro.GetFilterParams(this, _instr);
        }

        /// <summary>
        /// Names for values
        /// </summary>
        public override string[] NamesForValues
        {
            get
            {
                // The array length follows ValuesPerWell: 1 normally, 5 with path check, and the
                // count of chosen filters for multichromatic. Entries not set below stay null.
                string[] names = new string[ValuesPerWell];

                if ((MeasType & (MeasureTypes.Absorbance)) != 0)
                {

                    // Each label uses the text before the first space of a filter value, followed
                    // by a localized suffix.
                    names[0] = String.Format("{0}" + Text.GetText("AbsMethodV2_nm"), Parameters[0].Value.ToString().Split(' ')[0]);

                    if (IsPathCheckSelected)
                    {
                        // With path check the five labels line up with the five values per well.
                        // They are the normalized value, the path length, the raw value at the
                        // measuring filter, and the two path-check wavelengths.
                        names[0] = String.Format("{0}" + Text.GetText("AbsMethodV2_nmNormalizetoonecm"), Parameters[0].Value.ToString().Split(' ')[0]);
                        names[1] = String.Format("{0}" + Text.GetText("AbsMethodV2_nmPathlenght"), Parameters[0].Value.ToString().Split(' ')[0]);
                        names[2] = String.Format("{0} " + Text.GetText("AbsMethodV2_nm"), Parameters[0].Value.ToString().Split(' ')[0]);
                        names[3] = Text.GetText("AbsMethodV2_nmNineHundred");
                        names[4] = Text.GetText("AbsMethodV2_nmNineNintyEight");
                    }
                }
                else if ((MeasType & (MeasureTypes.Bichromatic)) != 0)
                {
                    // For example, filter values beginning "405" and "620" produce the label
                    // "405-620".
                    names[0] = String.Format("{0}-{1}", Parameters[0].Value.ToString().Split(' ')[0], Parameters[1].Value.ToString().Split(' ')[0]);
                }
                return names;
            }
        }
        /// <summary>
        /// Values per well
        /// </summary>
        public override int ValuesPerWell
        {
            get
            {
                // Multichromatic counts filter parameters whose value is not empty. Choosing 3 of
                // the 6 slots gives 3 values per well.
                if ((MeasType & (MeasureTypes.Multichromatic)) != 0)
                {
                    int arrLen = 0;
                    for (int p = 0; p < Parameters.Length; p++)
                        if (Parameters[p].Value.ToString() != string.Empty) arrLen++;
                    return arrLen;
                }
                else
                {
                    if (IsPathCheckSelected)
                        return 5;
                    return 1;
                }
            }
        }

        public override FilterMeasureTech FilterTech
        {
            get
            {
                return FilterMeasureTech.Absorbance;
            }
        }


        /// <summary>
        /// Judge method
        /// </summary>
        public override WellStatus JudgeValue(ref double d)
        {
            // The thresholds are checked from highest to lowest: 10.2 is Overflow, 5.2 is Switched
            // and 3.9 is OK. The value passed by reference is not changed.
            if (d >= 9.999) return WellStatus.Overflow;
            if (d >= 4) return WellStatus.Switched;
            return WellStatus.OK;
        }

        public override void Refresh()
        {
            if (_instr != null)
            {
                // The parameter list is identified by its length. Length 2 means bichromatic and
                // length 6 means multichromatic. In the three-parameter path-check layout, only
                // the filter is refreshed; PathCheck and the constant keep their values.
                _params[0].RefreshRange(_instr.GetConfig().ExCarrierPool.GetFilterArray(FilterTech));

                if (_params.Length == 2)
                {
                    _params[1].RefreshRange(_instr.GetConfig().ExCarrierPool.GetFilterArray(FilterTech));
                }
                if (_params.Length == 6)
                {
                    _params[1].RefreshRange(_instr.GetConfig().ExCarrierPool.GetFilterArray(FilterTech));
                    _params[2].RefreshRange(_instr.GetConfig().ExCarrierPool.GetFilterArray(FilterTech));
                    _params[3].RefreshRange(_instr.GetConfig().ExCarrierPool.GetFilterArray(FilterTech));
                    _params[4].RefreshRange(_instr.GetConfig().ExCarrierPool.GetFilterArray(FilterTech));
                    _params[5].RefreshRange(_instr.GetConfig().ExCarrierPool.GetFilterArray(FilterTech));
                }
            }
        }

        /// <summary>
        /// On layout changed
        /// </summary>
        public override void OnLayoutChanged(ILayout lyt)
        {
            // After the base handler, _lay may still be null, and then nothing else is updated.
            Trace.WriteLine("ABSMethodFluoro::OnLayoutChanged");
            base.OnLayoutChanged(lyt);
            if (_lay == null) return;

            foreach (MethodParameter par in this.Parameters)
            {
                if (par.Name == "PlateBackgroundConstant")
                {
                    // The plate background constant is forced to 0 and locked when the layout has
                    // blank wells or path check is off. It becomes editable only with path check
                    // on and no blanks.
                    if (lyt.Wells.HasBlanks() || !IsPathCheckSelected)
                    {
                        par.Value = 0;
                        par.ApplyAttribute(MethodAttributes.ReadOnly);
                    }
                    else
                        par.RemoveAttribute(MethodAttributes.ReadOnly);


                }

            }

            // Row and column counts of the new layout feed the minimum kinetic interval.
            RecalcKineticInterval();
        }

        /// <summary>
        /// on labware changed
        /// </summary>
        public override void OnLabwareChanged(ILabware lbw)
        {
            Trace.WriteLine("ABSMethodFluoro::OnLabwareChanged");
            base.OnLabwareChanged(lbw);
            // The detection area is forwarded the same labware so its limits follow the new plate.
            _detectArea.OnLabwareChanged(lbw);
        }

        /// <summary>
        /// Kinetic Interval recalculation
        /// </summary>
        private void RecalcKineticInterval()
        {
            Trace.WriteLine("ABSMethodFluoro::RecalcKineticInterval");
            if (_lay == null)
                return;
            // Starts from 7.7 seconds plus shaking time. Bichromatic adds one filter
            // initialisation time, and multichromatic adds three.
            double maxinterval = 7.7f;
            maxinterval += GetShakingTime();
            if ((MeasType & MeasureTypes.Bichromatic) != 0)
            {
                maxinterval += GetBichroInitTime(_lay.MaxRow);
            }
            if ((MeasType & MeasureTypes.Multichromatic) != 0)
            {
                maxinterval += GetBichroInitTime(_lay.MaxRow) * 3;
            }

            switch (ProcessMode)
            {
                case ProcModes.Column:
                case ProcModes.EndPoint:
                default:
                    // The interval is row time multiplied by the number of rows and the detection
                    // area's Y size, plus the fixed part. For example, absorbance on a P96 plate
                    // with 8 rows, Y of 1 and no shaking gives 2.34×8 + 7.7 = 26.42, rounded up to
                    // 27 below.
                    maxinterval = RowTime * (_lay.MaxRow - _lay.MinRow + 1) * (int)_detectArea.Y + maxinterval;
                    break;
                case ProcModes.Row:
                    maxinterval = ColTime * (_lay.MaxCol - _lay.MinCol + 1) * (int)_detectArea.Y + maxinterval;
                    break;
                case ProcModes.FastKinetic:
                    {
                        // FastKinetic replaces the whole estimate, including shaking and filter
                        // time, with the instrument's fixed minimum.
                        maxinterval = Fluoro.FastKineticMinInterval;
                        break;
                    }
            }
            if (IsScan)
            {
                // For scans the estimate is capped at the 65535 upper limit, so the refreshed
                // range never has a minimum above its maximum.
                if (maxinterval > 65535d)
                    maxinterval = 65535d;
            }

            if (ProcessMode == ProcModes.FastKinetic)
            {
                Kinetic.Interval.RefreshRange(maxinterval, 65535d);
            }
            else
            {
                // Non-fast modes round up to whole seconds; FastKinetic keeps a fractional
                // minimum.
                Kinetic.Interval.RefreshRange(Math.Ceiling(maxinterval), 65535d);
            }
            if (this.Kinetic.NrCycles == 1)
            {
                // With a single cycle the interval is pinned to its new minimum.
                this.Kinetic.Interval.Value = this.Kinetic.Interval.Min;
            }
        }

        private int GetBichroInitTime(int maxRow)
        {
            int filtDist;
            switch (_CurrentFormat)
            {
                case PlateFormats.P96:
                default:
                    // filtDist is maxRow for P96 and unknown formats. For P384 it is |maxRow%2−2|
                    // + (maxRow/4)×2: maxRow 16 gives 2 + 8 = 10.
                    filtDist = maxRow;
                    break;
                case PlateFormats.P384:
                    filtDist = Math.Abs((maxRow % 2 - 2)) + (maxRow / 4) * 2;
                    break;
                case PlateFormats.P1536:
                    filtDist = Math.Abs((maxRow % 2 - 2)) + (maxRow / 8) * 2;
                    break;
            }

            int filterBurn;
            int filterAccel;

            // Even distances use 15 and 8, odd distances use 17 and 7.
            if (filtDist % 2 == 0)
            {
                filterBurn = 15;
                filterAccel = 8;
            }
            else
            {
                filterBurn = 17;
                filterAccel = 7;
            }

            // Integer division truncates toward zero. P384 with maxRow 16 gives 15 + (8−10)/2 =
            // 14, and P96 with maxRow 7 gives 17 + (7−7)/2 = 17.
            return filterBurn + ((filterAccel - filtDist) / 2);
        }

        #region Time Calculations

        public override float InitTime => 40f;

        #region Kinetic Cycle Times
        public override float WellTime
        {
            get
            {
                // A single-cycle well takes 0.573 s. With more cycles each adds the interval plus
                // 0.006, so 5 cycles at 10 s give 0.573 + 10.006×5 = 50.603.
                double CycleTime = 0.573;
                PlateFormats format = _CurrentFormat;

                if ((int)Kinetic.NrCycles > 1)
                {
                    CycleTime += ((double)Kinetic.Interval.Value + 0.006) * (int)Kinetic.NrCycles.Value;
                }
                return (float)CycleTime;
            }
        }

        public override float RowTime
        {
            get
            {
                double time;
                switch (_CurrentFormat)
                {
                    default:
                    case PlateFormats.P96:
                        // Base row time: 2.34 for 96 and 384 wells, 2.525 for 1536.
                        time = 2.34f;
                        break;
                    case PlateFormats.P384:
                        time = 2.34f;
                        break;
                    case PlateFormats.P1536:
                        time = 2.525f;
                        break;
                }
                if (IsScan)
                {

                    // Scanning adds 0.007 per column per X step. For example, 12 columns with an X
                    // maximum of 28 add 2.352.
                    time = time + Layout.GetCols(_CurrentFormat, _lay) * _detectArea.X.Max * 0.007;
                }
                if ((MeasType & MeasureTypes.Bichromatic) != 0)
                {
                    time *= 2;
                }
                if ((MeasType & MeasureTypes.Multichromatic) != 0)
                {
                    // Multichromatic multiplies the row time by the number of chosen filters,
                    // because each filter is read in turn.
                    time *= ValuesPerWell;
                }

                return (float)time;
            }
        }

        public override float ColTime
        {
            get
            {
                // Column times per format are used by RecalcKineticInterval in Row mode.
                switch (_CurrentFormat)
                {
                    default:
                    case PlateFormats.P96:
                        return 4.2832f;
                    case PlateFormats.P384:
                        return 5.87088F;
                    case PlateFormats.P1536:
                        return 10.34176F;
                }
            }
        }
        #endregion

        #endregion

        #region Custom Methods

        /// <summary>
        /// on shake parameter change
        /// </summary>
        protected void ShkParam_OnChange()
        {
            Trace.WriteLine("ABSMethodFluoro::ShkParam_OnChange");
            // Shaking time is part of the minimum kinetic interval, so it is recalculated on any
            // shake parameter change.
            RecalcKineticInterval();
        }

        private void DetectArea_Changed(object o, EventArgs e)
        {
            Trace.WriteLine("ABSMethodFluoro::DetectArea_Changed");
            // Kinetic is allowed only for a single-point detection area, and never while path
            // check is selected.
            if (_detectArea.X == 1 && _detectArea.Y == 1 && !IsPathCheckSelected)
            {
                // For example, a 2 by 1 area disables kinetic. The scan flag is not touched here.
                _bCanKinetic = true;
            }
            else
            {
                _bCanKinetic = false;
            }
        }

        private void Kinetic_KineticChanged(object sender, EventArgs e)
        {
            Trace.WriteLine("ABSMethodFluoro::Kinetic_Changed");
            // IsScanAvailable refuses scanning whenever more than one cycle is set.
            _bCanScan = IsScanAvailable();
        }

        protected void FilterParam_OnChange()
        {
            Trace.WriteLine("FilterParam_OnChange");
            // Registered only in the path-check layout, so _params[1] is PathCheck. Either way
            // PathCheck is reset to false. With legal values of just false, SupportPathCheck
            // becomes false; with false and true it becomes true again.
            if (!IsPathCheckAvailable(_params[0].Value.ToString()))
            {
                _params[1].Value = false;
                _params[1].RefreshRange(new object[] { false });
                _params[1].ApplyAttribute(MethodAttributes.ReadOnly);
            }
            else
            {
                _params[1].Value = false;
                _params[1].RefreshRange(new object[] { false, true });
                _params[1].RemoveAttribute(MethodAttributes.ReadOnly);
            }
        }

        /// <summary>
        /// Both path-check wavelengths must exist on the carrier holding the chosen absorbance
        /// filter. If either is missing, or any step of the lookup throws, the result is false.
        /// </summary>
        private bool IsPathCheckAvailable(string filter)
        {
            try
            {
                if (!(_instr as Fluoro).CanDoPathCheck)
                    return false;
                if (string.IsNullOrEmpty(filter))
                    return false;
                int index = _instr.GetConfig().ExCarrierPool.IndexOf(filter, FilterType.Excitation, FilterMeasureTech.Absorbance);
                FilterCarrier carrier = _instr.GetConfig().ExCarrierPool[index];
                foreach (int wl in WLNeededForPathCheck)
                {
                    if (carrier.IndexOf(wl.ToString(), FilterMeasureTech.Absorbance) == -1)
                        return false;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        protected void PathCheckParam_OnChange()
        {
            Trace.WriteLine("PathCheckParam_OnChange");
            // The background constant is editable only while path check is on. Afterwards the
            // kinetic and scan flags are recomputed, because path check forbids both.
            if ((bool)this.PathCheck)
                _params[2].RemoveAttribute(MethodAttributes.ReadOnly);
            else
                _params[2].ApplyAttribute(MethodAttributes.ReadOnly);
            SetKineticAndScan();
        }

        #endregion
        #region private methods
        private bool IsScanAvailable()
        {
            // The checks run in order: scanning requires a single cycle, an instrument, plain
            // absorbance with no bichromatic or multichromatic flag, and no path check. On
            // 384-well plates it also requires Z transport.
            if ((int)_Kinetic.NrCycles > 1)
            {
                return false;
            }
            if (_instr == null)
            {
                return false;
            }
            if ((MeasType & MeasureTypes.Bichromatic) != 0)
            {
                return false;
            }
            if ((MeasType & MeasureTypes.Multichromatic) != 0)
            {
                return false;
            }
            if (IsPathCheckSelected)
            {
                return false;
            }
            if (!((Fluoro)_instr).HasZTrasport && _CurrentFormat == PlateFormats.P384)
            {
                return false;
            }
            return true;
        }
        #endregion

    }
}
