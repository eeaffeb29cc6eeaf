/*
 * Builds and times a luminescence measurement. The constructor decides whether attenuation is
 * supported, which is true only when the first cartridge is of Lumi type. It then sets formats,
 * result type and shaking, and subscribes to kinetic and detection-area changes. Setting MeasType
 * rebuilds the parameter list, and IntegrationTime, Attenuation and BaselineCorrection read that
 * list by fixed index. WellTime, RowTime and ColTime are built from WellPureTime and LedExtraTime.
 * RecalcKineticInterval uses them to set the minimum kinetic interval whenever the area or shaking
 * changes. GetCommands turns the current settings into one device command string.
 */
using System;
using static Nordanix.ResourceReader.Resources;
using Apex.Extensibility.Interfaces;
using Apex.Extensibility.Device;
using Apex.Extensibility.Layouts;
using Apex.Device.Cartridges;
using Apex.Device.Filters;
using Apex.Device.Methods;

namespace Apex.Device.Methods
{
	public class LumiMethodV2 : DetectionMethodV2
	{
		private bool _supportAttenuation;

		private double loopCountOverhead = 0.000131;
		private double preMeasTime = 0.01196;

		/// <summary>
		/// The kinetic cycle maximum is read from the first cartridge's "KineticCycleMaximum"
		/// custom parameter, with -1 as the default.
		/// </summary>
		public LumiMethodV2(string Name, FluoroNG instr, Cartridge[] dependingCartridges, string methodLabel) : base(Name, instr, MeasureTypes.Lumi, new Kinetic(1, (int)dependingCartridges[0].GetCustomParameterMaximum("KineticCycleMaximum", -1), 14, 65535), null, dependingCartridges, methodLabel)
		{
			_detectArea = new DetectionAreaV2(28, 28, this);
			if (dependCarts != null && dependCarts[0] != null && dependCarts[0].Type == CartridgeType.Lumi)
			{
				_supportAttenuation = true;
			}
			else
			{
				_supportAttenuation = false;
			}
			// Assigning MeasType runs the overriding setter, which builds the parameter list; it
			// must follow the _supportAttenuation assignment because the setter branches on it.
			this.MeasType = MeasureTypes.Lumi;
			if (dependCarts != null && dependCarts[0] != null && dependCarts[0].Alias != "LUM")
			{
				// The P1536FL format stays allowed only when the first cartridge's alias is "LUM".
				_AllFormats &= ~PlateFormats.P1536FL;
			}
			_AllFormats |= PlateFormats.Petri;
			// RLU is both the only allowed result type and the current one.
			_currResType = (_allResTypes = ResultTypes.RLU);
			_bCanShake = true;
			_Shaking = new ShakeMethod(0, instr, ShkParam_OnChange);
			this.Kinetic.KineticChanged += Kinetic_KineticChanged;
			this.DetectionArea.AreaChanged += DetectionArea_AreaChanged;
		}

		public override string[] GetCommands(int x, int y, int ordTempl, int ordKin)
		{
			int nTimerDevider;
			int nTimerConstant;
			// Converts the integration time into the divider and constant that are placed in the
			// command.
			Fluoro.TranslateTime(IntegrationTime, out nTimerDevider, out nTimerConstant);
			// Field order after the common intro: baseline flag, 0, timer divider, timer constant,
			// two zeros, attenuation flag, then the common ending.
			return new string[]{"MEAS LUM " +
				GetCommonCommandIntro(x, y) + " "
				+ (BaselineCorrection ? "1 " : "0 ")
				+ "0 " + nTimerDevider.ToString() + " " + nTimerConstant.ToString() + " 0 0 " // in Lum, speed must set ot 0; since the device driver is low-lv, it can't tell, whether we are doing "every Q well" (we would like to use speed=0) or "normal detection" (where speed must be set to a positive value)
				+ (Attenuation ? "0 " : "1 ")  // "1" in command means "attenuated"... "0" - "non-attenuated"
				+ GetCommonCommandEnd(x, y, ordTempl, ordKin) };
		}

		public bool Attenuation
		{
			get
			{
				// Without attenuation support this returns true without reading Parameters[2],
				// which does not exist in the two-entry parameter list.
				return (!_supportAttenuation) || (bool) Parameters[2];
			}
		}

		public bool BaselineCorrection
		{
			get
			{
				// Parameters[6] is read only when attenuation is supported, and a hidden baseline
				// parameter counts as off.
				return (_supportAttenuation && !Parameters[6].Hidden && (bool) Parameters[6]);
			}
		}

		public override MeasureTypes MeasType
		{
			set
			{
				base.MeasType = value;
				string[] fluoWavelengths;
				string[] nulls;
				GetLegalFilterParams(out nulls, out fluoWavelengths);
				// Custom parameters override the default timing constants used by LedExtraTime;
				// when they are absent, the defaults are kept.
				MethodParameter custPar = GetCustomParameter("LoopCountOverhead", null);
				if (custPar != null)
				{
					loopCountOverhead = (double) custPar;
				}
				custPar = GetCustomParameter("PreMeasTime", null);
				if (custPar != null)
				{
					preMeasTime = (double)custPar;
				}
				MeasureTypes previousType = _CurrentType;
				if (_supportAttenuation)
				{
					custPar = GetCustomParameter("BaselineCorrection", null);
					// Baseline correction is freely editable only when the "BaselineCorrection"
					// custom parameter is true; otherwise it gets OnlyConstRange.
					MethodAttributes baseLinCorrAttrb = ((custPar != null && true.Equals(custPar.Value)) ? MethodAttributes.Normal : MethodAttributes.OnlyConstRange);
					MethodParameter ParameterBaselineCorr = new MethodParameter("BaselineCorrection",Text.GetText("MethodBaselineCorrectionDescr"), false, new object[] {true, false}, baseLinCorrAttrb);
					// The array order fixes the indices used elsewhere: IntegrationTime is 1,
					// Attenuation is 2 and BaselineCorrection is 6, so inserting an entry shifts
					// them.
					_params = new MethodParameter[] {new MethodParameter("EmissionFilter",Text.GetText("MethodEmissionWL"), fluoWavelengths[0], fluoWavelengths),
						new MethodParameter("IntegrationTime",Text.GetText("MethodIntegrationTime"), 0.14, 0.01, 100, 0.000001),
						new MethodParameter("Attenuation",Text.GetText("MethodAttenuationDescr"), false, new object[] {true, false}),
						new MethodParameter("FilterCarrier", Text.GetText("FilterCarrier"), GetFilterCarrier(false),
							new object[] {GetFilterCarrier(true)}, MethodAttributes.OnlyConstRange | MethodAttributes.SkipInMethodNames),
						new MethodParameter("FlyMode", Text.GetText("MethodFlyModeDescr"), false, new object[] {true, false},
							FlyModeParam_OnChange, MethodAttributes.SkipInExcel),
						new MethodParameter("FlyModeOptimized", Text.GetText("MethodFlyModeOptimizedDescr"), "Performance",
							new object[] {"Performance", "Speed"}, FlyModeOptimParam_OnChange, MethodAttributes.OnlyConstRange),
						ParameterBaselineCorr
					};
				}
				else
				{
					// Cartridges without attenuation support get only the emission filter and the
					// integration time.
					CreateParametersList(new MethodParameter[] { new MethodParameter("EmissionFilter",Text.GetText("MethodEmissionWL"), fluoWavelengths[0], fluoWavelengths),
						new MethodParameter("IntegrationTime", Text.GetText("MethodIntegrationTime"), 0.14, 0.01, 100, 0.000001) });
				}

				_allmodes = ProcModes.EndPoint | ProcModes.Profile | ProcModes.RunToRun;
				_bCanKinetic = true;
				_bCanScan = IsScanAvailable();
			}
		}

		public override ProcModes ProcessMode
		{
			set
			{
				base.ProcessMode = value;
				if (value == ProcModes.RunToRun)
				{
					// Shaking is offered in every process mode except RunToRun.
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
				_bCanScan = IsScanAvailable();
				// When scanning is unavailable, the detection area collapses to a single 1×1
				// point.
				if (!_bCanScan)
				{
					_detectArea.X.Value = 1;
					_detectArea.Y.Value = 1;
				}
			}
		}


		public override MeasureTech MeasTech
		{
			get
			{
				return MeasureTech.Luminescence;
			}
		}


		public override int ValuesPerWell
		{
			get
			{
				return 1;
			}
		}


		public override float InitTime
		{
			get
			{
				return 20;
			}
		}

		public override float WellTime
		{
			get
			{
				// Base of 1.7 s. With a wider area, one well's pure time is added. Otherwise a
				// kinetic cost is added per cycle, e.g. interval 1, 3 cycles, LedExtraTime 0.02506
				// gives 1.7 + 3×1.04376 ≈ 4.83.
				double ret = 1.7;

				if ((int) _detectArea.X > 1)
				{
					ret += this.WellPureTime;
				}
				else
				{
					ret += (((double) Kinetic.Interval.Value) + 0.0187 + this.LedExtraTime) * (int) Kinetic.NrCycles.Value;
				}
				return (float) ret;
			}
		}

		public override float RowTime
		{
			get
			{
				double ret;

				if ((bool) FlyMode == false)
				{
					ret = RowDriveTime;
				}
				else
				{
					ret = OTFRowDriveTime;
				}
				// Drive time for one row plus the pure well time multiplied by the column count of
				// the current format.
				ret += this.WellPureTime * Layout.GetCols(_CurrentFormat, _lay);
				return (float) ret;
			}
		}

		public override float ColTime
		{
			get
			{
				double ret;

				if ((bool) FlyMode == false)
				{
					ret = ColDriveTime;
				}
				else
				{
					ret = OTFColDriveTime;
				}
				ret += this.WellPureTime * Layout.GetRows(_CurrentFormat, _lay);
				return (float) ret;
			}
		}


		private double WellPureTime
		{
			get
			{
				// Without fly mode, each area point costs integration time plus LED overhead plus
				// 0.037 s. For example, 0.14 s integration and X=3 gives 3×(0.14+0.02506+0.037) ≈
				// 0.606. With fly mode, a fixed OTF well time is used and doubled for any
				// multi-point area.
				double ret = IntegrationTime;
				if ((bool) FlyMode == false)
				{
					ret += this.LedExtraTime;
					if ((int) _detectArea.X > 1)
					{
						ret = (double) _detectArea.X * (ret + 0.037);
					}
					else if ((int)_detectArea.Y > 1)
                    {
						ret = (double) _detectArea.Y * (ret + 0.037);
                    }
				}
				else
				{
					ret = OTFWellTime;
					if ((int)_detectArea.X * (int)_detectArea.Y > 1)
					{
						ret *= 2;
					}
				}
				return ret;
			}
		}

		private double LedExtraTime
		{
			get
			{
				// The integration time is truncated to whole milliseconds and capped at 100 for
				// the loop term. For example, 0.14 s gives 100×0.000131 + 0.01196 = 0.02506 with
				// the default constants.
				int intTimeMiliSec = (int) (IntegrationTime / 0.001);
				if (intTimeMiliSec >= 100)
				{
					return 100 * loopCountOverhead + preMeasTime;
				}
				else
				{
					return intTimeMiliSec * loopCountOverhead + preMeasTime;
				}
			}
		}

		public override FilterMeasureTech FilterTech
		{
			get
			{
				return FilterMeasureTech.Luminescence;
			}
		}

		protected override void RecalcKineticInterval()
		{
			// Nothing can be calculated before a layout is assigned.
			if (_lay == null)
				return;

			const int Tolerance = 2;
			int shakerTime = 0;

			if ((int) Shaking.Duration > 0)
			{
				// The instrument's shaker is configured from this method's settings so that its
				// estimated time can be read; this overwrites the shaker's current values.
				_instr.Shaker.Type = Shaking.Type;
				_instr.Shaker.Intensity = (ShakeIntensity) Shaking.Intensity.Value;
				_instr.Shaker.Duration = (int) Shaking.Duration;
				shakerTime = (int) _instr.Shaker.EstimTime;
			}

			double RequiredInterval;
			switch (ProcessMode)
			{
				case ProcModes.EndPoint:
				case ProcModes.Scan:
				default:
					// The interval must cover every row of the layout plus a 2 s tolerance and the
					// shaking time. For example, RowTime 2.3 over 8 rows gives 20.4, which is
					// later raised to 21.
					RequiredInterval = RowTime * (_lay.MaxRow - _lay.MinRow + 1) + Tolerance + shakerTime;
					break;
				case ProcModes.Profile:
					RequiredInterval = ColTime * (_lay.MaxCol - _lay.MinCol + 1) + Tolerance + shakerTime;
					break;
				case ProcModes.RunToRun:
					// In RunToRun the interval is the integration time, but never less than the
					// fast-kinetic minimum.
					if (this.IntegrationTime < Fluoro.FastKineticMinInterval)
						RequiredInterval = Fluoro.FastKineticMinInterval;
					else
						RequiredInterval = this.IntegrationTime;
					break;
			}

			if (IsScan && RequiredInterval > 65535)
				RequiredInterval = 65535;

			// For fast kinetic measurement, no rounding is needed.

			if (ProcessMode == ProcModes.RunToRun)
				Kinetic.Interval.RefreshRange(RequiredInterval, 65535);
			else
				Kinetic.Interval.RefreshRange(Math.Ceiling((double) RequiredInterval), 65535);

			// With a single cycle, the interval is pinned to its new minimum.
			if ((int) Kinetic.NrCycles == 1)
				Kinetic.Interval.Value = Kinetic.Interval.Min;
		}

		private void DetectionArea_AreaChanged(object sender, EventArgs e)
		{
			RecalcKineticInterval();
		}

		protected void ShkParam_OnChange()
		{
			RecalcKineticInterval();
		}

		private void Kinetic_KineticChanged(object sender, EventArgs e)
		{
			// Scan availability depends on the cycle count, so it is rechecked on every kinetic
			// change.
			_bCanScan = IsScanAvailable();
		}

		private double IntegrationTime
		{
			get
			{
				return (double) Parameters[1].Value;
			}
		}


		protected bool IsScanAvailable()
		{
			// Scanning is refused for multi-cycle kinetics, when there is no instrument, and for
			// 1536 plates on an instrument without Z transport.
			if ((int) _Kinetic.NrCycles > 1)
				return false;
			if (_instr == null)
				return false;
			if (!((Fluoro) _instr).HasZTrasport && _CurrentFormat == PlateFormats.P1536)
				return false;
			return true;
		}


		protected override void OnFlyModeChanged(bool enabled)
		{
			base.OnFlyModeChanged(enabled);
			// In fly mode the integration time is locked to OnlyConstRange, and the lock is
			// removed when fly mode is turned off.
			if (enabled)
				Parameters[1].ApplyAttribute(MethodAttributes.OnlyConstRange);
			else
				Parameters[1].RemoveAttribute(MethodAttributes.OnlyConstRange);
		}
	}
}
