/*
 * Models a fluorescence energy transfer detection method that reads two emission values per well.
 * It builds the method's parameter list, turns the integration time into one MEAS command per
 * well, and estimates well, row and column times. From those times it derives the minimum kinetic
 * interval. The timing chain runs from LedExtraTime through WellPureTime into WellTime, RowTime
 * and ColTime, and then into RecalcKineticInterval. Two fields, loopCountOverhead and preMeasTime,
 * feed that chain, and the MeasType setter can overwrite them from custom parameters. Changes to
 * shaking or to the detection area both re-run the interval calculation.
 */
using System;
using Apex.Extensibility;
using Apex.Extensibility.Device;
using Interfaces = Apex.Extensibility.Interfaces;
using Nordanix.ResourceReader;
using Apex.Extensibility.Layouts;
using Apex.Remoting;

namespace Apex.Device.Methods
{
    public class FRETMethodV2 : DetectionMethodV2
    {
        /// <summary>
        /// Constructor without depending cartridges and with an empty label; this makes the cycle
        /// maximum passed to Kinetic come out as -1.
        /// </summary>
        public FRETMethodV2(string name, FluoroNG instr)
            : this(name, instr, null, "")
        {
        }

        /// <summary>
        /// Time charged for each loop count in LedExtraTime. It is a field initializer, so it is
        /// set before any constructor runs, and the MeasType setter replaces it when a
        /// LoopCountOverhead custom parameter exists.
        /// </summary>
        private double loopCountOverhead = 0.000131;
        /// <summary>
        /// Fixed time added once in LedExtraTime; it is overwritten when a PreMeasTime custom
        /// parameter exists.
        /// </summary>
        private double preMeasTime = 0.01196;

        /// <summary>
        /// The second Kinetic argument is the first depending cartridge's KineticCycleMaximum
        /// custom parameter. It falls back to -1 when the array is null or empty, or when the
        /// cartridge reports the -1 default.
        /// </summary>
        public FRETMethodV2(string name, FluoroNG instr, Cartridges.Cartridge[] dependingCartridges, string methodLabel)
            : base(name, instr, Interfaces.MeasureTypes.FRET, new Kinetic(1, (int)(dependingCartridges != null && dependingCartridges.Length > 0 ? dependingCartridges[0].GetCustomParameterMaximum("KineticCycleMaximum", -1) : -1), 0, 65535), null, dependingCartridges, methodLabel )
        {
            // The detection area must exist before the timing properties read its X and Y and
            // before the AreaChanged subscription below.
            _detectArea = new DetectionAreaV2(28, 28, this);
            // Assigning MeasType runs the overriding setter, which builds the parameter list.
            // IntegrationTime reads that list by index, so this must come before any timing query.
            MeasType = Interfaces.MeasureTypes.FRET;

            _currResType = _allResTypes = Interfaces.ResultTypes.Plate;
            _AllFormats |= Interfaces.PlateFormats.P3456;

            _bCanShake = true;
            // Shaking edits call ShkParam_OnChange, because the shake time estimate is part of the
            // kinetic interval.
            _Shaking = new ShakeMethod(0, instr, new Apex.Extensibility.Device.ParameterChangedEventHandler(ShkParam_OnChange));
            this.DetectionArea.AreaChanged += new EventHandler(DetectionArea_AreaChanged);
        }

        /// <summary>
        /// Returns a single command per well. Fluoro.TranslateTime splits the integration time into
        /// two integers, which fill the third and fourth slots after the common intro. The other
        /// slots are constant zeros, and the common end carries the template and kinetic ordinals.
        /// </summary>
        public override string[] GetCommands(int x, int y, int ordTempl, int ordKin)
        {
            int tm1, tm2;
            Fluoro.TranslateTime(IntegrationTime, out tm1, out tm2);
            return new string[] { string.Format("MEAS FICONST {0} 0 0 {1} {2} 0 0 0 {3}",
                        GetCommonCommandIntro(x, y), tm1, tm2,
                        GetCommonCommandEnd(x, y, ordTempl, ordKin))
            };
        }

        public override Interfaces.MeasureTypes MeasType
        {
            set
            {
                // The base setter runs first. GetLegalFilterParams then supplies the excitation
                // list and the two emission filter lists offered as choices below.
                base.MeasType = value;
                string[] ex_wl, em_wl1, em_wl2;
                GetLegalFilterParams(out ex_wl, out em_wl1, out em_wl2);

                // Optional overrides for the LED overhead model. When they are absent,
                // LedExtraTime keeps using 0.000131 and 0.01196.
                MethodParameter integrationOverheadPar = GetCustomParameter("LoopCountOverhead", null);
                if (integrationOverheadPar != null)
                {
                    loopCountOverhead = (double)integrationOverheadPar;
                }

                MethodParameter preMeasTimePar = GetCustomParameter( "PreMeasTime", null);
                if (preMeasTimePar != null)
                {
                    preMeasTime = (double)preMeasTimePar;
                }
                // The parameter order is fixed. IntegrationTime and OnFlyModeChanged use index 3,
                // and NamesForValues uses indexes 1 and 2. Each filter list supplies its first
                // entry as the default, so an empty list would throw here.
                CreateParametersList(new MethodParameter[]{                         
                            new MethodParameter( "ExcitationFilter",
                                                 Resources.Text.GetText("MethodExcitationWL"),
                                                 ex_wl[0],
                                                 ex_wl ),
                            new MethodParameter( "EmissionFilter1" ,
                                                 Resources.Text.GetText("MethodEmissionWL"),
                                                  em_wl1[0],
                                                  em_wl1 ),
                            new MethodParameter( "EmissionFilter2",
                                                 Resources.Text.GetText("MethodEmissionWL2"),
                                                 em_wl2[0],
                                                 em_wl2 ),
                            new MethodParameter( "IntegrationTime",
                                                 Resources.Text.GetText("MethodIntegrationTime"),
                                                 0.14,
                                                 0.01,
                                                 100.0,
                                                 0.000001 )
                                                               } );

                // All processing modes, kinetic runs and scans are enabled, whatever measure type
                // is set.
                _allmodes = Interfaces.ProcModes.All;
                _bCanKinetic = true;
                _bCanScan = true;
            }
        }

        public override Interfaces.MeasureTech MeasTech
        {
            get { return Interfaces.MeasureTech.FluorescenceRET; }
        }

        public override float InitTime
        {
            get { return 20; }
        }

        public override float WellTime
        {
            get
            {
                // Each well has a fixed 1.7 s base. With an area wider than one point in X,
                // WellPureTime is added. Otherwise the whole kinetic run is included: a 2 s
                // interval over 5 cycles adds 10 s, plus LedExtraTime and 0.0187 s.
                double time = 1.7;
                if (_detectArea.X > 1)
                {
                    time += WellPureTime;
                }
                else
                {
                    time += LedExtraTime + 0.01870 + (double)this.Kinetic.Interval.Value * (int)this.Kinetic.NrCycles.Value;
                }
                return (float)time;
            }
        }

        public override float RowTime
        {
            get
            {
                double time;
                // Step mode uses RowDriveTime and on-the-fly mode uses OTFRowDriveTime. Each
                // layout column then adds one WellPureTime; for example, 12 columns at 0.535 s add
                // 6.42 s.
                if (!FlyMode)
                {
                    time = RowDriveTime;
                }
                else
                {
                    time = OTFRowDriveTime;
                }
                time += WellPureTime * Layout.GetCols(_CurrentFormat, _lay);
                return (float)time;
            }
        }

        public override float ColTime
        {
            get
            {
                // Same scheme as RowTime, using the column drive times and the layout's row count.
                double time;
                if (!FlyMode)
                {
                    time = ColDriveTime;
                }
                else
                {
                    time = OTFColDriveTime;
                }
                time += WellPureTime * Layout.GetRows(_CurrentFormat, _lay);
                return (float)time;
            }
        }

        private double WellPureTime
        {
            get
            {
                // In step mode a single point costs the integration time plus LedExtraTime plus
                // 0.010 s. An area adds 0.037 s per point and multiplies by X, or by Y when X is
                // 1. Example: 0.5 s integration with LedExtraTime 0.02506 gives 0.53506 s, and X =
                // 2 gives 2 × 0.57206 = 1.14412 s. On the fly, the fixed OTFWellTime is used
                // instead, doubled for any multi-point area.
                double t = IntegrationTime;
                if (!FlyMode)
                {
                    t += LedExtraTime + 0.010;
                    if (_detectArea.X > 1)
                    {
                        t = (double)_detectArea.X * (t + 0.037);
                    }
                    else
                        if (_detectArea.Y > 1)
                        {
                            t = (double)_detectArea.Y * (t + 0.037);
                        }
                }
                else
                {
                    t = OTFWellTime;
                    if (_detectArea.X * _detectArea.Y > 1)
                    {
                        t *= 2;
                    }
                }
                return t;
            }
        }

        private double LedExtraTime
        {
            get
            {
                // Counts the integration time in 1 ms loops, capped at 100 loops. Each loop costs
                // loopCountOverhead, and preMeasTime is added once. With the defaults, 0.5 s gives
                // 500 loops, capped to 100, so 100 × 0.000131 + 0.01196 = 0.02506 s.
                int counter = (int)(IntegrationTime / 0.001);
                if (counter >= 100)
                {
                    return 100 * loopCountOverhead + preMeasTime;
                }
                else
                {
                    return counter * loopCountOverhead + preMeasTime;
                }
            }
        }

        public override Filters.FilterMeasureTech FilterTech
        {
            get { return Filters.FilterMeasureTech.Fluorescence; }
        }

        /// <summary>
        /// One value per emission filter. RecalcKineticInterval doubles the pass time when
        /// IsSinglePmtInstrument holds and this is above 1.
        /// </summary>
        public override int ValuesPerWell
        {
            get { return 2; }
        }

        protected void ShkParam_OnChange()
        {
            RecalcKineticInterval();
        }

        public override double KineticAddCycleInitTime
        {
            get
            {
                // Extra time per kinetic cycle: 10 s for the two families tested in
                // IsSinglePmtInstrument, 2 s for any other.
                return IsSinglePmtInstrument ? 10.0 : 2.0;
            }
        }

        private bool IsSinglePmtInstrument
        {
            get
            {
                return _instr.Config.InstrumentIdentity.Family == InstrumentFamily.EMax ||
                       _instr.Config.InstrumentIdentity.Family == InstrumentFamily.EMaxPlus;
            }
        }

        protected override void RecalcKineticInterval()
        {
            // Without a layout the row and column spans are unknown, so the interval range is left
            // unchanged.
            if (_lay == null)
                return;
            // Starts from a 2 s base. When a shake duration is set, the shake settings are written
            // to the instrument's shaker so its EstimTime can be read, and those settings stay on
            // the shaker afterwards.
            int shakeTime = 2;
            if (Shaking.Duration > 0)
            {
                _instr.Shaker.Type = Shaking.Type;
                _instr.Shaker.Intensity = (Interfaces.ShakeIntensity)Shaking.Intensity.Value;
                _instr.Shaker.Duration = (int)Shaking.Duration;
                shakeTime += (int)_instr.Shaker.EstimTime;
            }

            // repeat is 2 only for the families in IsSinglePmtInstrument, because ValuesPerWell is
            // 2.
            double repeat = 1;
            if (IsSinglePmtInstrument && ValuesPerWell > 1)
            {
                repeat = 2;
            }

            double calcInt;
            switch (ProcessMode)
            {
                case Interfaces.ProcModes.Column:
                    // Example: ColTime 5 s, repeat 2 and columns 1–12 give 5 × 2 × 12 + 2 + 10 =
                    // 132 s with no shaking, on one of those families.
                    calcInt = ColTime * repeat * (_lay.MaxCol - _lay.MinCol + 1) + shakeTime + KineticAddCycleInitTime;
                    break;
                case Interfaces.ProcModes.FastKinetic:
                    // Uses the integration time, raised to Fluoro.FastKineticMinInterval when it
                    // is shorter; the result is not rounded up below.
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
                    calcInt = RowTime * repeat * (_lay.MaxRow - _lay.MinRow + 1) + shakeTime + KineticAddCycleInitTime;
                    break;
            }
            // Scans are capped at the same 65535 used as the upper bound below, so the minimum
            // never exceeds the maximum.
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
                this.Kinetic.Interval.RefreshRange(Math.Ceiling(calcInt), 65535);
            }

            // With a single cycle, the interval is reset to the new minimum rather than keeping an
            // older value.
            if (this.Kinetic.NrCycles == 1)
            {
                this.Kinetic.Interval.Value = this.Kinetic.Interval.Min;
            }
        }

        protected double IntegrationTime
        {
            get
            {
                // Index 3 is the IntegrationTime parameter built in the MeasType setter.
                return (double)_params[3];
            }
        }

        public override string[] NamesForValues
        {
            get
            {
                return new string[] { GetEmWLValueName( Parameters[1] ), GetEmWLValueName( Parameters[2] ) };
            }
        }

        /// <summary>
        /// After the base handling, the integration-time parameter carries the ExtraTime attribute
        /// while on-the-fly mode is on, and loses it when the mode is off.
        /// </summary>
        protected override void OnFlyModeChanged(bool enabled)
        {
            base.OnFlyModeChanged(enabled);

            if ( enabled )
            {
                Parameters[3].ApplyAttribute( MethodAttributes.ExtraTime);
            }
            else
            {
                Parameters[3].RemoveAttribute( MethodAttributes.ExtraTime);
            }
        }

        /// <summary>
        /// The area size drives WellPureTime, so the kinetic minimum is recomputed.
        /// </summary>
        void DetectionArea_AreaChanged(object sender, EventArgs e)
        {
            RecalcKineticInterval();
        }
   }
}
