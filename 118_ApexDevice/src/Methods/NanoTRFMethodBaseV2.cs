/*
 * Supplies the shared behaviour of the time-resolved fluorescence methods for a FluoroNG
 * instrument. Setting MeasType builds the ordered parameter list, seven entries for Fluorescence
 * or ten for TI, with limits read from custom parameters. The protected properties then read
 * timing values from that list by position, so MeasType must be set before they are used. Those
 * values feed the MEAS NANOTR command and the time estimates, which RecalcKineticInterval turns
 * into the lower bound of the kinetic interval. Fly mode switches the estimates to stored
 * per-format times and caps the pulse count.
 */
using System;
using static Nordanix.ResourceReader.Resources;

using Apex.Device.Cartridges;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;

namespace Apex.Device.Methods
{
	public abstract class NanoTRFMethodBaseV2 : DetectionMethodV2
	{
		/// <summary>
		/// Pulse-count cap applied when fly mode is switched on. It is read in the MeasType setter
		/// and is 30000 by default.
		/// </summary>
		int mNrPulsesOtf;
		/// <summary>
		/// Extra pulses added to NrOfPulses in WellPureTime. It is read in the MeasType setter and
		/// is 0 by default.
		/// </summary>
		int mLedCheckPulses;
		#region Konstuktor
		protected NanoTRFMethodBaseV2(string name,FluoroNG instr):this(name,instr,null,string.Empty) { }
		/// <summary>
		/// dependingCartridges[0] is read when building the Kinetic; the shorter constructor passes
		/// null, which leaves the cycle maximum at its default.
		/// </summary>
		protected NanoTRFMethodBaseV2(string name,FluoroNG instr,Cartridge[] dependingCartridges,string methodLabel)
			:base(name, instr, MeasureTypes.Fluorescence,new Kinetic(1,dependingCartridges == null ? -1 : (int)dependingCartridges[0].GetCustomParameterMaximum("KineticCycleMaximum",-1),
																0,65535),new DetectionAreaV2(), dependingCartridges, methodLabel)
		{
			_currResType = _allResTypes = ResultTypes.RLU;
			// Adds bd384w to the formats allowed by the base. The shake method recalculates the
			// kinetic interval whenever one of its parameters changes.
			_AllFormats |= PlateFormats.bd384w;
			_bCanShake = true;
			_Shaking = new ShakeMethod(0, instr, new ParameterChangedEventHandler(ShkParam_OnChange));
		}
		#endregion
		public override MeasureTypes MeasType
		{
			set
			{
				// The base setter runs first. The switch below selects on _CurrentType, and any
				// type other than the two handled leaves the parameter list unchanged.
				base.MeasType = value;
				string[] legalEx, legalEm1, legalEm2;

				// Each limit comes from the custom parameter of that name or from the given
				// default (value, min, max, step). LedTimeLimits defaults to 5e-05 for value, min
				// and max, so the LED time stays fixed unless a custom parameter widens it.
				MethodParameter pulseTimeLimits = GetCustomParameter("LedTimeLimits", new MethodParameter(@"LedTimeLimits", @"",5e-05, 5e-05, 5e-05,1e-06));
				MethodParameter d2mTimeLimits = GetCustomParameter("Delay2MeasLimits", new MethodParameter(@"Delay2MeasLimits", @"", 100e-06, 0e-3, 1e-3,1e-6));
				MethodParameter d2m2TimeLimits = GetCustomParameter("Delay2Meas2Limits", new MethodParameter(@"Delay2Meas2Limits", @"", 140e-06, 127e-6, 1e-3,1e-6));
				MethodParameter itimeLimits = GetCustomParameter("IntegrationTimeLimits", new MethodParameter(@"IntegrationTimeLimits", @"", 10e-06, 10e-06, 10e-3,1e-6));
				MethodParameter i2timeLimits = GetCustomParameter("IntegrationTime2Limits", new MethodParameter(@"IntegrationTime2Limits", @"", 750e-06, 10e-06, 10e-3,1e-6));
				MethodParameter nrOfPulsesLimits = GetCustomParameter("NumberOfPulsesLimits", new MethodParameter(@"NumberOfPulsesLimits", @"", 50, 1, 1e6, 1));
				MethodParameter pulseDelayLimits = GetCustomParameter("PulseDelayLimits", new MethodParameter(@"PulseDelayLimits", @"PulseDelayLimits", 10e-9, 10e-9, 10e-6, 1e-9));
				MethodParameter ledCheckPulses = GetCustomParameter("LedCheckPulses", new MethodParameter(@"LedCheckPulses", @"LedCheckPulses",0,0,0,1));
				mLedCheckPulses = (int)ledCheckPulses;
				mNrPulsesOtf = (int)GetCustomParameter("NumberOfPulsesOTF", new MethodParameter(@"NumberOfPulsesOTF", @"", 30000, 30000, 30000, 1));

				switch(_CurrentType)
				{
					// Fluorescence order is: 0 excitation filter, 1 emission filter, 2 LedTime, 3
					// NrOfPulses, 4 PulseDelay, 5 Deley2MeasTime, 6 IntegrationTime. Each filter
					// starts at its first legal entry, so each legal list needs at least one item.
					case MeasureTypes.Fluorescence:			GetLegalFilterParams(out legalEx, out legalEm1);
													CreateParametersList(new MethodParameter[]{
																					new MethodParameter(@"ExcitationFilter",Text.GetText(@"MethodExcitationFilter"),legalEx[0],legalEx),
																					new MethodParameter(@"EmissionFilter1",Text.GetText(@"MethodEmissionWL"),legalEm1[0],legalEm1),
																					new MethodParameter(@"LedTime",Text.GetText(@"MethodLedTime"),pulseTimeLimits.Value, pulseTimeLimits.Min, pulseTimeLimits.Max, pulseTimeLimits.Step),
																					new MethodParameter(@"NrOfPulses",Text.GetText(@"MethodNrOfPulses"),nrOfPulsesLimits.Value, nrOfPulsesLimits.Min, nrOfPulsesLimits.Max, nrOfPulsesLimits.Step),
																					new MethodParameter(@"PulseDelay",Text.GetText(@"MethodPulseDelay"),pulseDelayLimits.Value, pulseDelayLimits.Min, pulseDelayLimits.Max, pulseDelayLimits.Step),
																					new MethodParameter(@"Deley2MeasTime",Text.GetText(@"MethodDeley2MeasTime"),d2mTimeLimits.Value, d2mTimeLimits.Min, d2mTimeLimits.Max, d2mTimeLimits.Step),
																					new MethodParameter(@"IntegrationTime",Text.GetText(@"MethodIntegrationTime"),itimeLimits.Value, itimeLimits.Min, itimeLimits.Max, itimeLimits.Step),
																				});
													_allmodes = ProcModes.Row | ProcModes.Column | ProcModes.Well;
													_bCanKinetic = true;
													_bCanScan = false;
													break;
					// TI inserts EmissionFilter2 at position 2, shifting the timing entries up one
					// place, and appends the second window at 8 and 9.
					case MeasureTypes.TI: 			GetLegalFilterParams(out legalEx, out legalEm1, out legalEm2);
													CreateParametersList(new MethodParameter[]{
																					new MethodParameter(@"ExcitationFilter",Text.GetText(@"MethodExcitationFilter"),legalEx[0],legalEx),
																					new MethodParameter(@"EmissionFilter1",Text.GetText(@"MethodEmissionWL"),legalEm1[0],legalEm1),
																					new MethodParameter(@"EmissionFilter2",Text.GetText(@"MethodEmissionWL2"),legalEm2[0],legalEm2),
																					new MethodParameter(@"LedTime",Text.GetText(@"MethodLedTime"),pulseTimeLimits.Value, pulseTimeLimits.Min, pulseTimeLimits.Max, pulseTimeLimits.Step),
																					new MethodParameter(@"NrOfPulses",Text.GetText(@"MethodNrOfPulses"),nrOfPulsesLimits.Value, nrOfPulsesLimits.Min, nrOfPulsesLimits.Max, nrOfPulsesLimits.Step),
																					new MethodParameter(@"PulseDelay",Text.GetText(@"MethodPulseDelay"),pulseDelayLimits.Value, pulseDelayLimits.Min, pulseDelayLimits.Max, pulseDelayLimits.Step),
																					new MethodParameter(@"Deley2MeasTime1",Text.GetText(@"MethodDeley2MeasTime1"),d2mTimeLimits.Value, d2mTimeLimits.Min, d2mTimeLimits.Max, d2mTimeLimits.Step),
																					new MethodParameter(@"IntegrationTime1",Text.GetText(@"MethodIntegrationTime1"),itimeLimits.Value, itimeLimits.Min, itimeLimits.Max, itimeLimits.Step),
																					new MethodParameter(@"Deley2MeasTime2",Text.GetText(@"MethodDeley2MeasTime2"),d2m2TimeLimits.Value, d2m2TimeLimits.Min, d2m2TimeLimits.Max, d2m2TimeLimits.Step),
																					new MethodParameter(@"IntegrationTime2",Text.GetText(@"MethodIntegrationTime2"),i2timeLimits.Value, i2timeLimits.Min, i2timeLimits.Max, i2timeLimits.Step),
																				});
													_allmodes = ProcModes.Row | ProcModes.Column | ProcModes.Well;
													_bCanKinetic = true;
													_bCanScan = false;
													break;
				}
			}
		}

		/// <summary>
		/// These properties pick a position by testing the Fluorescence flag. Clear means the TI
		/// layout and set means the Fluorescence layout; for example, LedTime is 3 under TI and 2
		/// under Fluorescence.
		/// </summary>
		protected MethodParameter LedTime
		{
			get {return (MeasType & MeasureTypes.Fluorescence) == 0 ? Parameters[3] : Parameters[2];}
		}

		protected MethodParameter NrOfPulses
		{
			get {return (MeasType & MeasureTypes.Fluorescence) == 0 ? Parameters[4] : Parameters[3];}
		}
		protected MethodParameter PulseDelay
		{
			get { return (MeasType & MeasureTypes.Fluorescence) == 0 ? Parameters[5] : Parameters[4]; }
		}
		protected MethodParameter Deley2MeasTime
		{
			get { return (MeasType & MeasureTypes.Fluorescence) == 0 ? Parameters[6] : Parameters[5]; }
		}
		protected MethodParameter IntegrationTime
		{
			get { return (MeasType & MeasureTypes.Fluorescence) == 0 ? Parameters[7] : Parameters[6];}
		}
		protected MethodParameter Deley2MeasTime2
		{
			// When the Fluorescence flag is set there is no second window. A new zero-valued
			// parameter is returned, which adds nothing to the timing sums.
			get { return (MeasType & MeasureTypes.Fluorescence) == 0 ? Parameters[8] : new MethodParameter(string.Empty, string.Empty, 0, 0.0, 0.0, 0.0); }
		}
		protected MethodParameter IntegrationTime2
		{
			get { return (MeasType & MeasureTypes.Fluorescence) == 0 ? Parameters[9] : new MethodParameter(string.Empty, string.Empty, 0, 0.0, 0.0, 0.0); }
		}

        /// <summary>
        /// Switches fly mode off, then replaces each known timing or pulse value with its
        /// optimisation custom parameter, clamped to that entry's limits. A failure on one entry is
        /// traced and the loop continues. The parameters argument appears only in the trace
        /// message.
        /// </summary>
        public override void SetLWOptimizationParams ( string parameters )
		{
			FlyMode.Value = false;

			foreach(MethodParameter p in Parameters)
			{
				// Getting Min max params
				try
				{
					MethodParameter optItem = null;
					switch(p.Name)
					{
						case "LedTime":
							optItem = GetCustomParameter("LedTimeOpt", new MethodParameter(@"LedTimeOpt", @"",5e-08, 10e-9, 10e-06,1e-08));
							break;
						case "PulseDelay":
							optItem = GetCustomParameter("PulseDelayOpt", new MethodParameter(@"PulseDelayOpt", @"",10e-9, 10e-9, 10e-06,1e-09));
							break;
						case "Deley2MeasTime":
						case "Deley2MeasTime1":
							optItem = GetCustomParameter("Delay2MeasOpt", new MethodParameter(@"Delay2MeasOpt", @"",500e-9, 10e-9, 10e-06,1e-7));
							break;
						case "IntegrationTime":
						case "IntegrationTime1":
							optItem = GetCustomParameter("IntegrationTimeOpt", new MethodParameter(@"IntegrationTimeOpt", @"",1e-06, 10e-9, 10e-06,1e-06));
							break;
						case "Deley2MeasTime2":
							optItem = GetCustomParameter("Delay2Meas2Opt", new MethodParameter(@"Delay2Meas2Opt", @"",40e-09, 10e-9, 10e-06,1e-08));
							break;
						case "IntegrationTime2":
							optItem = GetCustomParameter("IntegrationTime2Opt", new MethodParameter(@"IntegrationTime2Opt", @"",2e-07, 1e-07, 10e-06,1e-07));
							break;
						case "NrOfPulses":
							optItem = GetCustomParameter("NumberOfPulsesOpt", new MethodParameter(@"NumberOfPulsesOpt", @"",30000, 10, 650000, 1));
							break;
					}
					if(optItem != null)
					{
						AssingParameterValueOrLimit(optItem, p);
					}
				}  
				catch(Exception e)
				{
					System.Diagnostics.Trace.WriteLine(@"NanoTRFMethodV2:SetLWOptimizationParams: Cannot Set Optimized Parameter: " + parameters + @" " + e.Message);
				}
			}
		}

		/// <summary>
		/// Clamps newVal into [Min, Max], rewriting newVal itself, before assigning. With the
		/// defaults, LedTimeOpt 5e-08 is below LedTime's min of 5e-05, so LedTime becomes 5e-05.
		/// </summary>
		private static void AssingParameterValueOrLimit(MethodParameter newVal, MethodParameter assignTo)
		{
			if ( (double)newVal < assignTo.Min )
				newVal.Value = assignTo.Min;
			if ( (double)newVal > assignTo.Max )
				newVal.Value = assignTo.Max;
			assignTo.Value = newVal.Value;
		}

		#region Implementierung Imethod
		/// <summary>
		/// {0} is the intro and {1} to {3} are LED time, delay and integration. {4} holds both
		/// second-window values, {5} a fixed 0, {6} the pulse count and {7} the pulse delay, then a
		/// literal 0 and {8} the end part.
		/// </summary>
		public override string[] GetCommands(int x, int y, int ordTempl,int ordKin)
		{
			return new string[]{
								string.Format("MEAS NANOTR {0} {1} {2} {3} {4} {5} {6} {7} 0 {8}",
							GetCommonCommandIntro(x,y),
							TranslateTime((double)LedTime),
							TranslateTime((double)Deley2MeasTime),
							TranslateTime((double)IntegrationTime),
							SecondWindowTimingParams,
							0,
							NrOfPulses.Value,
							TranslateTime((double)PulseDelay),
							GetCommonCommandEnd(x,y,ordTempl,ordKin)
							)
							};
		}

		public override float InitTime
		{
			get { return 20.0f; }
		}

        /// <summary>
        /// Starts from 1.7. When _detectArea.X exceeds 1, the pure well time is added; otherwise
        /// the kinetic run is: interval 2 with 3 cycles gives 1.7 + 2.0187 × 3 = 7.7561.
        /// </summary>
        public override float WellTime
		{
			get
			{
				double tEst = 1.7;
				if((int)_detectArea.X > 1)
					tEst += WellPureTime;
				else 
                    tEst += ((double)this.Kinetic.Interval.Value + 18.7e-3) * (int)this.Kinetic.NrCycles.Value;
				return (float)tEst;
			}
		}
		
        /// <summary>
        /// Drive time for the current fly mode plus one pure well time per layout column. ColTime
        /// does the same with rows.
        /// </summary>
        public override float RowTime
		{
			get
			{
				double tEst;
				if(!(bool)FlyMode)
					tEst = RowDriveTime;
				else
					tEst = OTFRowDriveTime;
				tEst += WellPureTime*Apex.Extensibility.Layouts.Layout.GetCols(_CurrentFormat,_lay);
				return (float)tEst;
			}
		}

        public override float ColTime
		{
			get
			{
				double tEst;
				if(!(bool)FlyMode)
					tEst = ColDriveTime;
				else
					tEst = OTFColDriveTime;
				tEst += WellPureTime*Apex.Extensibility.Layouts.Layout.GetRows(_CurrentFormat,_lay);
				return (float)tEst;
			}
		}
		/// <summary>
		/// Without fly mode, the six times are summed and multiplied by the pulses plus LED-check
		/// pulses. Fluorescence defaults give (50e-6 + 10e-9 + 100e-6 + 10e-6) × 50 = 8.0005e-3.
		/// </summary>
		private double WellPureTime
		{
			get
			{
				double tEst;
				if(!(bool)FlyMode)
				{
					tEst = (double)(double)LedTime + (double)(double)PulseDelay + (double)(double)Deley2MeasTime + 
						(double)(double)IntegrationTime + (double)(double)Deley2MeasTime2 + (double)(double)IntegrationTime2;
					tEst = ((int)NrOfPulses + mLedCheckPulses) *tEst;
				}
				else
					tEst = OTFDualWellTime;
				return tEst;
			}
		}
        protected double OTFDualWellTime
		{
			get
			{
				// The name is built from FlyModeOptimized's value and the current format. If no
				// such parameter exists, 1.0 is used.
				MethodParameter wellTime = GetCustomParameter(string.Format("OTFDual{0}WellTime{1}",this.FlyModeOptimized.Value.ToString(),_CurrentFormat),null);
                if ( wellTime != null )
                    return (double)(double)wellTime;
                else
				    return 1.0d;
			}
		}
		public override Apex.Device.Filters.FilterMeasureTech FilterTech {get {return Apex.Device.Filters.FilterMeasureTech.TimeResolved;}}
		#endregion
		#region Shaker
		protected void ShkParam_OnChange()
		{
			RecalcKineticInterval();
		}
		/// <summary>
		/// Does nothing until a layout exists. A positive shake duration is copied to the
		/// instrument shaker to read its time estimate. Column and row modes multiply the line time
		/// by the layout's column or row count and add the shake time; Well mode uses one pure well
		/// time. The rounded-up result becomes the interval minimum, e.g. 12.3 gives 13, and a
		/// single-cycle run is set to it.
		/// </summary>
		protected override void RecalcKineticInterval()
		{
			if(_lay == null)
				return;
			int shakeDuration = 0;
			if((int)Shaking.Duration > 0)
			{
				_instr.Shaker.Type = Shaking.Type;
				_instr.Shaker.Intensity = (ShakeIntensity)Shaking.Intensity.Value;
				_instr.Shaker.Duration = (int)Shaking.Duration;
				shakeDuration = (int)(this._instr.Shaker.EstimTime);
			}
			double indexTime;
			switch(this.ProcessMode)
			{
				case ProcModes.Column:
					indexTime = this.ColTime*(_lay.MaxCol - _lay.MinCol + 1) + shakeDuration;break;
				case ProcModes.Well:
					indexTime = this.WellPureTime;break;
				default:
					indexTime = this.RowTime*(_lay.MaxRow - _lay.MinRow + 1) + shakeDuration;break;
			}
			// Only scans are capped at 65535, the interval maximum.
			if(IsScan && indexTime > 65535)
				indexTime = 65535;
			// check if max kinetic interval is large enough:
			this.Kinetic.Interval.RefreshRange(Math.Ceiling(indexTime),65535.0);
			if(this.Kinetic.NrCycles == 1)
				this.Kinetic.Interval.Value = Kinetic.Interval.Min;
		}
		#endregion
		protected override void OnFlyModeChanged(bool enabled)
		{
			base.OnFlyModeChanged(enabled);
			// Enabling caps the pulse count at mNrPulsesOtf and makes it read-only. Disabling only
			// removes the lock and keeps the capped value.
			if(enabled)
			{
				if((int)NrOfPulses > mNrPulsesOtf)
					NrOfPulses.Value = mNrPulsesOtf;
				NrOfPulses.ApplyAttribute(MethodAttributes.ReadOnly);
			}
			else
				NrOfPulses.RemoveAttribute(MethodAttributes.ReadOnly);
		}
        public override string [] NamesForValues
		{
			get
			{
				// With the TI flag, the names come from entries 1 and 2, the two emission filters,
				// matching the two values per well below.
				if((MeasType & MeasureTypes.TI) == 0)
					return base.NamesForValues;
				else
					return new string [] { GetEmWLValueName(Parameters[1]), GetEmWLValueName(Parameters[2]) } ;

			}
		}
        public override int ValuesPerWell
		{
			get
			{
				if((MeasType & MeasureTypes.TI) == 0)
					return 1;
				else
					return 2;
			}
		}
		/// <summary>
		/// Fills {4} of the command with the second delay and integration time, separated by a
		/// space.
		/// </summary>
		private string SecondWindowTimingParams
		{
			get { return string.Format("{0} {1}", TranslateTime((double)Deley2MeasTime2), TranslateTime((double)IntegrationTime2)); }
		}
	}
}
