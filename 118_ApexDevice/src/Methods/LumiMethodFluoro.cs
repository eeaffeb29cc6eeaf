/*
 * Models a luminescence detection method that also covers the two-filter BRET variant. The measure
 * type passed to the constructor sets the allowed type, the parameter layout and whether each well
 * yields one value or two. Timing starts from the integration time, at index 1 or at index 2 for
 * BRET, and passes through LedExtraTime and WellPureTime into well, row and column times, which
 * BRET doubles. RecalcKineticInterval combines these with layout spans, shaking, plate-park and
 * last-row times into the kinetic interval range. It runs on layout, shaking and detection-area
 * changes. GetCommands packs the integration time and the area into one LUM command per well.
 */
using System;
using Apex.Extensibility;
using Apex.Extensibility.Device;
using Interfaces = Apex.Extensibility.Interfaces;
using Apex.Extensibility.Layouts;
using Nordanix.ResourceReader;
using Apex.Remoting;
using Apex.Device.Filters;
using System.Diagnostics;

namespace Apex.Device.Methods
{
    public class LumiMethodFluoro : DetectMethodBase
    {
        /// <summary>
        /// Defaults the measure type to Lumi.
        /// </summary>
        public LumiMethodFluoro(string Name, InstrumentBase instr)
            : this(Name, Interfaces.MeasureTypes.Lumi, instr)
        {
        }

        public LumiMethodFluoro(string Name, Apex.Extensibility.Interfaces.MeasureTypes mt, InstrumentBase instr)
            : base(null, Name, Interfaces.MeasureTypes.Lumi, new Kinetic(1, -1, 32, UInt16.MaxValue), null, instr)
        {
            // When BRET is requested it becomes the only allowed type; any other request makes
            // Lumi the only allowed type.
            if (mt == Interfaces.MeasureTypes.BRET)
            {
                _AllTypes = Interfaces.MeasureTypes.BRET;
            }
            else
            {
                _AllTypes = Interfaces.MeasureTypes.Lumi;
            }
            // The detection area is built here because the timing properties read its X size and
            // the AreaChanged subscription below needs it.
            _detectArea = new DetectionAreaFluoro(28, 28, this);
            // Runs the overriding setter, which chooses the parameter layout from the current
            // type.
            MeasType = mt;
            _AllFormats |= Interfaces.PlateFormats.P3456;
            // Adds 3456-well plates to the allowed formats and removes 1536-well plates.
            _AllFormats &= ~Interfaces.PlateFormats.P1536;

            // Both the current and the allowed result types are WellValue.
            _currResType = _allResTypes = Interfaces.ResultTypes.WellValue;

            _bCanShake = true;
            _Shaking = new ShakeMethod(0, instr, new Apex.Extensibility.Device.ParameterChangedEventHandler(ShkParam_OnChange));

            this.DetectionArea.AreaChanged += new EventHandler(DetectionArea_AreaChanged);
        }

        public override Interfaces.MeasureTypes MeasType
        {
            set
            {
                base.MeasType = value;
                object[] EmArr;
                // Without an instrument the filter choices are empty arrays; the filter defaults
                // are empty strings in either case.
                if (_instr != null)
                {
                    EmArr = _instr.GetConfig().EmCarrierPool.GetFilterArray(Filters.FilterMeasureTech.Luminescence);
                }
                else
                {
                    EmArr = new Object[0];
                }

                                // Lumi and any non-BRET type get one filter, with integration time
                                // at index 1. BRET gets two filters sharing the same choice array,
                                // with integration time at index 2. IntegrationTime,
                                // NamesForValues and Refresh depend on these positions.
                                switch (_CurrentType)
                {
                    case Interfaces.MeasureTypes.Lumi:
                    default:
                        _params = new MethodParameter[]{                         
                            new MethodParameter( "EmissionFilter",
                                                 Resources.Text.GetText("MethodEmissionFilter"),
                                                 "",
                                                 EmArr ),
                            new MethodParameter( "IntegrationTime",
                                                 Resources.Text.GetText("MethodIntegrationTime"),
                                                0.4,
                                                0.00005,
                                                3600,
                                                0.000001,
                                                 new Apex.Extensibility.Device.ParameterChangedEventHandler( IntTimeParam_OnChange) )
                                                               } ;
                        _allmodes = Interfaces.ProcModes.All;
                        // Kinetic runs are allowed for Lumi only, and scanning is off in both
                        // layouts.
                        _bCanKinetic = true;
                        _bCanScan = false;
                        break;
                    case Interfaces.MeasureTypes.BRET:
                        _params = new MethodParameter[]{                         
                            new MethodParameter( "EmissionFilter1",
                                                 Resources.Text.GetText("MethodEmissionFilter1"),
                                                 "",
                                                 EmArr ),
                            new MethodParameter( "EmissionFilter2",
                                                 Resources.Text.GetText("MethodEmissionFilter2"),
                                                 "",
                                                 EmArr ),
                            new MethodParameter( "IntegrationTime",
                                                 Resources.Text.GetText("MethodIntegrationTime"),
                                                0.4,
                                                0.00005,
                                                3600,
                                                0.000001,
                                                 new Apex.Extensibility.Device.ParameterChangedEventHandler( IntTimeParam_OnChange) )
                                                               } ;
                        _allmodes = Interfaces.ProcModes.All;
                        _bCanKinetic = false;
                        _bCanScan = false;
                        break;
                }
            }
        }

        public override Interfaces.MeasureTech MeasTech
        {
            get
            {
                // BRET is tested as a flag bit, so any MeasType that contains it counts as BRET.
                // The same test is used in ValuesPerWell, NamesForValues, the time properties and
                // IntegrationTime.
                if ((MeasType & Interfaces.MeasureTypes.BRET) != 0)
                {
                    return Interfaces.MeasureTech.BioLuminescenceRET;
                }
                else
                {
                    return Interfaces.MeasureTech.Luminescence;
                }
            }
        }

        public override int ValuesPerWell
        {
            get
            {
                if ((MeasType & Interfaces.MeasureTypes.BRET) != 0)
                {
                    return 2;
                }
                else
                {
                    return 1;
                }
            }
        }

        public override string[] NamesForValues
        {
            get
            {
                if ((MeasType & Interfaces.MeasureTypes.BRET) != 0)
                {
                    // BRET names its two values after the two emission filters; plain luminescence
                    // uses one fixed name.
                    return new string[] { GetEmWLValueName(Parameters[0]), GetEmWLValueName(Parameters[1]) };
                }
                else
                {
                    return new string[] { "MeasurementValue1" };
                }
            }
        }


        public override Interfaces.ProcModes ProcessMode
        {
            set
            {
                // After the base setter runs, shaking is disallowed in fast kinetic mode and
                // allowed again for any other mode.
                base.ProcessMode = value;
                if (value == Interfaces.ProcModes.FastKinetic)
                {
                    _bCanShake = false;
                }
                else
                {
                    _bCanShake = true;
                }
            }
        }

        public override float InitTime
        {
            get { return 35; }
        }

        public override float WellTime
        {
            get
            {
                // Starts from a base of 0.505 s for 384 wells and 0.542 s otherwise, then adds
                // (Interval + 0.007 + LedExtraTime) for each cycle. Example: 96 wells, 0.4 s
                // integration (LedExtraTime 53 × 0.0007 = 0.0371), a 1 s interval and 3 cycles
                // give 0.542 + 3 × 1.0441 = 3.6743 s. BRET doubles that to 7.3486 s.
                double time;
                switch (_CurrentFormat)
                {
                    case Interfaces.PlateFormats.P96:
                        time = 0.542f;
                        break;
                    case Interfaces.PlateFormats.P384:
                        time = 0.505f;
                        break;
                    case Interfaces.PlateFormats.P1536:
                        time = 0.542f;
                        break;
                    default:
                        time = 0.542f;
                        break;
                }
                time += ((double)this.Kinetic.Interval.Value + 0.007 + LedExtraTime) * (int)this.Kinetic.NrCycles.Value;
                if ((MeasType & Interfaces.MeasureTypes.BRET) != 0)
                {
                    time *= 2;
                }
                return (float)time;
            }
        }

        public override float RowTime
        {
            get
            {
                double time;
                //static time required to process a row of wells
                bool longIntegration = IntegrationTime > MaxOnTheFlyTime || _detectArea.X > 1;
                switch (_CurrentFormat)
                {
                    case Interfaces.PlateFormats.P384:
                        if (longIntegration)
                            time = 6.075;
                        else
                            time = 2.3;
                        break;
                    case Interfaces.PlateFormats.P1536:
                            time = 9.594;
                        break;
                    default:
                        if (longIntegration)
                            time = 4.146;
                        else
                            time = 2.3;
                        break;
                    // In C# the order of the labels does not matter, so 3456 matches this case
                    // rather than the default placed above it, giving 1.135 s or 1 s.
                    case Interfaces.PlateFormats.P3456:
                        if (longIntegration)
                            time = 1.135;
                        else
                            time = 1;
                        break;
                }
                // Each layout column adds WellPureTime, and BRET then doubles the whole row.
                // Example: 384 wells, 0.4 s integration and 24 columns give 6.075 + 24 × 0.457 =
                // 17.043 s.
                time += WellPureTime * Layout.GetCols(_CurrentFormat, _lay);
                if ((MeasType & Interfaces.MeasureTypes.BRET) != 0)
                {
                    time *= 2;
                }
                return (float)time;
            }
        }

        public override float ColTime
        {
            get
            {
                double time;
                //static time required to process a col of wells
                switch (_CurrentFormat)
                {
                    // Unlike RowTime, the branch depends only on the integration time, and 3456
                    // falls to the default branch.
                    case Interfaces.PlateFormats.P384:
                        if (IntegrationTime > MaxOnTheFlyTime)
                            time = 4.208;
                        else
                            time = 1.87;
                        break;
                    case Interfaces.PlateFormats.P1536:
                        time = 5.792;
                        break;
                    default:
                        if (IntegrationTime > MaxOnTheFlyTime)
                            time = 2.8040;
                        else
                            time = 1.90;
                        break;
                }
                time += WellPureTime * Layout.GetRows(_CurrentFormat, _lay);
                if ((MeasType & Interfaces.MeasureTypes.BRET) != 0)
                {
                    time *= 2;
                }
                return (float)time;
            }
        }

        /// <summary>
        /// Integration that fits within this limit, 0.004 s for 1536 and 0.006 s otherwise, adds no
        /// dead time per well.
        /// </summary>
        private double MaxOnTheFlyTime
        {
            get
            {
                switch ( _CurrentFormat )
                {
                    case Interfaces.PlateFormats.P1536:
                        return 0.004;

                    default:
                        return 0.006;
                }
            }
        }

        private double WellPureTime
        {
            get
            {
                //dead time for each well (s)
                double deadTime = 0;
                // Only the integration beyond MaxOnTheFlyTime counts, plus 0.0259 s and
                // LedExtraTime. For example, 0.4 s on 384 wells gives 0.0259 + 0.0371 + 0.4 −
                // 0.006 = 0.457 s.
                if (IntegrationTime > MaxOnTheFlyTime)
                {
                    deadTime = 0.0259 + LedExtraTime + (double)IntegrationTime - MaxOnTheFlyTime;
                }
                // A multi-point area adds 0.05 s per point and multiplies by X, so X = 2 turns
                // 0.457 into 2 × 0.507 = 1.014 s. This also applies when the dead time is 0,
                // leaving 0.05 s per point.
                if (_detectArea.X > 1)
                {
                    deadTime = (double)_detectArea.X * (deadTime + (0.0090 + 0.0410));
                }
                return deadTime;
            }
        }

        private double LedExtraTime
        {
            get
            {
                // Adds 0.0007 s for each full 0.0075 s of integration: 0.4 s gives 53 steps, or
                // 0.0371 s. Below 0.0075 s the result is 0.
                return (int)(IntegrationTime / 0.0075) * 0.0007;
            }
        }

        public override string[] GetCommands(int x, int y, int ordTempl, int ordKin)
        {
            // Fluoro.TranslateTime splits the integration time into two integers. The command
            // reads _lay.Orientation, so a layout must be set. It also carries the detection area,
            // the process mode, the template and kinetic ordinals, the kinetic interval and the
            // result type.
            int TIME, DECIMAL;
            Fluoro.TranslateTime(IntegrationTime, out TIME, out DECIMAL);

            return new string[] {String.Format("LUM {0} {1} {2} {3} 0 0 {4} {5} {6} {7} {8} {9} {10} INFO",
                        Fluoro.GetMeasureID(this),
                        Fluoro.GetFilterParams(this, _instr),
                        Fluoro.GetCommandParameter(x, y, _lay.Orientation, ProcessMode),
                        Fluoro.GetDetectAreaParams(this),
                        TIME,
                        DECIMAL,
                        Fluoro.GetCommandParameter(ProcessMode, _lay.Orientation, this),
                        ordTempl,
                        ordKin,
                        Fluoro.GetKineticIntervalPar(this),
                        Fluoro.GetCommandParameter(ResultType))
                };
        }

        public override Filters.FilterMeasureTech FilterTech
        {
            get { return Filters.FilterMeasureTech.Luminescence; }
        }

        public override void Refresh()
        {
            if (_instr != null)
            {
                // Emission filter choices are reloaded from the instrument. The second filter
                // exists only in the BRET layout, so it is refreshed only then.
                _params[0].RefreshRange( _instr.GetConfig().EmCarrierPool.GetFilterArray(FilterTech));
                if (MeasTech == Interfaces.MeasureTech.BioLuminescenceRET)
                {
                    _params[1].RefreshRange(_instr.GetConfig().EmCarrierPool.GetFilterArray(FilterTech));
                }
            }
        }

        public override void OnLayoutChanged(Interfaces.ILayout lyt)
        {
            Trace.WriteLine("LumiMethodFluoro::OnLayoutChanged");
            // The base handler runs first, and the interval is recomputed only once a layout
            // exists.
            base.OnLayoutChanged(lyt);

            if (_lay == null)
                return;
            RecalcKineticInterval();
        }

        public override void OnLabwareChanged(Interfaces.ILabware lbw)
        {
            Trace.WriteLine("FIMethodFluoro::OnLabwareChanged");
            base.OnLabwareChanged(lbw);
            // After the base handling, the new labware is also passed to the detection area.
            _detectArea.OnLabwareChanged(lbw);
        }

        private double IntegrationTime
        {
            get
            {
                // Index 2 for BRET and index 1 otherwise, matching the arrays built in the
                // MeasType setter.
                if ((MeasType & Interfaces.MeasureTypes.BRET) != 0)
                {
                    return (double)Parameters[2].Value;
                }
                else
                {
                    return (double)Parameters[1].Value;
                }
            }
        }

        private void RecalcKineticInterval()
        {
            Trace.WriteLine("LumiMethodFluoro::RecalcKineticInterval");
            if (_lay == null)
                return;
            // A 7.7 s extra per cycle applies only while KineticParkPlateTime is 0. Otherwise it
            // drops to 0 and the park time, added below, takes its place. The shaking time is
            // added in full, not truncated.
            double extraTime = 7.7;
            if (KineticParkPlateTime != 0)
            {
                extraTime = 0;
            }
            extraTime += GetShakingTime();
            double calcInt;
            switch (ProcessMode)
            {
                case Interfaces.ProcModes.Column:
                    calcInt = ColTime * (_lay.MaxCol - _lay.MinCol + 1) + extraTime + KineticParkPlateTime + KineticLastRowTime;
                    break;
                case Interfaces.ProcModes.FastKinetic:
                    // Uses the integration time, raised to Fluoro.FastKineticMinInterval when it
                    // is shorter; this value is not rounded up later.
                    if (IntegrationTime < Fluoro.FastKineticMinInterval)
                    {
                        calcInt = Fluoro.FastKineticMinInterval;
                    }
                    else
                    {
                        calcInt = IntegrationTime;
                    }
                    break;
                default:
                    // Example: RowTime 17.043 s over rows 1–16, with no shaking, park or last-row
                    // time, gives 272.688 + 7.7 = 280.388 s, which is rounded up to 281 below.
                    calcInt = RowTime * (_lay.MaxRow - _lay.MinRow + 1) + extraTime + KineticParkPlateTime + KineticLastRowTime;
                    break;
            }
            // Scans are capped at the 65535 upper bound so the minimum never exceeds the maximum.
            if (IsScan && calcInt > 65535)
            {
                calcInt = 65535;
            }
            if (ProcessMode == Interfaces.ProcModes.FastKinetic)
            {
                this.Kinetic.Interval.RefreshRange(calcInt, 65535);
            }
            else
            {
                this.Kinetic.Interval.RefreshRange( Math.Ceiling( calcInt ), 65535 );
            }

            // A single cycle resets the interval to the new minimum.
            if (this.Kinetic.NrCycles == 1)
            {
                this.Kinetic.Interval.Value = this.Kinetic.Interval.Min;
            }
        }

        protected void ShkParam_OnChange()
        {
            Trace.WriteLine("LumiMethodFluoro::ShkParam_OnChange");
            // A shake change alters GetShakingTime, so the interval is recomputed.
            RecalcKineticInterval();
        }

        private void IntTimeParam_OnChange()
        {
        }

        private void DetectionArea_AreaChanged(object sender, EventArgs e)
        {
            Trace.WriteLine("FIMethodFluoro::DetectArea_Changed");
            // An area change alters WellPureTime and therefore RowTime and ColTime, so the
            // interval is recomputed.
            RecalcKineticInterval();
        }
   }
}
