/*
 * Sets up an absorbance measurement method for the instrument and turns its settings into
 * instrument command text and time estimates. The MeasType setter rebuilds the whole parameter
 * array for each measure type: single or path-checked absorbance, bichromatic, a list of up to six
 * wavelengths, or a spectral range scan. Many properties read parameters by array position, so
 * each layout's order matters. Wavelength limits come from the first depending cartridge's first
 * two excitation filters, or default to 230–1000 with step 1. Handlers for kinetic,
 * detection-area, shaking, labware, layout and parameter changes update scan availability, fly
 * mode, parameter visibility and the minimum kinetic interval.
 */
using System;
using Apex.Device.Cartridges;
using Apex.Device.Filters;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using Apex.Extensibility.Layouts;
using Nordanix.ResourceReader;
using System.Diagnostics;

namespace Apex.Device.Methods
{
    /// <summary>
    /// Absorbance detection method that also answers path-check queries through IPathCheck.
    /// </summary>
    public class AbsMethodV2 :
        DetectionMethodV2,
        IPathCheck
    {
        /// <summary>
        /// Builds a method with no depending cartridges and an empty label, so the kinetic cycle
        /// maximum becomes -1 and the default 230–1000 wavelength limits apply.
        /// </summary>
        public AbsMethodV2(string name, FluoroNG instr) :
            this(name, instr, null, "")
        { }
        /// <summary>
        /// The kinetic settings start at 1 with the cycle maximum read from the first cartridge's
        /// "KineticCycleMaximum" custom value (-1 when no cartridges are given), plus 16 and 65535.
        /// The base constructor gets a default DetectionAreaV2, which is replaced below.
        /// </summary>
        public AbsMethodV2(string name, FluoroNG instr, Cartridge[] dependingCartridges, string methodLabel) :
            base(name, instr, MeasureTypes.Absorbance, new Kinetic(1, dependingCartridges == null ? -1 : (int)dependingCartridges[0].GetCustomParameterMaximum("KineticCycleMaximum", -1), 16, 65535), new DetectionAreaV2(), dependingCartridges, methodLabel)
        {
            // Fixed initialisation time that InitTime returns for every measure type except the
            // area scan.
            StandardInitTime = 30.0f;
            // Replaces the detection area with a 28 by 28 one owned by this method.
            _detectArea = new DetectionAreaV2(28, 28, this);

            MeasType = MeasureTypes.Absorbance;

            // Adds the 6-well plate format to the formats the base allows.
            _AllFormats |= PlateFormats.P6;
            _allResTypes = ResultTypes.All;
            _currResType = ResultTypes.Endpoint;
            // The Bichromatic layout is built by the MeasType setter but is not added to this list
            // of offered types.
            _AllTypes = MeasureTypes.Absorbance | MeasureTypes.WavelengthScan |
                        MeasureTypes.AreaScan;
            _bCanShake = true;

            // Shaking settings report changes to ShkParam_OnChange, so any shaking change
            // recomputes the minimum kinetic interval.
            _Shaking = new ShakeMethod(
                0,
                instr,
                new ParameterChangedEventHandler(ShkParam_OnChange));

            // A change in kinetic cycles can enable or disable scanning; a change of the detection
            // area can force fly mode on or off.
            Kinetic.KineticChanged += new EventHandler(Kinetic_KineticChanged);
            DetectionArea.AreaChanged += new EventHandler(DetectArea_Changed);
        }

        /// <summary>
        /// Returns a single MEAS command for one well position. Placeholder {6} (flash count) is
        /// written before {5} (the common end), so the argument order differs from the text order.
        /// Example outside area scan: Step is null and 1 is sent, giving "MEAS ABS &lt;intro&gt; 1
        /// 0 0 0 0 0 0 &lt;end&gt;".
        /// </summary>
        public override string[] GetCommands(int x, int y, int ordTempl, int ordKin)
        {
            // Reads the "OTFScanAllowed" custom setting, defaulting to false. Unless it is true,
            // fly mode is set from the scan state before the command is built.
            MethodParameter OTFScanAllow = GetCustomParameter("OTFScanAllowed", new MethodParameter("OTFScanAllowed", "", false, new object[] { false })); ;
            if (!(bool)OTFScanAllow)
            {
                SetCorrectOTFParam();
            }

            return new string[]{
                String.Format("MEAS {0} {1} {2} 0 {3} {4} {6} 0 0 {5}",
                MeasCommand,
                GetCommonCommandIntro(x,y),
                Step != null ? Step.Value : 1,
                0,
                0,
                GetCommonCommandEnd(x,y,ordTempl,ordKin),
                GetFlashCount)
            };
        }

        /// <summary>
        /// Flash count placed in the command; this class always sends "0", and derived classes can
        /// override it.
        /// </summary>
        protected virtual string GetFlashCount
        {
            get
            {
                return "0";
            }
        }

        /// <summary>
        /// The command verb depends only on the AreaScan flag: "ABSSCAN" when it is set, "ABS"
        /// otherwise.
        /// </summary>
        private string MeasCommand
        {
            get
            {
                if ((MeasType & MeasureTypes.AreaScan) == 0)
                    return "ABS";
                else
                    return "ABSSCAN";
            }
        }

        /// <summary>
        /// Single-wavelength reading is possible for every type except one with the AreaScan flag.
        /// </summary>
        public override bool CanSingle
        {
            get
            {
                if ((MeasType & MeasureTypes.AreaScan) == 0)
                    return true;
                else
                    return false;
            }
        }
        public override bool IsSingle
        {
            get
            {
                return CanSingle;
            }
        }

        /// <summary>
        /// Reports true only when the AreaScan flag is set. SetCorrectOTFParam uses this to switch
        /// fly mode off.
        /// </summary>
        public override bool CanWavelengthScan
        {
            get
            {
                if ((MeasType & MeasureTypes.AreaScan) == 0)
                    return false;
                else
                    return true;
            }
        }
        public override bool IsWavelengthScan
        {
            get
            {
                return CanWavelengthScan;
            }
        }

        /// <summary>
        /// Stores the type in the base, then replaces _params with the layout for _CurrentType and
        /// resets the allowed processing modes, kinetic and scan flags. Any earlier parameter
        /// objects and their values are dropped, so handlers that index _params depend on the
        /// layout chosen here.
        /// </summary>
        public override MeasureTypes MeasType
        {
            set
            {
                base.MeasType = value;

                double wlMinFirst;
                double wlMaxLast;
                double wlResolution;
                // With an instrument and at least one depending cartridge, ExFilters[0] and
                // ExFilters[1] give the lower and upper wavelength limits, and ExFilters[0]'s
                // bandwidth gives the step used for every wavelength parameter below.
                if (_instr != null && dependCarts != null && dependCarts.Length > 0)
                {
                    wlMinFirst = dependCarts[0].ExFilters[0].Wavelength;
                    wlMaxLast = dependCarts[0].ExFilters[1].Wavelength;
                    wlResolution = dependCarts[0].ExFilters[0].BandWidth;
                }
                else
                {
                    // Defaults used when there is no instrument or no cartridge: 230 to 1000 in
                    // steps of 1.
                    wlMinFirst = 230;
                    wlMaxLast = 1000;
                    wlResolution = 1;
                }


                // Any type without its own case, including Absorbance, gets the single-wavelength
                // layout.
                switch (_CurrentType)
                {
                    case MeasureTypes.Absorbance:
                    default:
                        {
                            // Fly mode defaults to on here and reports changes to
                            // FlyModeParam_OnChange. The bichromatic and area-scan layouts create
                            // it switched off and with no handler.
                            MethodParameter flyParam = new MethodParameter("FlyMode", Resources.Text.GetText("MethodFlyModeDescr"), true, new object[] { true, false }, new ParameterChangedEventHandler(FlyModeParam_OnChange), MethodAttributes.Hidden);
                            // Layout: [0] wavelength (default 340), [1] filter carrier, [2] fly
                            // mode, [3] path check, [4] hidden plate background constant (0 to 2
                            // in steps of 0.001). PathCheckParam_OnChange shows or hides
                            // _params[4].
                            _params = new MethodParameter[]{new MethodParameter("MethodExcitationWL",
                                                                                Resources.Text.GetText("MethodExcitationFilter"),
                                                                                340, wlMinFirst, wlMaxLast, wlResolution),
                                                               new MethodParameter("FilterCarrier", Resources.Text.GetText("FilterCarrier"), GetFilterCarrier(false),new string[]{GetFilterCarrier(true)}, MethodAttributes.Hidden),
                                                               flyParam,
                                                            new MethodParameter("PathCheck",
                                                                                Resources.Text.GetText("PathCheckDescr"),
                                                                                false, new object[] { true, false }, new ParameterChangedEventHandler(PathCheckParam_OnChange)),
                                                            new MethodParameter("PlateBackgroundConstant", Resources.Text.GetText("MethodPlateBackgroundConstant"),
                                                                                0.0,
                                                                                0, 2, 0.001, MethodAttributes.SaveLastValue | MethodAttributes.Hidden)};
                            _allmodes = ProcModes.All;
                            _bCanKinetic = true;
                            // Scanning also depends on kinetic cycles, the instrument and path
                            // check, so it is taken from IsScanAvailable and not set to true.
                            _bCanScan = IsScanAvailable();
                        }
                        break;
                    case MeasureTypes.Bichromatic:
                        // Layout: [0] measurement wavelength 450 and [1] reference wavelength 620.
                        // CommandFilterParameters sends both, and NamesForValues joins them as
                        // "450-620".
                        _params = new MethodParameter[]{new MethodParameter("ExcitationFilter",
                                                                            Resources.Text.GetText("MethodExcitationFilter"),
                                                                            450,wlMinFirst,wlMaxLast,wlResolution),
                                                           new MethodParameter("ReferenceExcitationFilter",
                                                                               Resources.Text.GetText("MethodReferenceExcitationFilter"),
                                                                               620,wlMinFirst,wlMaxLast,wlResolution),
                                                           new MethodParameter("FilterCarrier", Resources.Text.GetText("FilterCarrier"), GetFilterCarrier(false),new string[]{GetFilterCarrier(false)}, MethodAttributes.Hidden),
                                                            new MethodParameter("FlyMode", Resources.Text.GetText("MethodFlyModeDescr"), false, new object[] { true, false }, MethodAttributes.Hidden)
                                                           };
                        // Bichromatic allows only end-point processing.
                        _allmodes = ProcModes.EndPoint;
                        _bCanKinetic = true;
                        _bCanScan = IsScanAvailable();
                        break;
                    case MeasureTypes.AreaScan:
                        // Layout: [0] MinWL and [1] MaxWL fixed read-only at the limits, [2]
                        // filter carrier, [3] number of ranges (1–3), [4] step (1–770), [5] start
                        // and [6] end of the first range, [7] fly mode. NrOfRanges, Step,
                        // RangeStart and RangeEnd read these positions.
                        _params = new MethodParameter[]{new MethodParameter("MinWL",
                                                                            Resources.Text.GetText("MethodWLMin"),
                                                                            wlMinFirst,wlMinFirst,wlMinFirst,
                                                                            1, MethodAttributes.ReadOnly),
                                                           new MethodParameter("MaxWL",
                                                                               Resources.Text.GetText("MethodWLMax"),
                                                                               wlMaxLast,wlMaxLast,wlMaxLast,
                                                                               1, MethodAttributes.ReadOnly),
                                                           new MethodParameter("FilterCarrier", Resources.Text.GetText("FilterCarrier"), GetFilterCarrier(false),new string[]{GetFilterCarrier(true)}, MethodAttributes.Hidden),
                                                           new MethodParameter("WLRanges", Resources.Text.GetText("MethodWLRanges"), 1, 1, 3,
                                                                               1, new ParameterChangedEventHandler(WLRangesParam_OnChange), MethodAttributes.SaveLastValue | MethodAttributes.ReadOnly),
                                                           new MethodParameter("WLStep", Resources.Text.GetText("MethodWLStep"), 1, 1, 770, wlResolution, MethodAttributes.SaveLastValue),
                                                           new MethodParameter("StartWL",
                                                                            Resources.Text.GetText("MethodWLStart"),
                                                                            wlMinFirst,wlMinFirst,wlMaxLast,
                                                                            wlResolution, new ParameterChangedEventHandler(WLStartParam_OnChange),MethodAttributes.SaveLastValue),
                                                           new MethodParameter("EndWL",
                                                                               Resources.Text.GetText("MethodWLEnd"),
                                                                               wlMaxLast,wlMinFirst,wlMaxLast,
                                                                               wlResolution, new ParameterChangedEventHandler(WLEndParam_OnChange),MethodAttributes.SaveLastValue),
                                                            new MethodParameter("FlyMode", Resources.Text.GetText("MethodFlyModeDescr"), false, new object[] { true, false }, MethodAttributes.Hidden)
                        };
                        // A spectral range scan runs only in scan processing mode and cannot be
                        // kinetic.
                        _allmodes = ProcModes.Scan;
                        _bCanKinetic = false;
                        _bCanScan = IsScanAvailable();
                        break;
                    case MeasureTypes.WavelengthScan:
                        // Layout: [0]–[5] six wavelengths (400 to 900 in steps of 100), [6] count
                        // of wavelengths in use (1–6), then carrier, fly mode, path check and
                        // background constant. ValuesPerWell reads the count from _params[6].
                        MethodParameter flyParam2 = new MethodParameter("FlyMode", Resources.Text.GetText("MethodFlyModeDescr"), true, new object[] { true, false }, new ParameterChangedEventHandler(FlyModeParam_OnChange), MethodAttributes.Hidden);

                        _params = new MethodParameter[]{new MethodParameter("MethodExcitationWL",
                                                                            Resources.Text.GetText("MethodExcitationFilter"),
                                                                            400,wlMinFirst,wlMaxLast,wlResolution),
                                                           new MethodParameter("MethodExcitationWL2",
                                                                               Resources.Text.GetText("MethodExcitationFilter"),
                                                                               500,wlMinFirst,wlMaxLast,wlResolution),
                                                           new MethodParameter("MethodExcitationWL3",
                                                                               Resources.Text.GetText("MethodExcitationFilter"),
                                                                               600,wlMinFirst,wlMaxLast,wlResolution),
                                                           new MethodParameter("MethodExcitationWL4",
                                                                               Resources.Text.GetText("MethodExcitationFilter"),
                                                                               700,wlMinFirst,wlMaxLast,wlResolution),
                                                           new MethodParameter("MethodExcitationWL5",
                                                                               Resources.Text.GetText("MethodExcitationFilter"),
                                                                               800,wlMinFirst,wlMaxLast,wlResolution),
                                                           new MethodParameter("MethodExcitationWL6",
                                                                               Resources.Text.GetText("MethodExcitationFilter"),
                                                                               900,wlMinFirst,wlMaxLast,wlResolution),
                                                           new MethodParameter("MethodNrOfWavelengths",
                                                                               Resources.Text.GetText("MethodNrOfWavelengths"),
                                                                               1,1,6,1),
                                                           new MethodParameter("FilterCarrier", Resources.Text.GetText("FilterCarrier"), GetFilterCarrier(false),new string[]{GetFilterCarrier(true)}, MethodAttributes.Hidden),
                                                               flyParam2,
                                                            new MethodParameter("PathCheck",
                                                                                Resources.Text.GetText("PathCheckDescr"),
                                                                                false, new object[] { true, false }, new ParameterChangedEventHandler(PathCheckParam_OnChange)),
                                                            new MethodParameter("PlateBackgroundConstant", Resources.Text.GetText("MethodPlateBackgroundConstant"),
                                                                                0.0,
                                                                                0, 2, 0.001, MethodAttributes.SaveLastValue | MethodAttributes.Hidden)};


                        _allmodes = ProcModes.All;
                        _bCanKinetic = true;
                        _bCanScan = IsScanAvailable();

                        break;
                }
            }
        }

        /// <summary>
        /// Number of scan ranges. It matches the area-scan layout and the arrays
        /// WLRangesParam_OnChange builds.
        /// </summary>
        internal MethodParameter NrOfRanges
        {
            get
            {
                return Parameters[3];
            }
        }
        /// <summary>
        /// Null outside area scan, which makes GetCommands send a step of 1. In area scan it is the
        /// wavelength step at position 4.
        /// </summary>
        internal MethodParameter Step
        {
            get
            {
                if ((MeasType & MeasureTypes.AreaScan) == 0)
                    return null;
                else
                    return Parameters[4];
            }
        }
        internal MethodParameter RangeStart
        {
            get
            {
                return Parameters[5];
            }
        }
        internal MethodParameter RangeEnd
        {
            get
            {
                return Parameters[6];
            }
        }
        /// <summary>
        /// The second and third range bounds return null when the array is too short for them; the
        /// one-range layout has only 7 entries.
        /// </summary>
        internal MethodParameter Range2Start
        {
            get
            {
                if (Parameters.Length < 8)
                    return null;
                else
                    return Parameters[7];
            }
        }
        internal MethodParameter Range2End
        {
            get
            {
                if (Parameters.Length < 9)
                    return null;
                else
                    return Parameters[8];
            }
        }
        internal MethodParameter Range3Start
        {
            get
            {
                if (Parameters.Length < 10)
                    return null;
                else
                    return Parameters[9];
            }
        }
        internal MethodParameter Range3End
        {
            get
            {
                if (Parameters.Length < 11)
                    return null;
                else
                    return Parameters[10];
            }
        }

        /// <summary>
        /// Turning path check on switches off kinetic and scan, shows _params[4] and limits
        /// processing to end-point or single-wavelength modes. Turning it off hides _params[4]
        /// again, allows all modes and re-evaluates scanning.
        /// </summary>
        protected void PathCheckParam_OnChange()
        {
            Trace.WriteLine("PathCheckParam_OnChange");
            if (IsPathCheckSelected)
            {
                _bCanKinetic = _bCanScan = false;
                _params[4].RemoveAttribute(MethodAttributes.Hidden);
                _allmodes = ProcModes.EndPoint | ProcModes.SingleWl;
            }
            else
            {
                _params[4].ApplyAttribute(MethodAttributes.Hidden);
                _bCanKinetic = true;
                _bCanScan = IsScanAvailable();
                _allmodes = ProcModes.All;
            }
        }

        /// <summary>
        /// Rebuilds the area-scan parameters after the range count changes. The first five entries
        /// (limits, carrier, range count, step) are kept and 1, 2 or 3 start/end pairs are
        /// appended, giving arrays of 7, 9 or 11. Any count other than 1 or 2 gets three ranges.
        /// Fixed split points divide the spectrum: with limits 230–1000, two ranges give 230–600
        /// and 601–1000, and three give 230–500, 501–750 and 751–1000.
        /// </summary>
        protected void WLRangesParam_OnChange()
        {
            double wlMinFirst;
            double wlMaxLast;
            double wlResolution;
            string cartCode;
            if (_instr != null && dependCarts != null && dependCarts.Length > 0)
            {
                wlMinFirst = dependCarts[0].ExFilters[0].Wavelength;
                wlMaxLast = dependCarts[0].ExFilters[1].Wavelength;
                wlResolution = dependCarts[0].ExFilters[0].BandWidth;
                cartCode = dependCarts[0].LongCodedName;
            }
            else
            {
                wlMinFirst = 230;
                wlMaxLast = 1000;
                wlResolution = 1;
                cartCode = "n/a";
            }

            // The old array is kept so that the range-count parameter itself is reused and its new
            // value stays in place.
            MethodParameter[] temp = _params;
            if (NrOfRanges == 1)
            {
                _params = new MethodParameter[7];
                for (int i = 0; i < 5; i++)
                {
                    _params[i] = temp[i];
                }
                // The start default is the lower limit cast to int, so a fractional limit is
                // rounded toward zero while its minimum stays exact.
                _params[5] = new MethodParameter("StartWL",
                                                 Resources.Text.GetText("MethodWLStart"),
                                                 (int)wlMinFirst, wlMinFirst, wlMaxLast,
                                                 wlResolution,
                                                 new ParameterChangedEventHandler(WLStartParam_OnChange), MethodAttributes.SaveLastValue);
                _params[6] = new MethodParameter("EndWL",
                                                 Resources.Text.GetText("MethodWLEnd"),
                                                 wlMaxLast, wlMinFirst, wlMaxLast,
                                                 wlResolution,
                                                 new ParameterChangedEventHandler(WLEndParam_OnChange), MethodAttributes.SaveLastValue);
            }
            else if (NrOfRanges == 2)
            {
                _params = new MethodParameter[9];
                for (int i = 0; i < 5; i++)
                {
                    _params[i] = temp[i];
                }
                _params[5] = new MethodParameter("StartWL",
                                                 Resources.Text.GetText("MethodWLStart"),
                                                 (int)wlMinFirst, wlMinFirst, 600,
                                                 wlResolution,
                                                 new ParameterChangedEventHandler(WLStartParam_OnChange), MethodAttributes.SaveLastValue);
                _params[6] = new MethodParameter("EndWL",
                                                 Resources.Text.GetText("MethodWLEnd"),
                                                 600, wlMinFirst, 600,
                                                 wlResolution,
                                                 new ParameterChangedEventHandler(WLEndParam_OnChange), MethodAttributes.SaveLastValue);
                _params[7] = new MethodParameter("StartWL2",
                                                 Resources.Text.GetText("MethodWLStart2"),
                                                 601, 601, wlMaxLast,
                                                 wlResolution,
                                                 new ParameterChangedEventHandler(WLStartParam2_OnChange), MethodAttributes.SaveLastValue);
                _params[8] = new MethodParameter("EndWL2",
                                                 Resources.Text.GetText("MethodWLEnd2"),
                                                 (int)wlMaxLast, 601, wlMaxLast,
                                                 wlResolution,
                                                 new ParameterChangedEventHandler(WLEndParam2_OnChange), MethodAttributes.SaveLastValue);
            }
            else
            {
                _params = new MethodParameter[11];
                for (int i = 0; i < 5; i++)
                {
                    _params[i] = temp[i];
                }
                _params[5] = new MethodParameter("StartWL",
                                                 Resources.Text.GetText("MethodWLStart"),
                                                 (int)wlMinFirst, wlMinFirst, 500,
                                                 wlResolution,
                                                 new ParameterChangedEventHandler(WLStartParam_OnChange), MethodAttributes.SaveLastValue);
                _params[6] = new MethodParameter("EndWL",
                                                 Resources.Text.GetText("MethodWLEnd"),
                                                 500, wlMinFirst, 500,
                                                 wlResolution,
                                                 new ParameterChangedEventHandler(WLEndParam_OnChange), MethodAttributes.SaveLastValue);
                _params[7] = new MethodParameter("StartWL2",
                                                 Resources.Text.GetText("MethodWLStart2"),
                                                 501, 501, 750,
                                                 wlResolution,
                                                 new ParameterChangedEventHandler(WLStartParam2_OnChange), MethodAttributes.SaveLastValue);
                _params[8] = new MethodParameter("EndWL2",
                                                 Resources.Text.GetText("MethodWLEnd2"),
                                                 750, 501, 750,
                                                 wlResolution,
                                                 new ParameterChangedEventHandler(WLEndParam2_OnChange), MethodAttributes.SaveLastValue);
                _params[9] = new MethodParameter("StartWL3",
                                                 Resources.Text.GetText("MethodWLStart3"),
                                                 751, 751, wlMaxLast,
                                                 wlResolution,
                                                 new ParameterChangedEventHandler(WLStartParam3_OnChange), MethodAttributes.SaveLastValue);
                _params[10] = new MethodParameter("EndWL3",
                                                 Resources.Text.GetText("MethodWLEnd3"),
                                                 wlMaxLast, 751, wlMaxLast,
                                                 wlResolution,
                                                 new ParameterChangedEventHandler(WLEndParam3_OnChange), MethodAttributes.SaveLastValue);
            }

        }

        /// <summary>
        /// The start/end handlers keep the ranges ordered and non-overlapping: Start1 &lt;= End1
        /// &lt; Start2 &lt;= End2 &lt; Start3 &lt;= End3. Moving a bound narrows the allowed range
        /// of its neighbours. Here the first end may not go below the first start.
        /// </summary>
        protected void WLStartParam_OnChange()
        {
            RangeEnd.RefreshRange(RangeStart, RangeEnd.Max);
        }
        /// <summary>
        /// The first start may not pass the first end, and the second range must begin at least one
        /// above the first end. Example: End1 = 600 makes 601 the lowest allowed Start2 and End2.
        /// </summary>
        protected void WLEndParam_OnChange()
        {
            RangeStart.RefreshRange(RangeStart.Min, RangeEnd);
            if (Range2Start != null)
                Range2Start.RefreshRange(RangeEnd + 1, Range2Start.Max);
            if (Range2End != null)
                Range2End.RefreshRange(RangeEnd + 1, Range2End.Max);
        }
        /// <summary>
        /// The first range's end is capped one below the second start, and the second end may not
        /// go below the second start.
        /// </summary>
        protected void WLStartParam2_OnChange()
        {
            RangeEnd.RefreshRange(RangeEnd.Min, Range2Start - 1);
            Range2End.RefreshRange(Range2Start, Range2End.Max);
        }
        /// <summary>
        /// The second start is capped at the second end, and the third range must begin above the
        /// second end.
        /// </summary>
        protected void WLEndParam2_OnChange()
        {
            Range2Start.RefreshRange(Range2Start.Min, Range2End);
            if (Range3Start != null)
                Range3Start.RefreshRange(Range2End + 1, Range3Start.Max);
            if (Range3End != null)
                Range3End.RefreshRange(Range2End + 1, Range3End.Max);
        }
        /// <summary>
        /// Caps the second end one below the third start and keeps the third end at or above the
        /// third start.
        /// </summary>
        protected void WLStartParam3_OnChange()
        {
            Range2End.RefreshRange(Range2End.Min, Range3Start - 1);
            Range3End.RefreshRange(Range3Start, Range3End.Max);
        }
        protected void WLEndParam3_OnChange()
        {
            Range3Start.RefreshRange(Range3Start.Min, Range3End);
        }

        public override MeasureTech MeasTech
        {
            get
            {
                return MeasureTech.Absorbance;
            }
        }
        /// <summary>
        /// After a format change, scanning is re-evaluated. When it is not possible, the detection
        /// area shrinks to a single point so that WellPureTime adds no area time.
        /// </summary>
        public override PlateFormats PlateFormat
        {
            set
            {
                base.PlateFormat = value;
                _bCanScan = IsScanAvailable();
                if (!_bCanScan)
                {
                    _detectArea.X.Value = 1;
                    _detectArea.Y.Value = 1;
                }
            }
        }

        /// <summary>
        /// Path check is supported only when the current layout has a "PathCheck" parameter, which
        /// the single-wavelength and wavelength-list layouts have.
        /// </summary>
        public bool SupportPathCheck
        {
            get
            {
                if (PathCheck == null)
                    return false;
                return true;
            }
        }

        public bool IsPathCheckSelected
        {
            get
            {
                if (SupportPathCheck && PathCheck)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Finds the background constant by name so that it works with any layout; returns 0 when
        /// the layout has none.
        /// </summary>
        public double PlateBackgroundConstant
        {
            get
            {
                foreach (MethodParameter param in _params)
                {
                    if (param.Name == "PlateBackgroundConstant")
                    {
                        return param;
                    }
                }
                return 0;
            }
        }

        public MethodParameter PathCheck
        {
            get
            {
                foreach (MethodParameter param in _params)
                {
                    if (param.Name == "PathCheck")
                    {
                        return param;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// The two reference wavelengths for path check come from the custom settings "PCWL1" and
        /// "PCWL2" (defaults 900 and 997, range 900–1000). They are sent as the first two filter
        /// wavelengths in CommandFilterParameters.
        /// </summary>
        public int[] WLNeededForPathCheck
        {
            get
            {
                MethodParameter _param1 = GetCustomParameter("PCWL1", new MethodParameter("PCWL1", "", 900, 900, 1000, 1));
                MethodParameter _param2 = GetCustomParameter("PCWL2", new MethodParameter("PCWL2", "", 997, 900, 1000, 1));
                return new int[] { _param1, _param2 };
            }
        }

        /// <summary>
        /// Water constant for path check from the custom setting "PCWC", default 0.148.
        /// </summary>
        public double PathCheckWaterConstant
        {
            get
            {
                MethodParameter _param = GetCustomParameter("PCWC", new MethodParameter("PCWC", "", 0.148, 0.01, 1, 0.001));
                return _param;
            }
        }

        /// <summary>
        /// Area scan grows with the scanned span: 15 + TotalRange × 0.0126. Example: one range
        /// 230–1000 gives TotalRange 771 and 15 + 9.7146 = 24.7146.
        /// </summary>
        public override float InitTime
        {
            get
            {
                if ((MeasType & MeasureTypes.AreaScan) != 0)
                    return (float)(15 + TotalRange * 0.0126);
                else
                    return StandardInitTime;
            }
        }

        protected float StandardInitTime
        {
            get;
            set;
        }

        /// <summary>
        /// Estimated time per well. Area scan: 0.658 + TotalRange × 0.012 + ValuesPerWell ×
        /// SamplingConst (custom, default 0.0107). For 230–1000 step 1 this is 0.658 + 9.252 +
        /// 8.2497 = 18.1597. Other scans return WellPureTime at once and skip the kinetic term; all
        /// else starts from 0.573.
        /// </summary>
        public override float WellTime
        {
            get
            {
                double dTime;

                PlateFormats fmt = _CurrentFormat;
                if ((MeasType & MeasureTypes.AreaScan) != 0)
                {
                    dTime = 0.658 + TotalRange * 0.012;
                    MethodParameter samplingConst = GetCustomParameter("SamplingConst", new MethodParameter("SamplingConst", "", 0.0107, 0.001, 0.09, 0.0001));
                    dTime += ValuesPerWell * ((double)samplingConst.Value);
                }
                else
                {
                    if (IsScan)
                        return (float)WellPureTime;
                    dTime = 0.573;
                }

                // With more than one kinetic cycle, each cycle adds its interval plus 0.006.
                // Example: 5 cycles of 10 add 50.03.
                if ((int)Kinetic.NrCycles > 1)
                {
                    dTime += ((double)Kinetic.Interval.Value + 0.006) * (int)Kinetic.NrCycles.Value;
                }

                return (float)dTime;
            }
        }

        /// <summary>
        /// Time for one row: drive time (the fly-mode variant when FlyMode is on) plus WellPureTime
        /// for each layout column. Bichromatic doubles it because two wavelengths are read, and the
        /// WavelengthScan flag multiplies it by the number of wavelengths.
        /// </summary>
        public override float RowTime
        {
            get
            {
                double dTime = 0;
                if (!FlyMode)
                    dTime = RowDriveTime;
                else
                    dTime = OTFRowDriveTime;

                dTime += WellPureTime * Apex.Extensibility.Layouts.Layout.GetCols(_CurrentFormat, _lay);

                if ((MeasType & MeasureTypes.Bichromatic) != 0)
                    dTime *= 2;
                if ((MeasType & MeasureTypes.WavelengthScan) != 0)
                    dTime *= ValuesPerWell;
                return (float)dTime;
            }
        }

        /// <summary>
        /// Column counterpart of RowTime using layout rows. It has no bichromatic doubling.
        /// </summary>
        public override float ColTime
        {
            get
            {
                double dTime = 0;
                if (!FlyMode)
                    dTime = ColDriveTime;
                else
                    dTime = OTFColDriveTime;
                dTime += WellPureTime * Apex.Extensibility.Layouts.Layout.GetRows(_CurrentFormat, _lay);
                if ((MeasType & MeasureTypes.WavelengthScan) != 0)
                    dTime *= ValuesPerWell;
                return (float)dTime;
            }
        }

        /// <summary>
        /// Fly-mode well time plus 0.0478 per detection point along X when X &gt; 1, otherwise
        /// along Y when Y &gt; 1. Only one axis is counted. Example: X = 3 adds 0.1434.
        /// </summary>
        private double WellPureTime
        {
            get
            {
                double dTime = OTFWellTime;
                if (_detectArea.X > 1)
                    dTime += _detectArea.X * 0.0478;
                else if (_detectArea.Y > 1)
                    dTime += _detectArea.Y * 0.0478;
                return dTime;
            }
        }

        protected void ShkParam_OnChange()
        {
            RecalcKineticInterval();
        }

        public override FilterMeasureTech FilterTech
        {
            get
            {
                return FilterMeasureTech.Absorbance;
            }
        }

        /// <summary>
        /// Span in wavelength units from the first range start to the last range end, inclusive,
        /// counting any gaps between ranges. Example: 230–600 and 601–1000 give 1000 − 230 + 1 =
        /// 771. Outside area scan it is 1.
        /// </summary>
        protected int TotalRange
        {
            get
            {
                if ((MeasType & MeasureTypes.AreaScan) != 0)
                {
                    switch ((int)NrOfRanges)
                    {
                        case 1:
                        default:
                            return (int)RangeEnd - (int)RangeStart + 1;
                        case 2:
                            return (int)Range2End - (int)RangeStart + 1;
                        case 3:
                            return (int)Range3End - (int)RangeStart + 1;
                    }
                }
                return 1;
            }
        }

        /// <summary>
        /// Number of readings per well. Area scan adds the step-grid points of each range. The
        /// wavelength list uses its count at _params[6], and path check gives the five values named
        /// in NamesForValues. Everything else gives 1.
        /// </summary>
        public override int ValuesPerWell
        {
            get
            {
                if ((MeasType & MeasureTypes.AreaScan) != 0)
                {
                    switch ((int)NrOfRanges)
                    {
                        case 1:
                        default:
                            // Each range is measured on a grid anchored at the first range start,
                            // so steps line up across ranges instead of restarting at each range
                            // start.
                            return GetValuesPerRange((int)RangeStart, (int)RangeStart, (int)RangeEnd);

                        case 2:
                            return GetValuesPerRange((int)RangeStart, (int)RangeStart, (int)RangeEnd) + GetValuesPerRange((int)RangeStart, (int)Range2Start, (int)Range2End);

                        case 3:
                            return GetValuesPerRange((int)RangeStart, (int)RangeStart, (int)RangeEnd) + GetValuesPerRange((int)RangeStart, (int)Range2Start, (int)Range2End) + GetValuesPerRange((int)RangeStart, (int)Range3Start, (int)Range3End);
                    }
                }
                else if ((MeasType & MeasureTypes.WavelengthScan) != 0)
                {
                    return (int)_params[6];
                }
                else if (IsPathCheckSelected)
                {
                    return 5;
                }
                return 1;
            }
        }

        /// <summary>
        /// Counts grid points initial + k×Step that fall within [start, end]. Example: initial 230,
        /// Step 5, range 601–1000 gives ceil(371/5) = 75 and floor(770/5) = 154, so 154 − 75 + 1 =
        /// 80 values (605 … 1000).
        /// </summary>
        private int GetValuesPerRange(int initial, int start, int end)
        {
            int wlCurr = (int)System.Math.Ceiling((start - initial) / (double)Step);
            int wlLast = (int)System.Math.Floor((end - initial) / (double)Step);
            int values = wlLast - wlCurr + 1;
            return values;
        }

        /// <summary>
        /// Same grid as GetValuesPerRange, but returns the wavelengths themselves, so the number of
        /// names always matches that count. In the example above it returns 605, 610, … 1000.
        /// </summary>
        private int[] GetWavelengthsPerRange(int initial, int start, int end)
        {
            int wlCurr = (int)System.Math.Ceiling((start - initial) / (double)Step);
            int wlLast = (int)System.Math.Floor((end - initial) / (double)Step);
            int values = wlLast - wlCurr + 1;
            int[] wls = new int[values];
            for (int i = 0; i < values; i++)
            {
                wls[i] = initial + ((wlCurr + i) * Step);
            }
            return wls;
        }

        /// <summary>
        /// Labels for the ValuesPerWell readings, in the order they are produced. With the
        /// Absorbance flag set, the first label shows the wavelength; path check fills all five
        /// slots. Bichromatic gives "ex-ref", and area scan gives one "&lt;nm&gt; nm" label per
        /// grid point across all ranges.
        /// </summary>
        public override string[] NamesForValues
        {
            get
            {
                string[] res = new string[ValuesPerWell];

                if ((MeasType & MeasureTypes.Absorbance) != 0)
                {
                    res[0] = string.Format("{0} " + Resources.Text.GetText("AbsMethodV2_nm"), Parameters[0].Value);
                    if (IsPathCheckSelected)
                    {
                        res[0] = string.Format("{0} " + Resources.Text.GetText("AbsMethodV2_nmNormalizetoonecm"), Parameters[0].Value);
                        res[1] = string.Format("{0} " + Resources.Text.GetText("AbsMethodV2_nmPathlenght"), Parameters[0].Value);
                        res[2] = string.Format("{0}  " + Resources.Text.GetText("AbsMethodV2_nm"), Parameters[0].Value);
                        res[3] = Resources.Text.GetText("AbsMethodV2_nmNineHundred");
                        res[4] = Resources.Text.GetText("AbsMethodV2_nmNineNintyEight");
                    }
                }
                else
                {
                    if ((MeasType & MeasureTypes.Bichromatic) != 0)
                    {
                        res[0] = String.Format("{0}-{1}", Parameters[0].Value, Parameters[1].Value);
                    }
                    else if ((MeasType & MeasureTypes.AreaScan) != 0)
                    {
                        int i = 0;
                        foreach (int nm in GetWavelengthsPerRange((int)RangeStart, (int)RangeStart, (int)RangeEnd))
                        {
                            res[i++] = String.Format("{0} nm", nm);
                        }
                        if ((int)NrOfRanges > 1)
                        {
                            foreach (int nm in GetWavelengthsPerRange((int)RangeStart, (int)Range2Start, (int)Range2End))
                            {
                                res[i++] = String.Format("{0} nm", nm);
                            }
                        }
                        if ((int)NrOfRanges > 2)
                        {
                            foreach (int nm in GetWavelengthsPerRange((int)RangeStart, (int)Range3Start, (int)Range3End))
                            {
                                res[i++] = String.Format("{0} nm", nm);
                            }
                        }
                    }
                }

                return res;

            }
        }


        /// <summary>
        /// After the base handles the new layout, the background constant is reset to 0 and hidden
        /// when the layout has blank wells or path check is off; otherwise it is shown. The kinetic
        /// interval is then recomputed because row and column counts may have changed.
        /// </summary>
        public override void OnLayoutChanged(ILayout lyt)
        {
            base.OnLayoutChanged(lyt);

            // Nothing below can work without a layout, because RecalcKineticInterval also needs
            // its row and column bounds.
            if (_lay == null)
                return;
            foreach (MethodParameter param in Parameters)
            {
                if (param.Name == "PlateBackgroundConstant")
                {
                    if (lyt.Wells.HasBlanks() || !IsPathCheckSelected)
                    {
                        param.Value = 0;
                        param.ApplyAttribute(MethodAttributes.Hidden);
                    }
                    else
                        param.RemoveAttribute(MethodAttributes.Hidden);
                }
            }
            RecalcKineticInterval();
        }

        public bool IsMultiChromatic
        {
            get { return (MeasType & MeasureTypes.WavelengthScan) != 0; }
        }

        /// <summary>
        /// Fly mode is corrected before the base sees the new labware. The detection area is
        /// updated last.
        /// </summary>
        public override void OnLabwareChanged(ILabware lbw)
        {
            SetCorrectOTFParam();
            base.OnLabwareChanged(lbw);
            _detectArea.OnLabwareChanged(lbw);
        }

        /// <summary>
        /// Fixed extra time added to each kinetic cycle in RecalcKineticInterval.
        /// </summary>
        public override double KineticAddCycleInitTime
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// Sets the lowest allowed kinetic interval to the time needed for one full read plus
        /// shaking. Without a layout it does nothing.
        /// </summary>
        protected override void RecalcKineticInterval()
        {
            if (_lay == null)
                return;

            float dShaking = 0;
            // The shaking time is estimated by copying the shake settings into the instrument's
            // shaker and reading its EstimTime, which leaves those settings on the shaker.
            if ((int)Shaking.Duration > 0)
            {
                _instr.Shaker.Type = Shaking.Type;
                _instr.Shaker.Intensity = (ShakeIntensity)Shaking.Intensity.Value;
                _instr.Shaker.Duration = (int)Shaking.Duration;
                dShaking = _instr.Shaker.EstimTime;
            }

            // Bichromatic adds a start-up time that depends on the last used row and the plate
            // format.
            if ((MeasType & MeasureTypes.Bichromatic) != 0)
            {
                dShaking = dShaking + GetBichroInitTime(_lay.MaxRow);
            }

            double dTime = 0;
            switch (ProcessMode)
            {
                case ProcModes.EndPoint:
                default:
                    // End-point: row time × rows in the layout × detection-area Y + 1 + shaking.
                    // Example: RowTime 2.5, rows 1–8, Y = 1, no shaking gives 20 + 1 = 21.
                    dTime = RowTime * (_lay.MaxRow - _lay.MinRow + 1) * (int)_detectArea.Y +
                            KineticAddCycleInitTime +
                            dShaking;
                    break;
                case ProcModes.SingleWl:
                    // Single-wavelength mode reads column by column: column time × columns in use
                    // × detection-area Y.
                    dTime = ColTime * (_lay.MaxCol - _lay.MinCol + 1) * (int)_detectArea.Y +
                            KineticAddCycleInitTime +
                            dShaking;
                    break;
                case ProcModes.FastKinetic:
                    dTime = Fluoro.FastKineticMinInterval;
                    break;
            }

            // Scans are capped at 65535, the upper limit given to the interval.
            if (IsScan && dTime > 65535)
                dTime = 65535;

            // Fast kinetic keeps its exact minimum; other modes round up to a whole number. A
            // single-cycle run has the interval snapped to that minimum.
            if (ProcessMode == ProcModes.FastKinetic)
                this.Kinetic.Interval.RefreshRange(dTime, 65535);
            else
                this.Kinetic.Interval.RefreshRange(System.Math.Ceiling(dTime), 65535);
            if (this.Kinetic.NrCycles == 1)
                this.Kinetic.Interval.Value = this.Kinetic.Interval.Min;
        }

        /// <summary>
        /// Bichromatic start-up time from the last row. For 24- and 96-well plates the row first
        /// maps to |row mod 2 − 2| + 2 × (row / 4 or 8); other formats use the row itself. Even
        /// results give 15 + (8 − x)/2, odd ones 17 + (7 − x)/2, with integer division. Example:
        /// P96, row 7 gives x = 1, so 17 + 3 = 20. Beyond 8 the term turns negative.
        /// </summary>
        private int GetBichroInitTime(int maxRow)
        {
            int initTime;

            switch (_CurrentFormat)
            {
                case PlateFormats.P24:
                    initTime = System.Math.Abs((maxRow % 2) - 2) + 2 * (maxRow / 4);
                    break;
                case PlateFormats.P96:
                    initTime = System.Math.Abs((maxRow % 2) - 2) + 2 * (maxRow / 8);
                    break;
                default:
                    initTime = maxRow;
                    break;
            }
            int cad1, cad2;
            if ((initTime % 2) == 0) { cad1 = 15; cad2 = 8; }
            else { cad1 = 17; cad2 = 7; }
            return cad1 + (cad2 - initTime) / 2;
        }

        /// <summary>
        /// Same fly-mode correction as in GetCommands, applied whenever the detection area changes,
        /// unless "OTFScanAllowed" is set.
        /// </summary>
        private void DetectArea_Changed(object o, EventArgs e)
        {
            MethodParameter OTFScanAllow = GetCustomParameter("OTFScanAllowed", new MethodParameter("OTFScanAllowed", "", false, new object[] { false })); ;
            if (!(bool)OTFScanAllow)
            {
                SetCorrectOTFParam();
            }
        }

        private void Kinetic_KineticChanged(object sender, EventArgs e)
        {
            _bCanScan = IsScanAvailable();
        }
        /// <summary>
        /// Scanning is offered only for a single-cycle measurement with an instrument, on the plain
        /// absorbance layout, and with path check off.
        /// </summary>
        private bool IsScanAvailable()
        {
            if ((int)_Kinetic.NrCycles > 1)
                return false;
            if (_instr == null)
                return false;
            if ((MeasType & MeasureTypes.Bichromatic) != 0)
                return false;
            if ((MeasType & MeasureTypes.WavelengthScan) != 0)
                return false;
            if ((MeasType & MeasureTypes.AreaScan) != 0)
                return false;
            if (IsPathCheckSelected)
                return false;
            return true;
        }

        /// <summary>
        /// Filter part of the command: the number of wavelengths, then the wavelengths. Bichromatic
        /// gives "2 450 620". Area scan gives "2 start end" over the whole span of all ranges. Path
        /// check gives "3 900 997 340" with the defaults. The wavelength list gives its count and
        /// its first entries, for example "3 400 500 600". Otherwise it is "1 340".
        /// </summary>
        protected override string CommandFilterParameters
        {
            get
            {
                if ((MeasType & MeasureTypes.Bichromatic) != 0)
                {
                    return String.Format("2 {0} {1}",
                                Parameters[0].Value,
                                Parameters[1].Value);
                }
                else if ((MeasType & MeasureTypes.AreaScan) != 0)
                {
                    switch ((int)NrOfRanges)
                    {
                        case 1:
                        default:
                            return String.Format("2 {0} {1}",
                                RangeStart.Value,
                                RangeEnd.Value);
                        case 2:
                            return String.Format("2 {0} {1}",
                                RangeStart.Value,
                                Range2End.Value);
                        case 3:
                            return String.Format("2 {0} {1}",
                                RangeStart.Value,
                                Range3End.Value);
                    }
                }
                else if (IsPathCheckSelected)
                {
                    return String.Format("3 {0} {1} {2}",
                        WLNeededForPathCheck[0],
                        WLNeededForPathCheck[1],
                        Parameters[0].Value);
                }
                else if ((MeasType & MeasureTypes.WavelengthScan) != 0)
                {
                    string str = "";
                    for (int i = 0; i < ValuesPerWell; i++)
                    {
                        str += " " + _params[i].Value;
                    }
                    int j = ValuesPerWell;
                    // Each wavelength was added with a leading space, so joining the count gives,
                    // for example, "3 400 500 600".
                    return j + str;

                }
                return String.Format("1 {0}", Parameters[0].Value);
            }
        }

        /// <summary>
        /// Overridden with an empty body, so a fly-mode change triggers nothing in this class.
        /// </summary>
        protected override void OnFlyModeChanged(bool enabled)
        {
        }

        /// <summary>
        /// Forces fly mode off for scans and for area scans, and on for every other type,
        /// overwriting the stored value. It is called before command building, on detection-area
        /// changes and on labware changes.
        /// </summary>
        protected override void SetCorrectOTFParam()
        {
            if (IsScan || IsWavelengthScan)
            {
                FlyMode.Value = false;

            }
            else
            {
                FlyMode.Value = true;

            }
        }
    }
}
