/*
 * Models a pulsed time-resolved fluorescence detection method. The MeasType setter builds six
 * parameters: two filters, LED time, pulse count, delay and integration time. WellPureTime turns
 * the pulse settings into a per-well duration, and the well, row and column properties add fixed
 * drive times that depend on the plate format. RecalcKineticInterval combines those times with the
 * layout spans and the shaking time to set the kinetic interval range, and it runs on layout and
 * shaking changes. GetCommands encodes the same pulse timing, translated through
 * Fluoro.TranslateTime, into one TR command per well.
 */
using System;
using Apex.Extensibility;
using Apex.Extensibility.Device;
using Interfaces = Apex.Extensibility.Interfaces;
using Apex.Remoting;
using Nordanix.Utilities;
using Apex.Extensibility.Layouts;
using Nordanix.ResourceReader;
using System.Diagnostics;

namespace Apex.Device.Methods
{
    public class FTRMethodFluoro : DetectMethodBase
    {
        /// <summary>
        /// Defaults the measure type to Time.
        /// </summary>
        public FTRMethodFluoro(string Name, InstrumentBase instr)
            : this(Name, Interfaces.MeasureTypes.Time, instr)
        {
        }

        /// <summary>
        /// The base constructor always receives Time. The requested type is then applied through
        /// the MeasType setter, which builds the parameter array that the rest of the class reads
        /// by index.
        /// </summary>
        public FTRMethodFluoro(string Name, Apex.Extensibility.Interfaces.MeasureTypes mt, InstrumentBase instr)
            : base(null, Name, Interfaces.MeasureTypes.Time, new Kinetic(1, -1, 10, UInt16.MaxValue), new DetectionAreaFluoro(), instr)
        {
            MeasType = mt;

            _currResType = _allResTypes = Interfaces.ResultTypes.Plate;
            // Time is the only allowed measure type.
            _AllTypes = Interfaces.MeasureTypes.Time;
            _AllFormats |= Interfaces.PlateFormats.P3456;

            _bCanShake = true;
            // Shaking edits trigger ShkParam_OnChange, which recomputes the kinetic interval.
            _Shaking = new ShakeMethod(0, instr, new Apex.Extensibility.Device.ParameterChangedEventHandler(ShkParam_OnChange));
        }

        public override Interfaces.MeasureTypes MeasType
        {
            set
            {
                base.MeasType = value;
                object[] ExArr;
                object[] EmArr;
                // Without an instrument both filter parameters get empty choice arrays; their
                // defaults are empty strings in either case.
                if (_instr != null)
                {
                    ExArr = _instr.GetConfig().ExCarrierPool.GetFilterArray(Filters.FilterMeasureTech.TimeResolved);
                    EmArr = _instr.GetConfig().EmCarrierPool.GetFilterArray(Filters.FilterMeasureTech.TimeResolved);
                }
                else
                {
                    ExArr = EmArr = new Object[0];
                }

                                // Index order matters. Index 2 is LED time, 3 the pulse count, 4
                                // the delay and 5 the integration time; WellPureTime, PulseDelay,
                                // LedExtraTime and GetCommands read these by position. Refresh
                                // updates indexes 0 and 1.
                                _params = new MethodParameter[]{                         
                            new MethodParameter( "ExcitationFilter",
                                                 Resources.Text.GetText("MethodExcitationFilter"),
                                                 "",
                                                 ExArr ),
                            new MethodParameter( "EmissionFilter",
                                                 Resources.Text.GetText("MethodEmissionFilter"),
                                                  "",
                                                  EmArr ),
                            new MethodParameter( "LedTime",
                                                 Resources.Text.GetText("MethodLedTime"),
                                                0.0001,
                                                0.00005,
                                                0.0075,
                                                0.000001 ),
                            new MethodParameter( "NrOfPulses",
                                                 Resources.Text.GetText("MethodNrOfPulses"),
                                                 1000,
                                                 1,
                                                 1000000,
                                                 1),
                            new MethodParameter( "Deley2MeasTime",
                                                 Resources.Text.GetText("MethodDeley2MeasTime"),
                                                0.00001,
                                                0.000001,
                                                0.0075,
                                                0.000001 ),
                            new MethodParameter( "IntegrationTime",
                                                 Resources.Text.GetText("MethodIntegrationTime"),
                                                0.00089,
                                                0.00005,
                                                0.0075,
                                                0.000001 )
                                                               } ;
                _allmodes = Interfaces.ProcModes.All;
                // Kinetic runs stay off unless the MCMSwitch software setting, which defaults to
                // false, converts to exactly the text "True". The string comparison is ordinal, so
                // any other casing leaves kinetic off. Scanning is always off.
                _bCanKinetic = false;
                SettingsBase cfg = AppSetting.All;
                string mcmSwtich = cfg.Software["MCMSwitch", false].ToString();
                if (mcmSwtich == bool.TrueString)
                {
                    _bCanKinetic = true;
                }
                _bCanScan = false;
            }
        }

        public override Interfaces.MeasureTech MeasTech
        {
            get { return Interfaces.MeasureTech.TimeResolvedFluorescence; }
        }

        public override float InitTime
        {
            get { return 40; }
        }

        public override float WellTime
        {
            get
            {
                // Every branch gives the same 1.02 s base, and one well's pulse-train time is then
                // added.
                double time;
                switch (_CurrentFormat)
                {
                    case Interfaces.PlateFormats.P96:
                        time = 1.02f;
                        break;
                    case Interfaces.PlateFormats.P384:
                        time = 1.02f;
                        break;
                    case Interfaces.PlateFormats.P1536:
                        time = 1.02f;
                        break;
                    default:
                        time = 1.02f;
                        break;
                }
                time += WellPureTime;
                return (float)time;
            }
        }

        public override float RowTime
        {
            get
            {
                // Fixed drive time per row depends on the format: 96 → 3.875 s, 384 → 6.05 s, 1536
                // → 24 s, and others as for 96. One WellPureTime is added for each layout column,
                // so a 96-well row of 12 columns at 2.5 s per well gives 33.875 s.
                double time;
                switch (_CurrentFormat)
                {
                    case Interfaces.PlateFormats.P96:
                        time = 3.875;
                        break;
                    case Interfaces.PlateFormats.P384:
                        time = 6.05;
                        break;
                    case Interfaces.PlateFormats.P1536:
                        time = 24.0;
                        break;
                    default:
                        time = 3.875;
                        break;
                }
                time += WellPureTime * Layout.GetCols(_CurrentFormat, _lay);
                return (float)time;
            }
        }

        public override float ColTime
        {
            get
            {
                // Uses the same format base times as RowTime, scaled by the layout's row count
                // instead.
                double time;
                switch (_CurrentFormat)
                {
                    case Interfaces.PlateFormats.P96:
                        time = 3.875;
                        break;
                    case Interfaces.PlateFormats.P384:
                        time = 6.05;
                        break;
                    case Interfaces.PlateFormats.P1536:
                        time = 24.0;
                        break;
                    default:
                        time = 3.875;
                        break;
                }
                time += WellPureTime * Layout.GetRows(_CurrentFormat, _lay);
                return (float)time;
            }
        }

        private double WellPureTime
        {
            get
            {
                // Each pulse lasts LED time + delay + integration + PulseDelay + LedExtraTime, and
                // a well takes that times the pulse count. Example: LED 0.0002, delay 0.00001 and
                // integration 0.0005 give PulseDelay 0.00129. The first four terms then sum to
                // 0.0018 (9 × LED), and adding 0.0007 gives 0.0025 s per pulse, or 2.5 s for 1000
                // pulses.
                double pulseTime = (double)Parameters[2].Value + (double)Parameters[4].Value + (double)Parameters[5].Value + PulseDelay + LedExtraTime;
                return (double)Parameters[3] * pulseTime;
            }
        }

        private double LedExtraTime
        {
            get
            {

                // Adds 0.0007 s for each full 0.0075 s of integration, and uses 0.0007 as a floor
                // when the truncated count is 0. Any integration time below 0.015 s therefore
                // gives 0.0007.
                double res = (int)((double)Parameters[5] / 0.0075) * 0.0007;
                return (res > 0) ? res : 0.0007;
            }
        }

        public double PulseDelay
        {
            get
            {
                // Pads each pulse so that LED + delay + integration + fill equals nine LED times.
                // When delay plus integration already exceed 8 × LED, the fill is 0 rather than
                // negative.
                double fill = 9 * (double)Parameters[2] - (double)Parameters[4] - (double)Parameters[5];
                return (fill > 0) ? fill : 0;
            }
        }

        public override string[] GetCommands(int x, int y, int ordTempl, int ordKin)
        {
            // Each timing value is turned into two integers by Fluoro.TranslateTime. The command
            // takes the first integer for LED time, delay and integration, then places the
            // pulse-delay pair, second part first, around the pulse count. It reads
            // _lay.Orientation, so a layout must be set.
            int TIME, FILL, TIME2, DECIMAL, DECIMAL2;
            Fluoro.TranslateTime((double)Parameters[2].Value, out TIME, out DECIMAL2);
            Fluoro.TranslateTime((double)Parameters[4].Value, out TIME2, out DECIMAL2);
            Fluoro.TranslateTime((double)Parameters[5].Value, out FILL, out DECIMAL2);
            Fluoro.TranslateTime(PulseDelay, out DECIMAL, out DECIMAL2);

            return new string[] {String.Format("TR {0} {1} {2} 1 1 1 {3} {4} {5} {6} {7} {8} {9} {10} {11} {12} {13} INFO",
                        Fluoro.GetMeasureID(this),
                        Fluoro.GetFilterParams(this, _instr),
                        Fluoro.GetCommandParameter(x, y, _lay.Orientation, ProcessMode),
                        TIME,
                        TIME2,
                        FILL,
                        DECIMAL2,
                        Parameters[3].Value,
                        DECIMAL,
                        Fluoro.GetCommandParameter(ProcessMode, _lay.Orientation, this),
                        ordTempl,
                        ordKin,
                        Fluoro.GetKineticIntervalPar( this ),
                        Fluoro.GetCommandParameter(ResultType))
                };
        }

        public override Filters.FilterMeasureTech FilterTech
        {
            get { return Filters.FilterMeasureTech.TimeResolved; }
        }

        public override void Refresh()
        {
            if (_instr != null)
            {
                // Re-reads the time-resolved filter lists into both filter parameters so their
                // choices follow the current instrument configuration; without an instrument
                // nothing changes.
                _params[0].RefreshRange( _instr.GetConfig().ExCarrierPool.GetFilterArray(FilterTech));
                _params[1].RefreshRange( _instr.GetConfig().EmCarrierPool.GetFilterArray(FilterTech));
            }
        }

        public override void OnLayoutChanged(Interfaces.ILayout lyt)
        {
            Trace.WriteLine("FTRMethodFluoro::OnLayoutChanged");
            // The base handler runs first, and the interval is recomputed only when a layout is
            // present.
            base.OnLayoutChanged(lyt);

            if (_lay == null)
                return;
            RecalcKineticInterval();
        }

        protected void ShkParam_OnChange()
        {
            Trace.WriteLine("FTRMethodFluoro::ShkParam_OnChange");
            // A shake change alters GetShakingTime, so the interval is recomputed.
            RecalcKineticInterval();
        }

        private void RecalcKineticInterval()
        {
            Trace.WriteLine("FTRMethodFluoro::RecalcKineticInterval");
            if (_lay == null)
                return;
            int extraTime = 0;
            // The shaking time is truncated to whole seconds before it is added.
            extraTime += (int)GetShakingTime();
            double calcInt;
            switch (ProcessMode)
            {
                case Interfaces.ProcModes.Column:
                    // Example: ColTime 40 s over columns 1–12 plus 3 s of shaking gives 483 s.
                    calcInt = ColTime * (_lay.MaxCol - _lay.MinCol + 1) + extraTime;
                    break;
                case Interfaces.ProcModes.FastKinetic:
                    // Fast kinetic uses the full WellTime for every used well instead of a row or
                    // column span.
                    calcInt = WellTime * _lay.WellsUsed + extraTime;
                    break;
                default:
                    calcInt = RowTime * (_lay.MaxRow - _lay.MinRow + 1) + extraTime;
                    break;
            }
            // Scans are capped at the 65535 upper bound. Every mode is then rounded up to whole
            // seconds.
            if (IsScan && calcInt > 65535)
            {
                calcInt = 65535;
            }
            this.Kinetic.Interval.RefreshRange(Math.Ceiling(calcInt), 65535);

            // A single cycle resets the interval to the new minimum.
            if (this.Kinetic.NrCycles == 1)
            {
                this.Kinetic.Interval.Value = this.Kinetic.Interval.Min;
            }
        }
    }

}
