/*
 * Defines a dual-emission, time-resolved fluorescence detection method that builds one "MEAS
 * TRDOUBLE" instrument command per well and estimates measurement times. Setting MeasType builds a
 * ten-entry parameter list, reading limits from custom parameters with built-in fallbacks, and
 * caches maxPulseTime and ledCheckPulses. RecalcPulseDelay keeps the read-only pulse delay equal
 * to whatever remains of maxPulseTime after the two delay/integration pairs. WellPureTime combines
 * the per-pulse timings and feeds WellTime, RowTime, ColTime and RecalcKineticInterval. Shaking
 * edits and fly-mode changes reach this class through callbacks, and the positional parameter
 * accessors rely on the list order fixed in the MeasType setter.
 */
using System;
using System.Linq;
using System.Xml;
using System.Text;
using Apex.Device.Cartridges;
using Apex.Extensibility.Device;
using Apex.Remoting;
using GALRARIX.Nfc.Common;
using GALRARIX.Nfc.Operation;
using Apex.Extensibility.Interfaces;
using Apex.Device.Filters;
using Apex.Extensibility.Layouts;
using static Nordanix.ResourceReader.Resources;

namespace Apex.Device.Methods
{
	public class TRFDualMethodV2 : DetectionMethodV2
	{
		/// <summary>
		/// Pulse period ceiling in seconds, read from the MaxPulseTime custom parameter in the
		/// MeasType setter (default 7.94 ms); RecalcPulseDelay subtracts the timing parameters from
		/// it.
		/// </summary>
		private double maxPulseTime;
		/// <summary>
		/// Extra pulses added to NrOfPulses when WellPureTime estimates duration; defaults to 0
		/// when LedCheckPulses is not configured.
		/// </summary>
		private int ledCheckPulses;

		//--------Constructor from a config--------------------------------------------
		/// <summary>
		/// Initializes a new instance of the <see cref="TRFDualMethodV2"/> class without depending cartridges.
		/// </summary>
		/// <param name="name">Name of this instance.</param>
		/// <param name="instr">Instrument object.</param>
		public TRFDualMethodV2(string name, FluoroNG instr) : this(name, instr, null, "")
		{

		}

		//--------Constructor from a config--------------------------------------------
        /// <summary>
        /// Initializes a new instance of the <see cref="TRFDualMethodV2"/> class.
        /// </summary>
        /// <param name="name">Name of this instance.</param>
        /// <param name="instr">Instrument object.</param>
        /// <param name="dependingCartridges"></param>
        /// <param name="methodLabel"></param>
        public TRFDualMethodV2(string name, FluoroNG instr, Cartridge[] dependingCartridges, string methodLabel)
			: base(name, instr, MeasureTypes.Fluorescence, new
			Kinetic(1, dependingCartridges == null ? -1 : (int)dependingCartridges[0].GetCustomParameterMaximum("KineticCycleMaximum",-1), 0, 65535),
				new DetectionAreaV2(), dependingCartridges, methodLabel)
		{
			// Assigning MeasType runs the overriding setter below, which builds the parameter
			// list; the indexed accessors and RecalcPulseDelay only work after this assignment.
			_AllTypes = MeasureTypes.Time;
			MeasType = MeasureTypes.Time;
			_currResType = _allResTypes = ResultTypes.RFU;
			// Bitwise OR keeps every format the base class allowed and adds the 32-well plate
			// format.
			_AllFormats = _AllFormats | PlateFormats.Mp32;

			_bCanShake = true;
			// Any change to a shaking parameter calls ShkParam_OnChange, which re-derives the
			// kinetic interval.
			_Shaking = new ShakeMethod(0, instr, new ParameterChangedEventHandler(ShkParam_OnChange));
		}

		//---------------------------------------------------------------------------
		/// <summary>
		/// Can be used to set the current measurement type.
		/// </summary>
		/// <value>The type of the measurements that will be done when calling the method CreateCommands.</value>
		public override MeasureTypes MeasType
		{
			set
			{
				base.MeasType = value;

				string[] ledTimesPosValues;
				string[] delay2MeasPosValues;
				string[] integrationTimePosValues;

				// Each GetCustomParameter call yields the configured limits or the given fallback;
				// the fallback arguments are read back as Value, Min, Max and Step, so this LED
				// time defaults to 50 µs with min and max both pinned at 50 µs.
				MethodParameter ledTimeLimits = GetCustomParameter("LedTimeLimits",
					new MethodParameter("LedTimeLimits", "", 0.000050, 50E-6, 50E-6, 0.000001));

                MethodParameter Deley2MeasTimeValuesLimits = GetCustomParameter("Delay2MeasLimits",
                    new MethodParameter("Delay2MeasLimits", "", 0.0001, 0.0, 0.001, 0.000001));
                
                MethodParameter Deley2MeasTime2ValuesLimits = GetCustomParameter("Delay2Meas2Limits",
                    new MethodParameter("Delay2Meas2Limits", "", 0.00014, 0.000127, 0.001, 0.000001));

                MethodParameter IntegrationTimeLimits = GetCustomParameter("IntegrationTimeLimits",
					new MethodParameter("IntegrationTimeLimits", "", 0.00001, 0.00001, 0.01, 0.000001));
                
                MethodParameter IntegrationTime2Limits = GetCustomParameter("IntegrationTime2Limits",
                    new MethodParameter("IntegrationTime2Limits", "", 0.00075, 0.00001, 0.01, 0.000001));

				MethodParameter numOfPulsesLimits = GetCustomParameter("NumberOfPulsesLimits",
					new MethodParameter("NumberOfPulsesLimits", "", 50, 1E0, 1E6, 1E0));

				// Fallback has value, min and max all equal to 7.94 ms, so without configuration
				// the pulse period is fixed.
				MethodParameter maxPulseTimee = GetCustomParameter("MaxPulseTime",
					new MethodParameter("MaxPulseTime", "MaxPulseTime", 0.00794, 0.00794, 0.00794, 0.000001));
				maxPulseTime = (double)maxPulseTimee;

				// The same local is reused to read LedCheckPulses; the fallback of 0 means no
				// extra pulses are counted.
				maxPulseTimee = GetCustomParameter("LedCheckPulses", new MethodParameter("LedCheckPulses", "LedCheckPulses",0,0.0,0.0,1));
				ledCheckPulses = (int)maxPulseTimee;

				// Each returned array supplies the choices for one of the first three parameters,
				// and its first element becomes that parameter's default.
				GetLegalFilterParams(out ledTimesPosValues, out delay2MeasPosValues, out integrationTimePosValues);

				// The position of each entry here is what the accessors below index (3 LedTime
				// through 9 IntegrationTime2), so reordering or inserting entries means updating
				// them. The four delay/integration entries register RecalcPulseDelay so any edit
				// refreshes the read-only PulseDelay.
				CreateParametersList(new MethodParameter("ExcitationFilter", Text.GetText("MethodExcitationFilter"), ledTimesPosValues[0],
					ledTimesPosValues),
					new MethodParameter("EmissionFilter1", Text.GetText("MethodEmissionWL"), delay2MeasPosValues[0], delay2MeasPosValues),
                    new MethodParameter("EmissionFilter2", Text.GetText("MethodEmissionWL2"), integrationTimePosValues[0], integrationTimePosValues),
					new MethodParameter("LedTime", Text.GetText("MethodLedTime"), ledTimeLimits.Value, ledTimeLimits.Min, ledTimeLimits.Max, ledTimeLimits.Step),
					new MethodParameter("NrOfPulses", Text.GetText("MethodNrOfPulses"), numOfPulsesLimits.Value, numOfPulsesLimits.Min, numOfPulsesLimits.Max, numOfPulsesLimits.Step),
					new MethodParameter("PulseDelay", Text.GetText("MethodPulseDelay"), 0.00001, 0.0, 1.0, 0.000001, MethodAttributes.ReadOnly),
					new MethodParameter("Deley2MeasTime1", Text.GetText("MethodDeley2MeasTime1"), Deley2MeasTimeValuesLimits.Value, Deley2MeasTimeValuesLimits.Min, Deley2MeasTimeValuesLimits.Max, Deley2MeasTimeValuesLimits.Step, new ParameterChangedEventHandler(RecalcPulseDelay), MethodAttributes.IsEditableInAdvanced),
					new MethodParameter("IntegrationTime1", Text.GetText("MethodIntegrationTime1"), IntegrationTimeLimits.Value, IntegrationTimeLimits.Min, IntegrationTimeLimits.Max, IntegrationTimeLimits.Step, new ParameterChangedEventHandler(RecalcPulseDelay), MethodAttributes.IsEditableInAdvanced),
                    new MethodParameter("Deley2MeasTime2", Text.GetText("MethodDeley2MeasTime2"), Deley2MeasTime2ValuesLimits.Value, Deley2MeasTime2ValuesLimits.Min, Deley2MeasTime2ValuesLimits.Max, Deley2MeasTime2ValuesLimits.Step, new ParameterChangedEventHandler(RecalcPulseDelay), MethodAttributes.IsEditableInAdvanced),
                    new MethodParameter("IntegrationTime2", Text.GetText("MethodIntegrationTime2"), IntegrationTime2Limits.Value, IntegrationTime2Limits.Min, IntegrationTime2Limits.Max, IntegrationTime2Limits.Step, new ParameterChangedEventHandler(RecalcPulseDelay), MethodAttributes.IsEditableInAdvanced));

                // Net result is that kinetic measurement is allowed and scanning is not.
                _allmodes = ProcModes.All;
				_bCanKinetic = false;
				_bCanKinetic = true;
				_bCanScan = false;
				// Seeds PulseDelay from the defaults: 0.00794 - 0.00001 - 0.0001 - 0.00075 -
				// 0.00014 = 0.00694 s.
				RecalcPulseDelay();
			}
		}

		//---------------------------------------------------------------------------
		#region method parameters cast
		// !! Make sure to add \ update those proeprties if you add new parameters to the method parameters !!
        protected MethodParameter LedTime
        {
            // Index matches the order given to CreateParametersList in the MeasType setter.
            get { return this.Parameters[3]; }
        }
        protected MethodParameter NrOfPulses
        {
            get { return this.Parameters[4]; }
        }
        protected MethodParameter PulseDelay
        {
            get { return this.Parameters[5]; }
        }
        protected MethodParameter Deley2MeasTime
        {
            get { return this.Parameters[6]; }
        }
        protected MethodParameter IntegrationTime
        {
            get { return this.Parameters[7]; }
        }
        protected MethodParameter Deley2MeasTime2
        {
            get { return this.Parameters[8]; }
        }
        protected MethodParameter IntegrationTime2
        {
            get { return this.Parameters[9]; }
        }

        #endregion

        //---------------------------------------------------------------------------
        /// <summary>
        /// Creates the commands for a certain measurement
        /// </summary>
        /// <param name="x">position (column) in layout</param>
        /// <param name="y">position (row) in layout</param>
        /// <param name="ordTempl">ordinal number of the measurement in the template/series</param>
        /// <param name="ordKin">ordinal number of the measurement in the kinetic progress</param>
        /// <returns>the commands for the measurement</returns>
        public override string[] GetCommands(int x, int y, int ordTempl, int ordKin)
		{
			int timeDe2Meas, timeDe2Meas2;
			int pulseDelay;
			int ledTime;
			int integrationTime, integrationTime2;
			int unit;
			// TranslateTime turns seconds into an integer count and a unit code; unit is
			// overwritten by each call, so the command carries the unit from the last call, for
			// IntegrationTime2.
			Fluoro.TranslateTime((double)LedTime, out ledTime, out unit);
			Fluoro.TranslateTime((double)PulseDelay, out pulseDelay, out unit);
			Fluoro.TranslateTime((double)Deley2MeasTime, out timeDe2Meas, out unit);
			Fluoro.TranslateTime((double)IntegrationTime, out integrationTime, out unit);
            Fluoro.TranslateTime((double)Deley2MeasTime2, out timeDe2Meas2, out unit);
            Fluoro.TranslateTime((double)IntegrationTime2, out integrationTime2, out unit);
            StringBuilder sb = new StringBuilder();

            // Field order after the common intro: LED time, delay 1, integration 1, delay 2,
            // integration 2, unit, pulse count, pulse delay, a literal 0, then the common ending.
            sb.AppendFormat("MEAS TRDOUBLE {0} {1} {2} {3} {4} {5} {6} {7} {8} 0 {9}", this.GetCommonCommandIntro(x, y),
                                                                                               ledTime,
                                                                                               timeDe2Meas,
                                                                                               integrationTime,
                                                                                               timeDe2Meas2,
                                                                                               integrationTime2,
                                                                                               unit,
                                                                                               NrOfPulses.Value,
                                                                                               pulseDelay,
                                                                                               this.GetCommonCommandEnd(x, y, ordTempl, ordKin)
                                                                                               );

            // The whole measurement is a single command, returned as a one-element array.
            string[] retVal = {sb.ToString()};
			return retVal;
		}

		//---------------------------------------------------------------------------
		/// <summary>
		/// Can be used to get the measurement technology for the current method.
		/// </summary>
		/// <value>The sharing attribute of the detection.</value>
		public override MeasureTech MeasTech
		{
			get
			{
				return MeasureTech.TimeResolvedFluorescenceDual;
			}
		}

		//---------------------------------------------------------------------------
		/// <summary>
		/// Calculates the estimated initialisation time of a plate or a well layout
		/// </summary>
		public override float InitTime
		{
			get
			{
				// Fixed estimate of 20 seconds, independent of layout or parameters.
				float retVal = 20.0f;
				return retVal;
			}
		}

		//---------------------------------------------------------------------------
		/// <summary>
		/// Calculates the estimated time for measuring one well
		/// </summary>
		public override float WellTime
		{
			get
			{
                // ShakingDriveTime and InitTime will not be added here as they are not well-
                // relevant, but cycle och row/col-relevant. In order to avoid dublications,
                // they will be considered when row/col-estimations are done.

                double cycleEndTime = 0.0187;
                // Base of 1.7 s; when the detection area spans more than one X position the pure
                // well time is added, otherwise the full kinetic run, e.g. interval 10 s and 3
                // cycles gives 1.7 + (10 + 0.0187) * 3 = 31.7561 s.
                double wellTime = 1.7;
                if ((int)_detectArea.X > 1)
                    wellTime += this.WellPureTime;
                else
                    wellTime += ((double)this.Kinetic.Interval.Value + cycleEndTime) * (int)this.Kinetic.NrCycles.Value;

                return (float)wellTime;
			}
		}

		//---------------------------------------------------------------------------
		/// <summary>
		/// Calculates the estimated time for measuring one row
		/// </summary>
		public override float RowTime
		{
			get
			{
                double rowTime;
                // Fly mode switches to the on-the-fly drive time for moving along a row.
                if ((bool)FlyMode == false)
                    rowTime = RowDriveTime;
                else
                    rowTime = OTFRowDriveTime;

                // Adds one pure well time per column of the current format and layout, e.g. 12
                // columns at 0.4365 s add 5.238 s.
                rowTime += (double)this.WellPureTime * Layout.GetCols(this._CurrentFormat, this._lay);
                return (float)rowTime;
			}
		}

		//---------------------------------------------------------------------------
		/// <summary>
		/// Calculates the estimated time for measuring one col
		/// </summary>
		public override float ColTime
		{
			get
			{
                double colTime;
                // Fly mode switches to the on-the-fly drive time for moving along a column.
                if ((bool)FlyMode == false)
                    colTime = ColDriveTime;
                else
                    colTime = OTFColDriveTime;

                // Adds one pure well time per row of the current format and layout.
                colTime += (double)this.WellPureTime * Layout.GetRows(this._CurrentFormat, this._lay);
                return (float)colTime;
			}
		}

        //---------------------------------------------------------------------------
        private double WellPureTime
        {
            get
            {
                double wellPureTime;
                if ((bool)FlyMode == false)
                {
                    // Per-pulse time is the sum of all six timing parameters; because PulseDelay
                    // fills maxPulseTime, this equals maxPulseTime + LedTime whenever the delay is
                    // not clamped, e.g. 0.00794 + 0.00005 = 0.00799 s.
                    wellPureTime = (double)this.LedTime + (double)this.PulseDelay + (double)this.Deley2MeasTime + (double)this.IntegrationTime + (double)this.Deley2MeasTime2 + (double)this.IntegrationTime2;
                    // With 50 pulses and no check pulses: 50 * 0.00799 + 0.037 = 0.4365 s. The
                    // 0.037 s is a fixed per-well addition.
                    wellPureTime = ((int)this.NrOfPulses + ledCheckPulses) * wellPureTime + 0.037;

                    // A multi-point detection area multiplies the time by its X count, or by its Y
                    // count when only Y exceeds one.
                    if ((int)_detectArea.X > 1)
                        wellPureTime = (double)_detectArea.X * wellPureTime;
                    else if ((int)_detectArea.Y > 1)
                        wellPureTime = (double)_detectArea.Y * wellPureTime;
                }
                else
                    wellPureTime = this.OTFDualWellTime;

                return wellPureTime;
            }
        }

        //---------------------------------------------------------------------------
        //  Read the OTF Flash WellTime from FlashOTF Xml node. 
        protected double OTFDualWellTime
        {
            get
            {
                // Looks up a key such as "OTFDual" + the FlyModeOptimized value + "WellTime" +
                // current plate format; when that parameter is not configured the estimate falls
                // back to 1 second.
                MethodParameter otfWellTime = GetCustomParameter($"OTFDual{(this.FlyModeOptimized.Value).ToString()}WellTime{this._CurrentFormat}", null);
                return (otfWellTime != null) ? (double)otfWellTime : 1.000000;
            }
        }

        //---------------------------------------------------------------------------
        /// <summary>
        /// Calculates the additional delay time created by extra LED stabilisation that
        /// is perfomed when interval is more than 7.5 ms
        /// </summary>
        private double LedExtraTime
        {
            get
            {
                // Counts whole 7.5 ms steps in IntegrationTime and charges 0.7 ms per step, e.g.
                // 0.01 s gives 1 step = 0.0007 s; below 7.5 ms the count is 0 and the minimum of
                // 0.0007 s is returned instead.
                double extraTime = (int)((double)this.IntegrationTime / 0.0075) * 0.0007;
                if (extraTime > 0)
                    return extraTime;
                else
                    return 0.0007;
            }
        }

		#region fltech
		//---------------------------------------------------------------------------
		public override FilterMeasureTech FilterTech
		{
			get { return FilterMeasureTech.TimeResolved; }
		}
		#endregion fltech

		#region shaking
		//---------------------------------------------------------------------------
		protected void ShkParam_OnChange()
		{
			this.RecalcKineticInterval();
		}

        //---------------------------------------------------------------------------
        public override double KineticAddCycleInitTime
        {
            // Single-PMT instruments get 10 s of extra start-up per kinetic cycle, others 2 s.
            get { return this.IsSinglePmtInstrument ? 10.0f : 2.0f; }
        }

        //---------------------------------------------------------------------------
        private bool IsSinglePmtInstrument
        {
            get
            {
                // Only the EMax and EMaxPlus families count as single-PMT.
                return (this._instr.Config.InstrumentIdentity.Family == InstrumentFamily.EMax ||
                        this._instr.Config.InstrumentIdentity.Family == InstrumentFamily.EMaxPlus)
                    ? true
                    : false;
            }
        }

		//---------------------------------------------------------------------------
		/// <summary>
		/// Calculate the new cycle interval from the estimated measurement and pipetting times.
		/// </summary>
		protected override void RecalcKineticInterval()
		{
			// Row and column counts come from _lay, so nothing can be estimated until it is set.
			if (this._lay == null)  // the first setting of the min/max intervals occures before the layout position is set; return thrn
				return;

            int shakeTime = 0;
            // The shaker on the instrument object is configured with this method's settings so its
            // EstimTime can be read; this changes the instrument's shaker settings as a side
            // effect.
            if ((int)this.Shaking.Duration > 0)
            {
                _instr.Shaker.Type = this.Shaking.Type;
                _instr.Shaker.Intensity = (ShakeIntensity)this.Shaking.Intensity.Value;
                _instr.Shaker.Duration = (int)this.Shaking.Duration;
                shakeTime = (int)_instr.Shaker.EstimTime;
            }

            // A single-PMT instrument reading two values per well needs two passes, doubling the
            // time; ValuesPerWell is 2 here, so this is 2 on EMax-family instruments.
            double cyclesPerWell = this.IsSinglePmtInstrument && ValuesPerWell > 1 ? 2 : 1;

			double time;
			switch (this.ProcessMode)
			{
				case ProcModes.Row:
					// Per-cycle time is ColTime times passes times the number of columns in the
					// layout span, e.g. columns 1 to 12 give 12, plus shaking and cycle start-up
					// time.
					time = this.ColTime * cyclesPerWell * (this._lay.MaxCol - this._lay.MinCol + 1) + shakeTime + KineticAddCycleInitTime;
					break;
				case ProcModes.Well:
					// Well mode uses only the pure well time, without shaking or cycle start-up.
					time =  this.WellPureTime;
					break;
				default:
					// Default for every other mode: RowTime times passes times the rows in the
					// layout span, plus shaking and start-up.
					time = this.RowTime * cyclesPerWell * (this._lay.MaxRow - this._lay.MinRow + 1) + shakeTime + KineticAddCycleInitTime;
					break;
			}

            // Limit calculation due to scan or well speed ratio.
            if (this.IsScan && time > 65535.0)
                time = 65535.0;

            // The minimum interval is the estimate rounded up to whole seconds (37.2 becomes 38);
            // the maximum stays 65535.
            this.Kinetic.Interval.RefreshRange(Math.Ceiling(time), 65535.0);

			// With a single cycle the interval has no effect on spacing, so it is pinned to the
			// new minimum.
			if (this.Kinetic.NrCycles == 1)
                this.Kinetic.Interval.Value = this.Kinetic.Interval.Min;
		}
		#endregion shaking

		//---------------------------------------------------------------------------
		protected void RecalcPulseDelay()
		{
			// Pulse delay is whatever remains of the pulse period after both delay/integration
			// pairs, e.g. 0.00694 s with the defaults.
			double pDelay = maxPulseTime - (double)this.IntegrationTime -  (double)this.Deley2MeasTime - (double)this.IntegrationTime2 - (double)this.Deley2MeasTime2;

			// Settings longer than the period clamp the delay to zero rather than going negative.
			if (pDelay < 0)
				pDelay = 0.0;

			// round to 7 digits -> lowest resolution to 100 ns
			var pDelay7Digit = Math.Round(pDelay, 7);

			this.PulseDelay.Value = pDelay7Digit;
		}

		//---------------------------------------------------------------------------
		/// <summary>
		/// This method is called after the flymode was changed on instrGui.
		/// </summary>
		/// <param name="enabled">Whether the flymode is enabled.</param>
		protected override void OnFlyModeChanged(bool enabled)
		{
			// Pulse count is locked while fly mode is on, where WellPureTime uses the configured
			// OTF well time and ignores it, and unlocked again when fly mode ends.
			base.OnFlyModeChanged(enabled);

			if (enabled)
			{
				NrOfPulses.ApplyAttribute(MethodAttributes.ReadOnly);
			}
			else
			{
                NrOfPulses.RemoveAttribute(MethodAttributes.ReadOnly);
			}
		}

        //---------------------------------------------------------------------------
        public override string[] NamesForValues
        {
            // Labels for the two values come from the parameters at indices 1 and 2, in the order
            // the values are reported.
            get { return new string[] { GetEmWLValueName(this.Parameters[1]), GetEmWLValueName(this.Parameters[2]) }; }
        }

        //---------------------------------------------------------------------------
        public override int ValuesPerWell
        {
            // Two values per well; RecalcKineticInterval uses this to decide whether single-PMT
            // instruments need a second pass.
            get { return 2; }
        }



    }
}
