/*
 * Sets up and runs a time-resolved fluorescence measurement whose wavelengths are set as filter
 * choices or as numeric excitation/emission ranges. Setting MeasType reads custom limit parameters
 * and builds the parameter list for monochromatic, multichromatic or area-scan mode, then
 * recomputes the pulse delay. GetCommands turns the LED, delay, integration and pulse settings
 * into one MEAS command string. WellPureTime feeds WellTime, RowTime and ColTime, and these drive
 * RecalcKineticInterval's minimum kinetic interval. Many members reach parameters by position, so
 * the order built in CreateParameters and CreateMultiChromParameters must match the index
 * properties.
 */
using System;
using Apex.Extensibility.Interfaces;
using Apex.Extensibility.Device;
using Apex.Extensibility.Layouts;
using Apex.Device.Filters;
using Apex.Device.Cartridges;


namespace Apex.Device.Methods
{
	public class TRFTunableMethodV2 : TunableMethodV2
	{
		/// <summary>
		/// Pulse period read from the custom "MaxPulseTime" parameter; RecalcPulseDelay gives
		/// PulseDelay whatever this period leaves after integration time and delay-to-measure.
		/// </summary>
		private double mMaxPulseTime;
		/// <summary>
		/// Extra pulses added to NrOfPulses when WellPureTime estimates the time per spot; defaults
		/// to 0.
		/// </summary>
		private int mLedCheckPulses;

		public TRFTunableMethodV2(string name, FluoroNG instr, Apex.Device.Cartridges.Cartridge[] dependingCartridges, string methodLabel)
			: base(name, instr, MeasureTypes.Monochromatic, new DetectionAreaV2(), dependingCartridges, methodLabel)
		{
			// Lifetime is both the current and the only available result type for this method.
			_currResType = _allResTypes = ResultTypes.LifeTime;
		}

		public override MeasureTypes MeasType
		{
			set
			{
				// The base setter runs before the switch below reads _CurrentType.
				base.MeasType = value;

				// Each GetCustomParameter call passes a default given as value, min, max, step.
				// For example Delay2MeasLimits defaults to 4E-4 within 0..1E-3 in steps of 1E-6.
				// Only the limit objects' Value, Min, Max and Step are copied into the real
				// parameters.
				MethodParameter pMaxPulseTime = GetCustomParameter("MaxPulseTime",
					new MethodParameter("MaxPulseTime", "MaxPulseTime", 7.94E-3, 7.94E-3, 7.94E-3, 1E-6));
				mMaxPulseTime = (double)pMaxPulseTime;
				MethodParameter pLedCheckPulses = GetCustomParameter("LedCheckPulses",
					new MethodParameter("LedCheckPulses", "LedCheckPulses", 0, 0, 0, 1));
				mLedCheckPulses = (int)pLedCheckPulses;
				MethodParameter pLedTimeLimits = GetCustomParameter("LedTimeLimits",
					new MethodParameter("LedTimeLimits", "", 5E-5, 5E-5, 5E-5, 1E-6));
				MethodParameter pDelay2MeasLimits = GetCustomParameter("Delay2MeasLimits",
					new MethodParameter("Delay2MeasLimits", "", 4E-4, 0, 1E-3, 1E-6));
				MethodParameter pIntTimeLimits = GetCustomParameter(IntTimeLimitsParamName,
					new MethodParameter(IntTimeLimitsParamName, "", 2E-3, 1E-5, 1E-2, 1E-6));
				MethodParameter pNumberOfPulsesLimits = GetCustomParameter("NumberOfPulsesLimits",
					new MethodParameter("NumberOfPulsesLimits", "", 20, 1, 1E6, 1));
				// Monochromatic shares its branch with default, so any unlisted type gets the
				// single-wavelength parameter layout.
				switch (_CurrentType)
				{
					case MeasureTypes.Monochromatic:
					default:
						CreateParameters(pLedTimeLimits, pNumberOfPulsesLimits, pDelay2MeasLimits, pIntTimeLimits);
						this._allmodes = ProcModes.All;
						_bCanKinetic = true;
						_bCanScan = true;
						break;

					case MeasureTypes.Multichromatic:
						CreateMultiChromParameters(pLedTimeLimits, pNumberOfPulsesLimits, pDelay2MeasLimits, pIntTimeLimits);
						this._allmodes = ProcModes.All;
						_bCanKinetic = true;
						// Unlike monochromatic, multichromatic allows scanning only when
						// IsScanAvailable says so.
						_bCanScan = IsScanAvailable();
						break;
					case MeasureTypes.AreaScan:
						// Area scan builds its list inline rather than through
						// CreateParametersList, and here the delay and integration times also
						// carry WriteMode.
						_params = new MethodParameter[]
				{
					new MethodParameter("ExMinWL", Nordanix.ResourceReader.Resources.Text.GetText("MethodExWLMin"), MinEx, 0, 1000, 1, MethodAttributes.RequiredAttention),
					new MethodParameter("ExMaxWL", Nordanix.ResourceReader.Resources.Text.GetText("MethodExWLMax"), MaxEx, 0, 1000, 1, MethodAttributes.RequiredAttention),
					new MethodParameter("EmMinWL", Nordanix.ResourceReader.Resources.Text.GetText("MethodEmWLMin"), MinEm, 0, 1000, 1, MethodAttributes.RequiredAttention),
					new MethodParameter("EmMaxWL", Nordanix.ResourceReader.Resources.Text.GetText("MethodEmWLMax"), MaxEm, 0, 1000, 1, MethodAttributes.RequiredAttention),
					new MethodParameter("FilterCarrier", Nordanix.ResourceReader.Resources.Text.GetText("FilterCarrier"), GetFilterCarrier(false),
						new string[] { GetFilterCarrier(true) }, MethodAttributes.ReadOnly | MethodAttributes.Hidden),
					ExStartWL,
					ExEndWL,
					EmStartWL,
					EmEndWL,
					new MethodParameter("LedTime", Nordanix.ResourceReader.Resources.Text.GetText("MethodLedTime"), pLedTimeLimits.Value, pLedTimeLimits.Min, pLedTimeLimits.Max, pLedTimeLimits.Step, MethodAttributes.WriteMode),
					new MethodParameter("NrOfPulses", Nordanix.ResourceReader.Resources.Text.GetText("MethodNrOfPulses"), pNumberOfPulsesLimits.Value, pNumberOfPulsesLimits.Min, pNumberOfPulsesLimits.Max, pNumberOfPulsesLimits.Step, MethodAttributes.WriteMode),
					new MethodParameter("PulseDelay", Nordanix.ResourceReader.Resources.Text.GetText("MethodPulseDelay"), 1E-5, 0, 1, 1E-6, MethodAttributes.RequiredAttention),
					new MethodParameter("Deley2MeasTime", Nordanix.ResourceReader.Resources.Text.GetText("MethodDeley2MeasTime"), pDelay2MeasLimits.Value, pDelay2MeasLimits.Min, pDelay2MeasLimits.Max, pDelay2MeasLimits.Step,
						new ParameterChangedEventHandler(RecalcPulseDelay), MethodAttributes.Recalculate | MethodAttributes.WriteMode ),
					new MethodParameter("IntegrationTime", Nordanix.ResourceReader.Resources.Text.GetText("MethodIntegrationTime"), pIntTimeLimits.Value, pIntTimeLimits.Min, pIntTimeLimits.Max, pIntTimeLimits.Step,
						new ParameterChangedEventHandler(RecalcPulseDelay), MethodAttributes.Recalculate | MethodAttributes.WriteMode ),
					ExWLIncrement,
					EmWLIncrement
				};
						// Runs after _params is replaced, so it acts on the new area-scan list.
						ExWLStartParam_OnChange();
						_allmodes = ProcModes.EndPoint | ProcModes.Kinetic;
						_bCanKinetic = false;
						_bCanScan = false;
						break;
				}
				// Runs after every branch so PulseDelay matches the new defaults: 7.94E-3 − 2E-3 −
				// 4E-4 = 5.54E-3.
				RecalcPulseDelay();
			}
		}

		/// <summary>
		/// Overriding this changes which custom parameter supplies the integration time limits.
		/// </summary>
		protected virtual string IntTimeLimitsParamName
		{
			get { return "IntegrationTimeLimits"; }
		}

		/// <summary>
		/// Builds index 0..7 as four excitation/emission pairs, 8 as the pair count and 9..13 as
		/// the timing parameters, matching the non-single branch of the index properties.
		/// </summary>
		private void CreateMultiChromParameters(MethodParameter ledTime, MethodParameter nrPulses, MethodParameter d2mTime, MethodParameter intTime)
		{
			this.CreateMultiChromExParameters();
			this.CreateMultiChromEmParameters();

			string[] legalEx, legalEm;
			GetLegalFilterParams(out legalEx, out legalEm);
			CreateParametersList(this.multiWLExcitationParams[0], this.multiWLEmissionParams[0],
				this.multiWLExcitationParams[1], this.multiWLEmissionParams[1],
				this.multiWLExcitationParams[2], this.multiWLEmissionParams[2],
				this.multiWLExcitationParams[3], this.multiWLEmissionParams[3],
				this.nrOfMultiWL,
				new MethodParameter("LedTime", Nordanix.ResourceReader.Resources.Text.GetText("MethodLedTime"), ledTime.Value, ledTime.Min, ledTime.Max, ledTime.Step),
				new MethodParameter("NrOfPulses", Nordanix.ResourceReader.Resources.Text.GetText("MethodNrOfPulses"), nrPulses.Value, nrPulses.Min, nrPulses.Max, nrPulses.Step),
				new MethodParameter("PulseDelay", Nordanix.ResourceReader.Resources.Text.GetText("MethodPulseDelay"), 1E-5, 0, 1, 1E-6, MethodAttributes.RequiredAttention),
				new MethodParameter("Deley2MeasTime", Nordanix.ResourceReader.Resources.Text.GetText("MethodDeley2MeasTime"), d2mTime.Value, d2mTime.Min, d2mTime.Max, d2mTime.Step,
					new ParameterChangedEventHandler(RecalcPulseDelay), MethodAttributes.Recalculate),
				new MethodParameter("IntegrationTime", Nordanix.ResourceReader.Resources.Text.GetText("MethodIntegrationTime"), intTime.Value, intTime.Min, intTime.Max, intTime.Step,
					new ParameterChangedEventHandler(RecalcPulseDelay), MethodAttributes.Recalculate));

			//set the excitation/emission filters for multiple ex-em mode
			ExWL_OnChange();
			// Each call narrows its pair's emission range to start above that pair's excitation
			// wavelength.
			ExWL2_OnChange();
			ExWL3_OnChange();
			ExWL4_OnChange();
		}

		/// <summary>
		/// When single, indices 0 and 1 hold the filters, so timing starts at 2. Otherwise the four
		/// pairs and the count take 0..8, so timing starts at 9.
		/// </summary>
		public MethodParameter LedTime { get { return IsSingle ? Parameters[2] : Parameters[9]; } }
		public MethodParameter NrOfPulses { get { return IsSingle ? Parameters[3] : Parameters[10]; } }
		public MethodParameter PulseDelay { get { return IsSingle ? Parameters[4] : Parameters[11]; } }
		public MethodParameter Deley2MeasTime { get { return IsSingle ? Parameters[5] : Parameters[12]; } }
		public MethodParameter IntegrationTime { get { return IsSingle ? Parameters[6] : Parameters[13]; } }

		public MethodParameter NrOfWavelengthPairs
		{ get { return IsMultichromatic ? Parameters[8] : null; } }

		/// <summary>
		/// Both branches produce the same seven-entry order: filters, LED time, pulses, pulse
		/// delay, delay-to-measure, integration. Without a custom filter set for this label,
		/// filters are string choices from the legal lists with an empty default. With one, they
		/// are numeric wavelengths within MinEx..MaxEx and MinEm..MaxEm.
		/// </summary>
		private void CreateParameters(MethodParameter ledTime, MethodParameter nrPulses, MethodParameter d2mTime, MethodParameter intTime)
		{
			if (!MethodProvider.IsCustomFilterSet(this.Label))
			{
				string[] legalEx, legalEm;
				GetLegalFilterParams(out legalEx, out legalEm);
				CreateParametersList(
					new MethodParameter("ExcitationFilter", Nordanix.ResourceReader.Resources.Text.GetText("MethodExcitationWL"), "", legalEx),
					new MethodParameter("EmissionFilter", Nordanix.ResourceReader.Resources.Text.GetText("MethodEmissionWL"), "", legalEm),
					new MethodParameter("LedTime", Nordanix.ResourceReader.Resources.Text.GetText("MethodLedTime"), ledTime.Value, ledTime.Min, ledTime.Max, ledTime.Step),
					new MethodParameter("NrOfPulses", Nordanix.ResourceReader.Resources.Text.GetText("MethodNrOfPulses"), nrPulses.Value, nrPulses.Min, nrPulses.Max,
						nrPulses.Step),
					new MethodParameter("PulseDelay", Nordanix.ResourceReader.Resources.Text.GetText("MethodPulseDelay"), 1E-5, 0, 1, 1E-6,
						MethodAttributes.RequiredAttention),
					new MethodParameter("Deley2MeasTime", Nordanix.ResourceReader.Resources.Text.GetText("MethodDeley2MeasTime"), d2mTime.Value, d2mTime.Min, d2mTime.Max, d2mTime.Step,
						new ParameterChangedEventHandler(RecalcPulseDelay), MethodAttributes.Recalculate),
					new MethodParameter("IntegrationTime", Nordanix.ResourceReader.Resources.Text.GetText("MethodIntegrationTime"), intTime.Value, intTime.Min, intTime.Max, intTime.Step,
						new ParameterChangedEventHandler(RecalcPulseDelay), MethodAttributes.Recalculate));
			}
			else
			{
				CreateParametersList(
					new MethodParameter("ExcitationFilter", Nordanix.ResourceReader.Resources.Text.GetText("MethodExcitationWL"),
						ExStartWL.Value, MinEx, MaxEx, 1, new ParameterChangedEventHandler(ExWL_OnChange), MethodAttributes.Recalculate),
					new MethodParameter("EmissionFilter", Nordanix.ResourceReader.Resources.Text.GetText("MethodEmissionWL"),
						EmStartWL.Value, MinEm, MaxEm, 1),
					new MethodParameter("LedTime", Nordanix.ResourceReader.Resources.Text.GetText("MethodLedTime"), ledTime.Value, ledTime.Min, ledTime.Max, ledTime.Step),
					new MethodParameter("NrOfPulses", Nordanix.ResourceReader.Resources.Text.GetText("MethodNrOfPulses"), nrPulses.Value, nrPulses.Min, nrPulses.Max,
						nrPulses.Step),
					new MethodParameter("PulseDelay", Nordanix.ResourceReader.Resources.Text.GetText("MethodPulseDelay"), 1E-5, 0, 1, 1E-6,
						MethodAttributes.RequiredAttention),
					new MethodParameter("Deley2MeasTime", Nordanix.ResourceReader.Resources.Text.GetText("MethodDeley2MeasTime"), d2mTime.Value, d2mTime.Min, d2mTime.Max, d2mTime.Step,
						new ParameterChangedEventHandler(RecalcPulseDelay), MethodAttributes.Recalculate),
					new MethodParameter("IntegrationTime", Nordanix.ResourceReader.Resources.Text.GetText("MethodIntegrationTime"), intTime.Value, intTime.Min, intTime.Max, intTime.Step,
						new ParameterChangedEventHandler(RecalcPulseDelay), MethodAttributes.Recalculate));
				// Sets the emission range from the starting excitation wavelength before any user
				// change triggers the handler.
				ExWL_OnChange();
			}
		}

		protected void ExWL_OnChange()
		{
			// Emission may range from excitation plus ExEmMinSpread up to MaxEm. For example,
			// excitation 340 with a spread of 20 gives 360..MaxEm.
			this.Parameters[1].RefreshRange((int)(this.Parameters[0]) + ExEmMinSpread, MaxEm);
		}

		protected void ExWL2_OnChange()
		{
			// Same rule for the second pair at indices 2/3. The third and fourth pairs use 4/5 and
			// 6/7, so these handlers only fit the multichromatic layout.
			this.Parameters[3].RefreshRange((int)(this.Parameters[2]) + ExEmMinSpread, MaxEm);
		}

		protected void ExWL3_OnChange()
		{
			this.Parameters[5].RefreshRange((int)(this.Parameters[4]) + ExEmMinSpread, MaxEm);
		}

		protected void ExWL4_OnChange()
		{
			this.Parameters[7].RefreshRange((int)(this.Parameters[6]) + ExEmMinSpread, MaxEm);
		}

		public override string[] GetCommands(int x, int y, int ordTempl, int ordKin)
		{
			// Each TranslateTime call overwrites iTimeMult, so the multiplier sent is the one
			// returned for IntegrationTime.
			int iLedTime, iPulseDelay, Delay2Meas, iIntegrTime, iTimeMult;
			Fluoro.TranslateTime((double)this.LedTime, out iLedTime, out iTimeMult);
			Fluoro.TranslateTime((double)this.PulseDelay, out iPulseDelay, out iTimeMult);
			Fluoro.TranslateTime((double)this.Deley2MeasTime, out Delay2Meas, out iTimeMult);
			Fluoro.TranslateTime((double)this.IntegrationTime, out iIntegrTime, out iTimeMult);
			// Field order after the intro: LED time, delay-to-measure, integration time,
			// multiplier, pulse count, pulse delay, a literal 0, then the common ending. {1}{2}{3}
			// are joined with no spaces, so separators must come from those strings.
			return new string[] { string.Format("MEAS {0} {1}{2}{3} {4} {5} {6} {7} {8} 0 {9}",
				this.MeasCommand, base.GetCommonCommandIntro(x, y),
 this.WLIncrementCommandPars , iLedTime, Delay2Meas, iIntegrTime,iTimeMult,  this.NrOfPulses.Value, iPulseDelay, base.GetCommonCommandEnd(x, y, ordTempl, ordKin)) };
		}

		protected string MeasCommand
		{
			// Wavelength scans use TRSCAN, every other measurement uses TR.
			get { return this.IsWavelengthScan ? "TRSCAN" : "TR"; }
		}

		public override MeasureTech MeasTech
		{
			get { return MeasureTech.TimeResolvedFluorescence; }
		}

		public override float InitTime
		{
			get
			{
				// Fixed initialisation estimate, independent of any parameter.
				return 20;
			}
		}

		public override float WellTime
		{
			get
			{
				double wt;
				// In a scan, each measured point costs overhead plus one spot's time plus tuning
				// time for the emission increment. Points in the protected area are excluded from
				// the ex×em grid.
				if (this.IsWavelengthScan)
					wt = (TuningOverheadTimePerPoint + WellPureTime +
					  FilterTuningTimePerNM * (double)base.EmissionIncrement) *
					  (this.EmissionPoints.Length * this.ExcitationPoints.Length - this.NrOfPointInProtectedArea);
				else
				{
					// Fixed 1.7 well window, then either one spot's time for multi-spot areas or
					// the whole kinetic run. For example, interval 10 over 5 cycles adds (10 +
					// 0.0187) × 5 = 50.0935, giving 51.7935.
					wt = 1.7; //well window
					if ((int)this._detectArea.X > 1)
					{
						wt += WellPureTime;
					}
					else
					{
						wt += ((double)this.Kinetic.Interval.Value + 0.0187) * (int)this.Kinetic.NrCycles.Value;
					}
				}
				return (float)wt;
			}
		}

		public override float RowTime
		{
			get
			{
				double rt;
				// Drive time depends on fly mode, plus one spot's time for each column in the
				// current format.
				if (!(bool)FlyMode)
					rt = this.RowDriveTime;
				else
					rt = this.OTFRowDriveTime;
				rt += WellPureTime * Apex.Extensibility.Layouts.Layout.GetCols(_CurrentFormat, _lay);
				return (float)rt;
			}
		}
		public override float ColTime
		{
			get
			{
				double ct;
				if (!(bool)FlyMode)
					ct = this.ColDriveTime;
				else
					ct = this.OTFColDriveTime;
				// Column counterpart of RowTime: each row of the format adds one spot's time.
				ct += WellPureTime * Apex.Extensibility.Layouts.Layout.GetRows(_CurrentFormat, _lay);
				return (float)ct;
			}
		}

		private double WellPureTime //time spent on a spot for one WL
		{
			get
			{
				double ledPC;
				if (!(bool)FlyMode)
				{
					// One pulse cycle is LED + pulse delay + delay-to-measure + integration. With
					// defaults: 5E-5 + 5.54E-3 + 4E-4 + 2E-3 = 7.99E-3; times 20 pulses plus 37 ms
					// gives about 0.197.
					ledPC = (double)this.LedTime + (double)this.PulseDelay + (double)this.Deley2MeasTime + (double)this.IntegrationTime;
					//inluding NrOfPulses check made by the instrument
					ledPC = ((int)NrOfPulses + mLedCheckPulses) * ledPC + 37e-03f;
					// Scales by X when X exceeds 1, otherwise by Y when Y exceeds 1, never by
					// both.
					if ((int)this._detectArea.X > 1)
						ledPC = (double)this._detectArea.X * ledPC;
					else if ((int)this._detectArea.Y > 1)
						ledPC = (double)this._detectArea.Y * ledPC;
				}
				else
				{
					// In fly mode the pulse settings are ignored; any detection area larger than
					// one spot doubles the on-the-fly time.
					ledPC = this.OTFWellTime;
					if ((int)this._detectArea.X * (int)this._detectArea.Y > 1)
						ledPC *= 2;
				}
				return ledPC;
			}
		}

		public override string[] NamesForValues
		{
			get
			{
				if (this.IsWavelengthScan)
				{
					// In scan mode ValuesPerWell is the ex×em product, so the array fits exactly.
					// Names run excitation-major, e.g. "Ex340nm/Em460nm" then "Ex340nm/Em470nm".
					var names = new string[this.ValuesPerWell];
					int i = 0;
					foreach (int exWL in this.ExcitationPoints)
					{
						foreach (int emWL in this.EmissionPoints)
						{
							names[i++] = "Ex" + exWL + "nm" + "/" + "Em" + emWL + "nm";
						}
					}
					return names;
				}
				else
					return base.NamesForValues;
			}
		}

		public override int ValuesPerWell
		{
			get
			{
				// A scan yields one value per grid point; multichromatic yields one per wavelength
				// pair.
				if (IsWavelengthScan)
				{
					return this.ExcitationPoints.Length * this.EmissionPoints.Length;
				}
				else if (IsMultichromatic)
				{
					return (int)NrOfWavelengthPairs;
				}
				else return base.ValuesPerWell;
			}
		}

		public override FilterMeasureTech FilterTech
		{
			get { return FilterMeasureTech.TimeResolved; }
		}


		protected void RecalcPulseDelay()
		{
			// Pulse delay fills the rest of the pulse period and is clamped at 0. For example,
			// integration 1E-2 plus delay 1E-3 exceeds 7.94E-3, so the result is 0. Rounding to 7
			// places strips floating-point noise.
			double pdel = this.mMaxPulseTime - (double)this.IntegrationTime - (double)(this.Deley2MeasTime);
			if (pdel < 0) pdel = 0;
			pdel = System.Math.Round(pdel, 7);
			this.PulseDelay.Value = pdel;
		}

		protected override void RecalcKineticInterval()
		{
			// Without a layout the row and column counts are unknown, so the range is left
			// unchanged.
			if (this._lay == null)
				return;
			double minCycleTime;
			int shkTime = 0;

			// Writes the method's shaking settings into the shared instrument shaker to read its
			// estimated time.
			if ((int)this.Shaking.Duration > 0)
			{
				_instr.Shaker.Type = this.Shaking.Type;
				_instr.Shaker.Intensity = (ShakeIntensity)this.Shaking.Intensity.Value;
				_instr.Shaker.Duration = (int)this.Shaking.Duration;
				shkTime = (int)_instr.Shaker.EstimTime;
			}
			switch (this.ProcessMode)
			{
				case ProcModes.Column:
					// Each extra wavelength pair repeats the cycle and adds 4. For example, 3
					// pairs give minCycleTime × 3 + 8.
					minCycleTime = this.ColTime * (this._lay.MaxCol - this._lay.MinCol + 1) + this.KineticAddCycleInitTime;
					if (this.IsMultichromatic)
						minCycleTime = minCycleTime * this.ValuesPerWell + (this.ValuesPerWell * 4 - 4);
					minCycleTime += shkTime;
					break;
				default:
					minCycleTime = this.RowTime * (this._lay.MaxRow - this._lay.MinRow + 1) + this.KineticAddCycleInitTime;
					if (this.IsMultichromatic)
						minCycleTime = minCycleTime * this.ValuesPerWell + (this.ValuesPerWell * 4 - 4);
					minCycleTime += shkTime;
					break;
				// Kinetic mode measures a single spot repeatedly, so only spot time counts and
				// shaking is not added.
				case ProcModes.Kinetic:
					minCycleTime = this.WellPureTime;
					if (this.IsMultichromatic)
						minCycleTime *= this.ValuesPerWell;
					break;
			}
			// The cap applies only when scanning; the range's upper bound is 65535 either way.
			if (this.IsScan && minCycleTime > 65535)
				minCycleTime = 65535;
			this.Kinetic.Interval.RefreshRange(System.Math.Ceiling(minCycleTime), 65535);

			// With a single cycle the interval has no effect, so it is pinned to the new minimum.
			if (this.Kinetic.NrCycles == 1) this.Kinetic.Interval.Value = this.Kinetic.Interval.Min;

		}

		protected override void OnFlyModeChanged(bool enabled)
		{
			base.OnFlyModeChanged(enabled);
			// While fly mode is on, WellPureTime uses OTFWellTime instead of the pulse count, and
			// NrOfPulses is locked read-only.
			if (enabled)
				NrOfPulses.ApplyAttribute(MethodAttributes.ReadOnly);
			else
				NrOfPulses.RemoveAttribute(MethodAttributes.ReadOnly);
		}
	}
}
