/*
 * Sets up a time-resolved fluorescence measurement that has two emission filters for each
 * excitation, in either a single-wavelength layout or a multichromatic layout, and turns it into
 * an instrument command and time estimates. The constructor first reads pulse limits from custom
 * parameters. It then sets MeasType, which builds the parameter array that the typed accessors
 * read by fixed index. RecalcPulseDelay derives the read-only pulse delay from the integration
 * time and the delay-to-measurement time, and reruns whenever either of them changes. GetCommands
 * and the timing properties read those parameters back. WellPureTime is the per-well pulse time
 * that WellTime, RowTime, ColTime and RecalcKineticInterval build on, and WellTime, RowTime and
 * ColTime are each multiplied by ValuesPerWell.
 */
namespace Apex.Device.Methods
{
    using static Nordanix.ResourceReader.Resources;
    using System;
    using Apex.Extensibility.Device;
    using Apex.Extensibility.Interfaces;
    using Apex.Device.Cartridges;
    using Apex.Extensibility.Layouts;

    public class TrfFretTunableMethodLmb : TunableMethodLmb
    {
        /// <summary>
        /// Upper bound, in seconds, on one pulse cycle; RecalcPulseDelay gives the pulse delay
        /// whatever remains of it after integration and delay-to-measurement.
        /// </summary>
        private double maxPulseTime;
        /// <summary>
        /// Extra pulses counted on top of NrOfPulses in WellPureTime; it stays 0 when the fallback
        /// below is used.
        /// </summary>
        private int ledCheckPulses;
        /// <summary>
        /// Appends the bandwidth values to the filter string in CommandFilterParameters.
        /// </summary>
        private readonly LmbParameterList mLmbParameterList = new LmbParameterList();

        public TrfFretTunableMethodLmb(string name, FluoroNG instr, Cartridge[] dependingCartridges, string methodLabel)
            : base(name, instr, dependingCartridges, methodLabel)
        {
            // Must run before MeasType is assigned below, because that setter ends in
            // RecalcPulseDelay, which reads maxPulseTime.
            GetTimingParameters();
            this._AllTypes = MeasureTypes.Monochromatic | MeasureTypes.Multichromatic;
            // Assigning through the property runs the overridden setter, which builds the
            // parameter array that every indexed accessor below reads.
            this.MeasType = MeasureTypes.Monochromatic;
        }

        /// <summary>
        /// Retrieve extra time parameters using GetCustomParameter.
        /// </summary>
        private void GetTimingParameters()
        {

            // The second argument is the fallback handed to GetCustomParameter; with it, the cast
            // gives 7.94E-3.
            MethodParameter tm = GetCustomParameter("MaxPulseTime", new MethodParameter("MaxPulseTime", "MaxPulseTime", 7.94E-3, 7.94E-3, 7.94E-3, 1E-6));
            maxPulseTime = (double)tm;

            tm = GetCustomParameter("LedCheckPulses", new MethodParameter("LedCheckPulses", "LedCheckPulses", 0, 0, 0, 1));
            ledCheckPulses = (int)tm;

        }


        override public MeasureTypes MeasType
        {
            set
            {
                base.MeasType = value;
                // Limit sets for the four adjustable timings; their value, min, max and step are
                // copied into the method's own parameters, e.g. integration time 2.0E-3 within
                // 10E-6..10.0E-3 at 1E-6 steps.
                MethodParameter ledTime = GetCustomParameter("LedTimeLimits2", new MethodParameter("LedTimeLimits2", "", 50E-6, 50E-6, 50E-6, 1E-6));
                MethodParameter d2mTime = GetCustomParameter("Delay2MeasLimits2", new MethodParameter("Delay2MeasLimits2", "", 0.4E-3, 0, 1.0E-3, 1E-6));
                MethodParameter intTime = GetCustomParameter("IntegrationTimeLimits2", new MethodParameter("IntegrationTimeLimits2", "", 2.0E-3, 10E-6, 10.0E-3, 1E-6));
                MethodParameter nrPulses = GetCustomParameter("NumberOfPulsesLimits2", new MethodParameter("NumberOfPulsesLimits2", "", 20, 1, 1000 * 1000, 1));
                // Switches on _CurrentType, read after the base setter; for any other type no
                // parameters are created here, but _params is still rebuilt and the pulse delay
                // recalculated.
                switch (this._CurrentType)
                {
                    case MeasureTypes.Monochromatic:
                        CreateParameters(ledTime, nrPulses, d2mTime, intTime);
                        this._allmodes = ProcModes.EndPoint | ProcModes.Kinetic | ProcModes.Scan;
                        this._bCanKinetic = true;
                        _bCanScan = true;
                        break;
                    case MeasureTypes.Multichromatic:
                        CreateMultiChromParameters(ledTime, nrPulses, d2mTime, intTime);
                        this._allmodes = ProcModes.EndPoint | ProcModes.Kinetic | ProcModes.Scan;
                        this._bCanKinetic = true;
                        // Unlike the single layout, scanning here depends on IsScanAvailable,
                        // which the base class also re-evaluates whenever the kinetic settings
                        // change.
                        _bCanScan = IsScanAvailable();
                        break;
                    default:
                        break;
                }
                // Replaces _params with the list LmbParameterList builds from this method; the
                // index-based accessors read this final list.
                this._params = new LmbParameterList().CreateParametersList(this);
                // Runs after the final list exists, so PulseDelay resolves to the entry in the new
                // array.
                RecalcPulseDelay();
            }
        }

        /// <summary>
        /// The five timing parameters follow the 13 dual-emission wavelength entries, which puts
        /// them at indices 13–17, where the accessors below look; a change to delay-to-measurement
        /// or integration time calls RecalcPulseDelay.
        /// </summary>
        private void CreateMultiChromParameters(MethodParameter ledTime, MethodParameter nrPulses, MethodParameter d2mTime, MethodParameter intTime)
        {
            CreateParametersList(GetMultichromDualEmParameters(new MethodParameter[]{
                new MethodParameter("LedTime", Text.GetText("MethodLedTime"), ledTime.Value, ledTime.Min, ledTime.Max, ledTime.Step),
                new MethodParameter("NrOfPulses", Text.GetText("MethodNrOfPulses"), nrPulses.Value , nrPulses.Min, nrPulses.Max, nrPulses.Step),
                new MethodParameter("PulseDelay", Text.GetText("MethodPulseDelay"), 10E-6, 0,1, 1E-6, MethodAttributes.ReadOnly),
                new MethodParameter("Deley2MeasTime", Text.GetText("MethodDeley2MeasTime"), d2mTime.Value, d2mTime.Min, d2mTime.Max, d2mTime.Step, new ParameterChangedEventHandler(this.RecalcPulseDelay), MethodAttributes.Advanced),
                new MethodParameter("IntegrationTime", Text.GetText("MethodIntegrationTime"), intTime.Value , intTime.Min, intTime.Max, intTime.Step, new ParameterChangedEventHandler(this.RecalcPulseDelay), MethodAttributes.Advanced) }));
        }

        /// <summary>
        /// Single layout: excitation, emission and second emission filters at 0–2, then LED time,
        /// pulse count, pulse delay, delay-to-measurement and integration time at 3–7. PulseDelay
        /// starts at 10E-6 with range 0..1 and is read-only, because RecalcPulseDelay sets it.
        /// </summary>
        private void CreateParameters(MethodParameter ledTime, MethodParameter nrPulses, MethodParameter d2mTime, MethodParameter intTime)
        {
            CreateParametersList(
                new MethodParameter[]{
                new MethodParameter("ExcitationFilter", Text.GetText("MethodExcitationWL"),MinEx, MinEx, MaxEx, 1, new ParameterChangedEventHandler(ExWL_OnChange),MethodAttributes.Advanced),
                new MethodParameter("EmissionFilter", Text.GetText("MethodEmissionWL"),MinEm, MinEm, MaxEm, 1),
                new MethodParameter("EmissionFilter2", Text.GetText("MethodEmissionWL2"),MinEm, MinEm, MaxEm, 1),
                new MethodParameter("LedTime", Text.GetText("MethodLedTime"), ledTime.Value, ledTime.Min, ledTime.Max, ledTime.Step),
                new MethodParameter("NrOfPulses", Text.GetText("MethodNrOfPulses"), nrPulses.Value , nrPulses.Min, nrPulses.Max, nrPulses.Step),
                new MethodParameter("PulseDelay", Text.GetText("MethodPulseDelay"), 10E-6, 0,1, 1E-6, MethodAttributes.ReadOnly),
                new MethodParameter("Deley2MeasTime", Text.GetText("MethodDeley2MeasTime"), d2mTime.Value, d2mTime.Min, d2mTime.Max, d2mTime.Step, new ParameterChangedEventHandler(this.RecalcPulseDelay), MethodAttributes.Advanced),
                new MethodParameter("IntegrationTime", Text.GetText("MethodIntegrationTime"), intTime.Value , intTime.Min, intTime.Max, intTime.Step, new ParameterChangedEventHandler(this.RecalcPulseDelay), MethodAttributes.Advanced),
                });
            // Applies the emission ranges for the initial excitation value; later excitation
            // changes reach this through the handler attached to parameter 0.
            ExWL_OnChange();
        }

        /// <summary>
        /// Keeps both emission filters at least ExEmMinSpread above the excitation value, up to
        /// MaxEm; e.g. excitation 340 with a spread of 20 gives 360..MaxEm. It reads indices 0–2,
        /// so it matches only the single layout.
        /// </summary>
        protected void ExWL_OnChange()
        {
            this.Parameters[1].RefreshRange((int)Parameters[0] + ExEmMinSpread, MaxEm);
            this.Parameters[2].RefreshRange((int)Parameters[0] + ExEmMinSpread, MaxEm);
        }

        public MethodParameter LedTime
        {
            get
            {
                // Any layout other than single uses the multichromatic index 13; the four
                // accessors below use the same offset of 10.
                if (!IsSingle)
                {
                    return this.Parameters[13];
                }
                return this.Parameters[3];
            }
        }
        public MethodParameter NrOfPulses
        {
            get
            {
                if (!IsSingle)
                {
                    return this.Parameters[14];
                }
                return this.Parameters[4];
            }
        }
        public MethodParameter PulseDelay
        {
            get
            {
                if (!IsSingle)
                {
                    return this.Parameters[15];
                }
                return this.Parameters[5];
            }
        }
        public MethodParameter Deley2MeasTime
        {
            get
            {
                if (!IsSingle)
                {
                    return this.Parameters[16];
                }
                return this.Parameters[6];
            }
        }
        public MethodParameter IntegrationTime
        {
            get
            {
                if (!IsSingle)
                {
                    return this.Parameters[17];
                }
                return this.Parameters[7];
            }
        }
        public override MethodParameter NrOfWavelengthPairs
        {
            get
            {
                // The pair count sits at index 12, after four excitation/emission/second-emission
                // triples; other types get null, so callers check IsMultichromatic first.
                if (IsMultichromatic)
                {
                    return this.Parameters[12];
                }
                return null;
            }
        }

        #region TunableMethodV2 Members

        public override string[] GetCommands(int x, int y, int ordTempl, int ordKin)
        {
            // m_units is overwritten by each TranslateTime call, so the command carries the unit
            // from the last call, for the integration time.
            int int_ledtime, int_pulsedelay, int_d2m, int_inttime, m_units;

            Fluoro.TranslateTime((double)LedTime, out int_ledtime, out m_units);
            Fluoro.TranslateTime((double)PulseDelay, out int_pulsedelay, out m_units);
            Fluoro.TranslateTime((double)Deley2MeasTime, out int_d2m, out m_units);
            Fluoro.TranslateTime((double)IntegrationTime, out int_inttime, out m_units);
            // Field order after the wavelength-increment part: LED time, delay-to-measurement,
            // integration time, unit, pulse count, pulse delay, a literal 0, then the common
            // ending.
            string cmdMeas = String.Format("MEAS {0} {1}{2}{3} {4} {5} {6} {7} {8} 0 {9}", MeasCommand, GetCommonCommandIntro(x, y),
                WLIncrementCommandPars, int_ledtime, int_d2m, int_inttime, m_units,
                NrOfPulses.Value, int_pulsedelay, GetCommonCommandEnd(x, y, ordTempl, ordKin));

            return new string[] { cmdMeas };
        }

        protected override string CommandFilterParameters
        {
            get
            {
                // The filter part is 3 followed by the excitation and both emission values from
                // indices 0–2; the bandwidth values are then added to it.
                return mLmbParameterList.AddBandwithParametersToFiltersCommand(
                    String.Format("3 {0} {1} {2}",
                        this.Parameters[0].Value, this.Parameters[1].Value, this.Parameters[2].Value),
                        this, this);
            }
        }
        protected string MeasCommand
        {
            get
            { return IsWavelengthScan ? "TRSCAN" : "TR"; }
        }

        public override MeasureTech MeasTech
        {
            get
            {
                return MeasureTech.TimeResolvedFluorescence;
            }
        }

        #endregion

        #region Timings
        public override float WellTime
        {
            get
            {
                double time;
                if (IsWavelengthScan)
                {
                    // Each measured point costs the tuning overhead, the pulse time and the filter
                    // travel over one emission increment; protected-area points are left out of
                    // the grid count, e.g. 10×5 points with 2 protected gives 48 point costs.
                    time = (TuningOverheadTimePerPoint + WellPureTime + FilterTuningTimePerNM * EmissionIncrement) * (EmissionPoints.Length * ExcitationPoints.Length - NrOfPointInProtectedArea);
                }
                else
                {
                    // A fixed 1.7 s, plus the pulse time when several points are measured,
                    // otherwise the whole kinetic run: e.g. interval 1 s and 5 cycles gives 1.7 +
                    // 1.0187×5 = 6.7935 s.
                    time = 1.7; // measurement overhead 
                    if ((int)this._detectArea.X > 1) time += this.WellPureTime;
                    else time += (((double)this.Kinetic.Interval.Value + 0.0187 /*kinetic interval read overhead*/) * (int)this.Kinetic.NrCycles.Value);
                }
                return (float)time * ValuesPerWell;
            }
        }
        public override float RowTime
        {
            get
            {
                double time;
                // FlyMode chooses between the stop-and-go drive time and the on-the-fly drive
                // time.
                if (!(bool)FlyMode)
                {
                    time = RowDriveTime;
                }
                else
                {
                    time = this.OTFRowDriveTime;
                }
                // Adds one pulse time for each column of the current layout and format; ColTime
                // does the same per row.
                time += WellPureTime * Layout.GetCols(this._CurrentFormat, this._lay) ;
                return (float)time * ValuesPerWell;
            }
        }
        public override float ColTime
        {
            get
            {
                double time;
                if (!(bool)FlyMode)
                {
                    time = ColDriveTime;
                }
                else
                {
                    time = this.OTFColDriveTime;
                }
                time += WellPureTime * Layout.GetRows(this._CurrentFormat, this._lay);
                return (float)time * ValuesPerWell;
            }
        }

        private double WellPureTime
        {
            get
            {
                double well;
                if (!(bool)FlyMode)
                {
                    // A pulse cycle is the sum of the four times, repeated NrOfPulses plus
                    // ledCheckPulses times. With the defaults, 50E-6 + 5.54E-3 + 0.4E-3 + 2.0E-3 =
                    // 7.99E-3 s, so 20 pulses take 0.1598 s, and three points take 3 × (0.1598 +
                    // 0.037) = 0.5904 s.
                    well = (double)LedTime + (double)PulseDelay + (double)Deley2MeasTime + (double)IntegrationTime;
                    well *= (int)NrOfPulses + ledCheckPulses;
                    // Points take precedence over lines: Y is used only when X is 1 or less.
                    if ((int)this._detectArea.X > 1) //points
                        well = (int)this._detectArea.X * (well + 37.0E-3); // there is some extra overhead between points, ~37ms
                    else if ((int)this._detectArea.Y > 1)  //lines
                        well = (int)this._detectArea.Y * (well + 37.0E-3); // there is some extra overhead between lines, ~37ms
                }
                else
                {
                    // On the fly the pulse settings are not summed; OTFWellTime is taken as it is.
                    well = OTFWellTime;
                    if ((int)this._detectArea.X * (int)this._detectArea.Y > 1)
                    {
                        // When turning on NearField aperture twice
                        // on and off between scans
                        well *= 2;
                    }
                }
                return well;
            }
        }
        #endregion

        #region Filters and bandwith

        public override Apex.Device.Filters.FilterMeasureTech FilterTech
        {
            get { return Apex.Device.Filters.FilterMeasureTech.TimeResolved; }
        }

        /// <summary>
        /// The bandwidth pair ends the list, in the single and the multichrom layout.
        /// </summary>
        public override MethodParameter ExcitationBandwidth
        {
            get { return this.Parameters[this.Parameters.Length - 2]; }
        }
        public override MethodParameter EmissionBandwidth
        {
            get { return this.Parameters[this.Parameters.Length - 1]; }
        }

        #endregion

        #region timing

        protected void RecalcPulseDelay()
        {
            // The pulse delay fills whatever is left of maxPulseTime, e.g. 7.94E-3 − 2.0E-3 −
            // 0.4E-3 = 5.54E-3 s with the defaults; a negative remainder is clamped to 0.
            double delay = maxPulseTime - (double)IntegrationTime - (double)Deley2MeasTime;
            if (delay < 0)
            {
                delay = 0;
            }

            // Rounding to 7 decimals keeps the value on a 0.1 µs grid.
            delay = Math.Round(delay, 7);
            // Writes through the accessor, so the value goes to the current layout's index.
            PulseDelay.Value = delay;
        }

        #endregion

        protected override void RecalcKineticInterval()
        {
            // Without a layout the row and column counts are unknown, so the interval range is
            // left unchanged.
            if (_lay == null) return;
            int shakeOverhead = 0;
            // Writes this method's shake settings to the instrument's shaker and reads EstimTime,
            // truncated to an int; the result is added in row and column modes but not in end
            // point mode.
            if ((int)this.Shaking.Duration > 0)
            {
                _instr.Shaker.Type = this.Shaking.Type;
                _instr.Shaker.Intensity = (ShakeIntensity)(int)this.Shaking.Intensity.Value;
                _instr.Shaker.Duration = (int)Shaking.Duration;
                shakeOverhead = (int)_instr.Shaker.EstimTime;
            }
            double val;
            // Column mode: ColTime for each column in range; end point: one well's pulse time;
            // Scan, Kinetic and any other mode: RowTime for each row, e.g. rows 1..8 give 8 ×
            // RowTime plus shaking.
            switch (ProcessMode)
            {
                case ProcModes.Column:
                    val = this.ColTime * (_lay.MaxCol - _lay.MinCol + 1);
                    val += shakeOverhead;
                    break;
                case ProcModes.EndPoint:
                    val = this.WellPureTime;
                    break;
                case ProcModes.Scan:
                case ProcModes.Kinetic:
                default:
                    val = this.RowTime * (_lay.MaxRow - _lay.MinRow + 1);
                    val += shakeOverhead;
                    break;
            }
            // Scans cap the value at 65535, the interval's maximum.
            if (IsScan && val > 65535) val = 65535;
            // The minimum interval is the pass time rounded up to the next whole number; with a
            // single cycle the interval is pinned to that minimum.
            Kinetic.Interval.RefreshRange(Math.Ceiling(val), 65535);
            if (Kinetic.NrCycles == 1)
                Kinetic.Interval.Value = Kinetic.Interval.Min;

        }
        /// <summary>
        /// Flymode enabled changed
        /// </summary>
        /// <param name="enabled">true if enabled</param>
        protected override void OnFlyModeChanged(bool enabled)
        {
            base.OnFlyModeChanged(enabled);

            // Enable the NrOfPulses in OTF mode since it is needed
            // for NearField apertures
            if (enabled)
            {
                this.NrOfPulses.ApplyAttribute(MethodAttributes.Mandatory);
            }
            else
            {
                this.NrOfPulses.RemoveAttribute(MethodAttributes.Mandatory);
            }
        }

    }
}
