/*
 * Models a dual-wavelength fluorescence intensity method that measures two excitation/emission
 * filter pairs per well and returns two values. The constructor sets the measurement type, and the
 * MeasType setter builds the parameter list: four filter choices followed by the integration time
 * at index 4. IntegrationTime and OnFlyModeChanged rely on that index. WellTime, RowTime, ColTime
 * and WellPureTime estimate durations from the integration time, fly mode and detection area, and
 * RecalcKineticInterval uses them to set the minimum kinetic interval. Shaking and detection-area
 * changes re-run that calculation, kinetic changes re-check scan availability, and GetCommands
 * turns the settings into one FI2EX instrument command.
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
    public class FIDualMethodV2 : DetectionMethodV2
    {
        /// <summary>
        /// dependingCartridges must hold at least one cartridge, because element 0 supplies the
        /// kinetic cycle maximum before the body runs.
        /// </summary>
        public FIDualMethodV2(string Name, FluoroNG instr, Cartridge[] dependingCartridges, string methodLabel)
            : base(Name, instr, MeasureTypes.Bichromatic, new Kinetic(1, (int)dependingCartridges[0].GetCustomParameterMaximum("KineticCycleMaximum", -1), 0, 65535),
            null, dependingCartridges, methodLabel)
        {
            _detectArea = new DetectionAreaV2(28, 28, this);

            _AllTypes = MeasureTypes.Bichromatic;
            // Assigning MeasType runs the override below, which builds the parameter list.
            // IntegrationTime cannot be read until this has happened.
            MeasType = MeasureTypes.Bichromatic;
            _AllFormats |= PlateFormats.i_Plate1_2000000;

            _currResType = _allResTypes = ResultTypes.Endpoint;

            _bCanShake = true;
            _Shaking = new ShakeMethod(0, instr, new ParameterChangedEventHandler(ShkParam_OnChange));

            // These subscriptions keep derived state current: a kinetic change re-checks scanning,
            // and an area change recomputes the minimum kinetic interval.
            Kinetic.KineticChanged += new EventHandler(Kinetic_KineticChanged);
            this.DetectionArea.AreaChanged += new EventHandler(DetectionArea_AreaChanged);

        }
        public override string[] GetCommands(int x, int y, int ordTempl, int ordKin)
        {
            int itHigh, itLow;
            // The integration time in seconds is split into two integers for the command; their
            // encoding is left to Fluoro.TranslateTime.
            Fluoro.TranslateTime((double)IntegrationTime, out itHigh, out itLow);

            // Produces a single command string. The result type parameter and InfoParameter are
            // placed back to back with no separating space.
            return new string[] {
                String.Format("MEAS FI2EX {0} {1} {2} {3} {4} 0 0 {5} {6} 0 0 0 {7} {8} {9} {10} {11} {12}{13}",
                    Instrument.GetCartridgeParams(this),
                    MeasurementID,
                    FluoroNG.GetFilterParams(this, _instr),
                    Fluoro.GetCommandParameter(x, y,  _lay.Orientation, ProcessMode),
                    Fluoro.GetDetectAreaParams(this),
                    itHigh, itLow,
                    FluoroNG.GetCommandParameter(ProcessMode, _lay.Orientation, this),
                    GetFlyModeParam(),
                    ordTempl,
                    ordKin,
                    Fluoro.GetKineticIntervalPar(this),
                    Fluoro.GetCommandParameter(ResultType),
                    InfoParameter)};
        }

        protected string MeasurementID
        {
            get
            {
                // Kinetic measurements are tagged with ID "3", endpoint ones with "0".
                return IsKinetic ? "3" : "0";
            }
        }

        public override MeasureTech MeasTech
        {
            get
            {
                return MeasureTech.FluorescenceIntensityDual;
            }
        }

        public bool SeparatedChannels
        {
            get
            {
                // Reuses the fly-mode flag, so channels count as separated exactly when fly mode
                // is on.
                return (bool)FlyMode;
            }
        }
        public override MeasureTypes MeasType
        {
            set
            {
                base.MeasType = value;

                string[] firstExcFilter, secondExcFilter, firstEmFilter, secondEmFilter;
                // Each output array lists the legal filters for one slot, and its first entry
                // becomes that slot's default, so every array must hold at least one entry.
                GetLegalFilterParams(out firstExcFilter, out secondExcFilter, out firstEmFilter, out secondEmFilter);

                // The optional custom parameters LoopCountOverhead and PreMeasTime, when present,
                // replace the built-in defaults that LedExtraTime uses.
                MethodParameter mp = GetCustomParameter("LoopCountOverhead");
                if (mp != null) loopCountOverhead = (double)mp;
                mp = GetCustomParameter("PreMeasTime");
                if (mp != null) preMeasTime = (double)mp;


                // The list order is fixed: ExcitationFilter1, ExcitationFilter2, EmissionFilter1,
                // EmissionFilter2, IntegrationTime. NamesForValues reads indices 0 to 3 and
                // IntegrationTime reads index 4. The integration time defaults to 0.14 s, ranges
                // from 0.010 to 100 s and has a step of 0.000001.
                MeasureTypes previousType = this._CurrentType;
                // here we insert the method parameters:
                CreateParametersList(
					new MethodParameter("ExcitationFilter1", Resources.Text.GetText("MethodExcitationFilter1"), firstExcFilter[0], firstExcFilter),
					new MethodParameter("ExcitationFilter2", Resources.Text.GetText("MethodExcitationFilter2"), secondExcFilter[0], secondExcFilter),
					new MethodParameter("EmissionFilter1", Resources.Text.GetText("MethodEmissionFilter1"), firstEmFilter[0], firstEmFilter),
					new MethodParameter("EmissionFilter2", Resources.Text.GetText("MethodEmissionFilter2"), secondEmFilter[0], secondEmFilter),
					new MethodParameter("IntegrationTime", Resources.Text.GetText("MethodIntegrationTime"), 0.14, 0.010, 100.0, 0.000001 ,
					new ParameterChangedEventHandler(IntTimeParam_OnChange)));

                _allmodes = ProcModes.RowColumnBatch;
                _bCanKinetic = true;
                // Scan availability depends on the kinetic cycle count and the plate format, so it
                // is recomputed whenever the parameters are rebuilt.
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

                // When the new format rules out scanning, the detection area is reset to a single
                // point so no multi-point scan stays configured.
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
        /// Estimated time for one well: a fixed 1.7 s plus either the area scan time or the kinetic
        /// cycles. With interval 0, one cycle and an integration time of 0.14 s, LedExtraTime is
        /// 0.02506 and the result is 1.7 + 0.0187 + 0.02506 = 1.74376 s.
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
        /// Row time is the drive time plus WellPureTime for every column of the layout. In fly mode
        /// the total is multiplied by 2.11.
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
                if ((bool)FlyMode)
                    rowTime *= 2.11;

                return (float)rowTime;
            }
        }

        /// <summary>
        /// Mirrors RowTime, using the column drive times and the number of rows.
        /// </summary>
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
                if ((bool)FlyMode)
                    colTime *= 2.11;
                return (float)colTime;
            }
        }
        /// <summary>
        /// Without fly mode one well takes (IntegrationTime + LedExtraTime) * 2 + 0.04. For 0.14 s
        /// this gives (0.14 + 0.02506) * 2 + 0.04 = 0.37012 s. An area of 3 points in X then gives
        /// 3 * (0.37012 + 0.012) = 1.14636 s. X is checked before Y. In fly mode OTFWellTime is
        /// used instead, doubled for any area of more than one point.
        /// </summary>
        private double WellPureTime
        {
            get
            {
                double wellTime = IntegrationTime;
                if (!(bool)FlyMode)
                {
                    wellTime += this.LedExtraTime;
                    wellTime = 2 * wellTime + 0.04;

                    if ((int)_detectArea.X > 1)
                    {
                        wellTime = (double)_detectArea.X * (wellTime + 0.012);
                    }
                    else if ((int)_detectArea.Y > 1)
                    {
                        wellTime = (double)_detectArea.Y * (wellTime + 0.012);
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
        /// Counts whole milliseconds of integration time, capped at 100, times the per-loop
        /// overhead, plus the pre-measurement time. For 0.14 s the count hits the cap: 100 *
        /// 0.000131 + 0.01196 = 0.02506 s.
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

            // Relies on index 4 being the integration time. Fly mode hides it and forces it to
            // 0.01 s, the lower limit of its range. Turning fly mode off shows it again and resets
            // it to the 0.14 s default, discarding any earlier value.
            if (enabled)
            {
                Parameters[4].ApplyAttribute(MethodAttributes.Hidden);
                Parameters[4].Value = 0.01;
            }
            else
            {
                Parameters[4].RemoveAttribute(MethodAttributes.Hidden);
                Parameters[4].Value = 0.14;
            }
        }

        //ParameterChangedEventHandler
        protected void IntTimeParam_OnChange()
        {
        }

        //ParameterChangedEventHandler
        protected void ShkParam_OnChange()
        {
            // Any shaking change alters the shaking time added to each kinetic cycle, so the
            // interval is recomputed.
            RecalcKineticInterval();
        }

        // additional time for each subsequent cycle of a kinetic or of a Fast kinetic (in seconds)
        public override double KineticAddCycleInitTime
        {
            get
            {
                // Single-PMT instruments add 10 s per subsequent cycle; all others add none.
                return IsSinglePmtInstrument ? 10 : 0;
            }
        }
        private bool IsSinglePmtInstrument
        {
            get
            {
                // Only the two instrument families tested here count as single-PMT.
                return _instr.Config.InstrumentIdentity.Family == Remoting.InstrumentFamily.EMax
                    || _instr.Config.InstrumentIdentity.Family == Remoting.InstrumentFamily.EMaxPlus;
            }
        }

        /// <summary>
        /// Sets the lower bound of the kinetic interval to the estimated time of one cycle. It
        /// returns without changes when there is no layout.
        /// </summary>
        protected override void RecalcKineticInterval()
        {
            if (_lay == null)
                return;

            int shakingDuration = 0;
            // The method's shaking settings are written into the instrument's shaker to get its
            // time estimate, so this call changes the shared shaker state.
            if ((int)this.Shaking.Duration > 0 && _instr != null)
            {
                _instr.Shaker.Type = this.Shaking.Type;
                _instr.Shaker.Intensity = (ShakeIntensity)(int)this.Shaking.Intensity.Value;
                _instr.Shaker.Duration = (int)this.Shaking.Duration;
                shakingDuration = (int)_instr.Shaker.EstimTime;
            }
            // For single-PMT instruments with more than one value per well (always 2 here), the
            // row and column times are doubled.
            double wellDiv = IsSinglePmtInstrument && ValuesPerWell > 1 ? 2 : 1;

            double newInterval;
            switch (this.ProcessMode)
            {
                case ProcModes.Column:
                    // Example: ColTime 5 s, wellDiv 2, columns 1 to 12, area Y 1 and no shaking
                    // give 5 * 2 * 12 * 1 = 120 s.
                    newInterval = ((ColTime * wellDiv) * (_lay.MaxCol - _lay.MinCol + 1) * (int)_detectArea.Y) + shakingDuration;
                    break;

                case ProcModes.Batch:
                    // Batch mode needs only the integration time, but never less than
                    // Fluoro.FastKineticMinInterval.
                    if (this.IntegrationTime < Fluoro.FastKineticMinInterval)

                        newInterval = Fluoro.FastKineticMinInterval;
                    else
                        newInterval = this.IntegrationTime;
                    break;

                case ProcModes.Row:
                case ProcModes.RowColumnBatch:
                default:
                    newInterval = ((RowTime * wellDiv) * (_lay.MaxRow - _lay.MinRow + 1) * (int)_detectArea.Y) + shakingDuration;
                    break;
            }

            if (ProcessMode == ProcModes.Batch)
            {
                this.Kinetic.Interval.RefreshRange(newInterval, 65535);
            }
            else
            {
                // Outside batch mode the minimum is rounded up to whole seconds. The upper limit
                // is 65535 in both cases.
                this.Kinetic.Interval.RefreshRange(Math.Ceiling(newInterval), 65535);
            }
            // With a single cycle the interval is pinned to the new minimum.
            if (this.Kinetic.NrCycles == 1)
                this.Kinetic.Interval.Value = this.Kinetic.Interval.Min;
        }
        protected double IntegrationTime
        {
            // Index 4 is the integration time in the list built by MeasType.
            get { return (double)_params[4]; }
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
        /// also needs Z transport. The instrument must be a Fluoro, because it is cast to one here.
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

        /// <summary>
        /// Two labels: one pairs ExcitationFilter1 with EmissionFilter1 (indices 0 and 2), the
        /// other pairs ExcitationFilter2 with EmissionFilter2 (indices 1 and 3).
        /// </summary>
        public override string[] NamesForValues
        {
            get
            {
                return new string[2]
                {
                    string.Format("{0},{1}", GetExWLValueName(Parameters[0]), GetEmWLValueName(Parameters[2])),
                    string.Format("{0},{1}", GetExWLValueName(Parameters[1]), GetEmWLValueName(Parameters[3])),
                };
            }
        }

        /// <summary>
        /// Two values per well, which also makes wellDiv 2 on single-PMT instruments in
        /// RecalcKineticInterval.
        /// </summary>
        public override int ValuesPerWell
        {
            get { return 2; }
        }
    }
}
