/*
 * Provides the shared logic for single-wavelength fluorescence intensity methods on FluoroNG
 * instruments and leaves MeasTech to subclasses. Setting MeasType in the constructor builds the
 * parameter list of excitation filter, emission filter and integration time. The integration time
 * sits at index 2, which IntegrationTime and OnFlyModeChanged depend on. The timing properties
 * estimate well, row and column durations from integration time, fly mode and detection area, and
 * RecalcKineticInterval turns them into the minimum kinetic interval. Shaking and area changes
 * re-run that calculation, kinetic changes re-check scan availability, and GetCommands builds one
 * FICONST command around the shared intro and end parts.
 */
using System;
using System.Windows.Forms;

using Apex.Extensibility.Interfaces;
using Apex.Extensibility.Device;
using Apex.Extensibility.Layouts;
using Apex.Extensibility;

using Apex.Device;
using Apex.Device.Cartridges;

using Nordanix.ResourceReader;

using Apex.Device.Filters;

namespace Apex.Device.Methods
{
    public abstract class FIMethodBaseV2 : DetectionMethodV2
    {
        /// <summary>
        /// dependingCartridges[0] supplies the kinetic cycle maximum; a null array leaves it at its
        /// default, and an empty one is not allowed.
        /// </summary>
        public FIMethodBaseV2(string Name, FluoroNG instr, Cartridge[] dependingCartridges, string methodLabel)
            : base(Name, instr, MeasureTypes.Fluorescence, new Kinetic(1, dependingCartridges == null ? -1 : (int)dependingCartridges[0].GetCustomParameterMaximum("KineticCycleMaximum", -1), 0, 65535),
            null, dependingCartridges, methodLabel)
        {
            _detectArea = new DetectionAreaV2(28, 28, this);

            // Runs the MeasType override below, which creates the parameter list that
            // IntegrationTime reads.
            MeasType = MeasureTypes.Fluorescence;
            _AllFormats |= PlateFormats.i_Plate1_2000000;

            _currResType = _allResTypes = ResultTypes.Endpoint;

            _bCanShake = true;
            _Shaking = new ShakeMethod(0, instr, new ParameterChangedEventHandler(ShkParam_OnChange));

            // A kinetic change re-checks scan availability, and a detection-area change recomputes
            // the minimum kinetic interval.
            Kinetic.KineticChanged += new EventHandler(Kinetic_KineticChanged);
            this.DetectionArea.AreaChanged += new EventHandler(DetectionArea_AreaChanged);
        }
        public override string[] GetCommands(int x, int y, int ordTempl, int ordKin)
        {
            int itHigh, itLow;
            // Splits the integration time in seconds into the two integers the command expects.
            Fluoro.TranslateTime((double)IntegrationTime, out itHigh, out itLow);

            // The two time integers sit between the shared intro and end, which
            // GetCommonCommandIntro and GetCommonCommandEnd build from the same well coordinates.
            return new string[] {
                String.Format("MEAS FICONST {0} 0 0 {1} {2} 0 0 0 {3}",
                                    GetCommonCommandIntro(x, y),
                                    itHigh,
                                    itLow,
                                    GetCommonCommandEnd(x, y, ordTempl, ordKin))};
        }

        public override MeasureTypes MeasType
        {
            set
            {
                base.MeasType = value;

                string[] excMonoFilter, emMonoFilter;
                // The first legal entry of each list becomes the default filter, so neither list
                // may be empty.
                GetLegalFilterParams(out excMonoFilter, out emMonoFilter);

                // When present, the custom parameters LoopCountOverhead and PreMeasTime replace
                // the defaults used by LedExtraTime.
                MethodParameter mp = GetCustomParameter("LoopCountOverhead");
                if (mp != null) loopCountOverhead = (double)mp;
                mp = GetCustomParameter("PreMeasTime");
                if (mp != null) preMeasTime = (double)mp;

                // Parameter order is fixed: ExcitationFilter, EmissionFilter, IntegrationTime. The
                // integration time defaults to 0.14 s, ranges from 0.001 to 100 s and has a step
                // of 0.000001.
                MeasureTypes previousType = this._CurrentType;
                // here we insert the method parameters:
                CreateParametersList(
                    new MethodParameter("ExcitationFilter", Resources.Text.GetText("MethodExcitationWL"), excMonoFilter[0], excMonoFilter),
                    new MethodParameter("EmissionFilter", Resources.Text.GetText("MethodEmissionWL"), emMonoFilter[0], emMonoFilter),
                    new MethodParameter("IntegrationTime", Resources.Text.GetText("MethodIntegrationTime"), 0.14, 0.001, 100.0, 0.000001 ,
                    new ParameterChangedEventHandler(IntTimeParam_OnChange)));

                _allmodes = ProcModes.RowColumnBatch;
                _bCanKinetic = true;
                _bCanScan = IsScanAvailable();
            }
        }

        public override ProcModes ProcessMode
        {
            set
            {
                base.ProcessMode = value;

                // Batch mode turns shaking off; every other mode allows it.
                if (value == ProcModes.Batch)
                {
                    _bCanShake = false;
                }
                else
                {
                    _bCanShake = true;
                }
            }
        }

        public override PlateFormats PlateFormat
        {
            set
            {
                base.PlateFormat = value;

                // If the new format rules out scanning, the detection area falls back to a single
                // point.
                this._bCanScan = IsScanAvailable();
                if (!_bCanScan)
                {
                    _detectArea.X.Value = 1;
                    _detectArea.Y.Value = 1;
                }
            }
        }
        public override float InitTime
        {
            get { return (float)20.0; }
        }

        /// <summary>
        /// Example with interval 0, one cycle and 0.14 s integration: 1.7 + (0 + 0.0187 + 0.02506)
        /// * 1 = 1.74376 s. An X area larger than one point uses WellPureTime instead.
        /// </summary>
        public override float WellTime
        {
            get
            {
                double wellTime = 1.7;

                if ((int)_detectArea.X > 1)
                {
                    wellTime += WellPureTime;
                }
                else
                {
                    wellTime += ((double)Kinetic.Interval.Value + 0.0187 + LedExtraTime) * (int)Kinetic.NrCycles.Value;
                }

                return (float)wellTime;
            }
        }
        /// <summary>
        /// Drive time plus WellPureTime for each layout column, with no extra fly-mode factor.
        /// </summary>
        public override float RowTime
        {
            get
            {
                double rowTime;
                if (!(bool)FlyMode)
                {
                    rowTime = RowDriveTime;
                }
                else
                {
                    rowTime = OTFRowDriveTime;
                }

                //well time is supposed to be lower, but approximately there is not a big difference
                rowTime += WellPureTime * Layout.GetCols(_CurrentFormat, _lay);

                return (float)rowTime;
            }
        }

        public override float ColTime
        {
            get
            {
                double colTime;
                if (!(bool)FlyMode)
                {
                    colTime = ColDriveTime;
                }
                else
                {
                    colTime = OTFColDriveTime;
                }

                colTime += WellPureTime * Layout.GetRows(_CurrentFormat, _lay);

                return (float)colTime;
            }
        }
        /// <summary>
        /// Without fly mode one read takes IntegrationTime + LedExtraTime + 0.037. For 0.14 s that
        /// is 0.14 + 0.02506 + 0.037 = 0.20206 s, and an area of 4 points in X makes it 0.80824 s.
        /// X is checked before Y. Fly mode uses OTFWellTime instead, doubled for areas of more than
        /// one point.
        /// </summary>
        private double WellPureTime
        {
            get
            {
                double wellTime = IntegrationTime;
                if (!(bool)FlyMode)
                {
                    wellTime += this.LedExtraTime + 0.037;

                    if ((int)_detectArea.X > 1)
                    {
                        wellTime = (double)_detectArea.X * (wellTime);
                    }
                    else if ((int)_detectArea.Y > 1)
                    {
                        wellTime = (double)_detectArea.Y * (wellTime);
                    }
                }
                else
                {
                    wellTime = this.OTFWellTime;
                    if ((int)_detectArea.X * (int)_detectArea.Y > 1) wellTime *= 2;
                }
                return wellTime;
            }
        }
        double loopCountOverhead = 131E-06;
        double preMeasTime = 0.01196;
        /// <summary>
        /// Whole milliseconds of integration time, capped at 100, times the loop overhead, plus the
        /// pre-measurement time. For 0.14 s: 100 * 0.000131 + 0.01196 = 0.02506 s.
        /// </summary>
        private double LedExtraTime
        {
            get
            {
                int nrLoops = (int)(IntegrationTime / 0.001);
                if (nrLoops >= 100)
                    return 100 * loopCountOverhead + preMeasTime;
                return nrLoops * loopCountOverhead + preMeasTime;
            }
        }


        public override Apex.Device.Filters.FilterMeasureTech FilterTech
        {
            get
            {
                return FilterMeasureTech.Fluorescence;
            }
        }

        public override void Refresh()
        {
            InstrumentBase instr = _instr;

            if (null == instr)
                return;
        }

        protected override void OnFlyModeChanged(bool enabled)
        {
            base.OnFlyModeChanged(enabled);

            // Relies on index 2 being the integration time. Fly mode hides it and sets it to 0.01
            // s. Leaving fly mode shows it and resets it to 0.14 s, discarding any earlier value.
            if (enabled)
            {
                Parameters[2].ApplyAttribute(MethodAttributes.Hidden);
                Parameters[2].Value = 0.01;
            }
            else
            {
                Parameters[2].RemoveAttribute(MethodAttributes.Hidden);
                Parameters[2].Value = 0.14;
            }
        }

        //ParameterChangedEventHandler
        protected void IntTimeParam_OnChange()
        {
        }

        //ParameterChangedEventHandler
        protected void ShkParam_OnChange()
        {
            // A shaking change alters the per-cycle shaking time, so the interval is recomputed.
            RecalcKineticInterval();
        }

        // additional time for each subsequent cycle of a kinetic or of a Fast kinetic (in seconds)
        public override double KineticAddCycleInitTime
        {
            get
            {
                // Every subsequent kinetic cycle adds 1 s, which RecalcKineticInterval includes in
                // the interval.
                return 1;
            }
        }

        protected override void RecalcKineticInterval()
        {
            if (_lay == null)
                return;

            // A fixed 2 s is counted even without shaking. When a shaking duration is set, the
            // method's settings are written into the instrument's shared shaker and its estimate
            // is added on top.
            int shakingDuration = 2;
            if ((int)this.Shaking.Duration > 0 && _instr != null)
            {
                _instr.Shaker.Type = this.Shaking.Type;
                _instr.Shaker.Intensity = (ShakeIntensity)(int)this.Shaking.Intensity.Value;
                _instr.Shaker.Duration = (int)this.Shaking.Duration;
                shakingDuration += (int)_instr.Shaker.EstimTime;
            }

            double newInterval;
            switch (this.ProcessMode)
            {
                case ProcModes.Column:
                    newInterval = ColTime * (_lay.MaxCol - _lay.MinCol + 1) * (int)_detectArea.Y + shakingDuration + KineticAddCycleInitTime;
                    break;

                case ProcModes.Batch:
                    if (this.IntegrationTime < Fluoro.FastKineticMinInterval)
                        newInterval = Fluoro.FastKineticMinInterval;
                    else
                        newInterval = this.IntegrationTime;
                    break;

                case ProcModes.Row:
                case ProcModes.RowColumnBatch:
                default:
                    // Example: RowTime 3 s, rows 1 to 8, area Y 1 and no shaking give 3 * 8 * 1 +
                    // 2 + 1 = 27 s.
                    newInterval = RowTime * (_lay.MaxRow - _lay.MinRow + 1) * (int)_detectArea.Y + shakingDuration + KineticAddCycleInitTime;
                    break;
            }

            // For scan methods the estimate is capped at 65535, the upper limit of the interval
            // range.
            if (IsScan)
            {
                if (newInterval > 65535)
                    newInterval = 65535;
            }

            if (ProcessMode == ProcModes.Batch)
            {
                this.Kinetic.Interval.RefreshRange(newInterval, 65535);
            }
            else
            {
                // Outside batch mode the minimum is rounded up to whole seconds.
                this.Kinetic.Interval.RefreshRange(Math.Ceiling(newInterval), 65535);
            }
            // With a single cycle the interval is pinned to the new minimum.
            if (this.Kinetic.NrCycles == 1)
                this.Kinetic.Interval.Value = this.Kinetic.Interval.Min;
        }
        protected double IntegrationTime
        {
            // Index 2 is the integration time in the list built by MeasType.
            get { return (double)_params[2]; }
        }

        private void DetectionArea_AreaChanged(object sender, EventArgs e)
        {
            RecalcKineticInterval();
        }

        private void Kinetic_KineticChanged(object sender, EventArgs e)
        {
            _bCanScan = IsScanAvailable();
        }
        /// <summary>
        /// Scanning needs a single kinetic cycle and an instrument, and the i_Plate1_2000000 format
        /// also needs Z transport. The instrument is cast to Fluoro, so it must be one.
        /// </summary>
        protected bool IsScanAvailable()
        {
            if ((int)_Kinetic.NrCycles > 1)
                return false;

            if (_instr == null)
                return false;

            if (((Fluoro)_instr).HasZTrasport == false && _CurrentFormat == PlateFormats.i_Plate1_2000000)
            {
                return false;
            }
            return true;
        }
    }
}
