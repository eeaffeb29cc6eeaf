/*
 * Describes a measurement with one excitation and two emission wavelengths on a tunable
 * instrument, reported as fluorescence polarization, in either a single-type layout or a
 * multichromatic layout. Assigning MeasType builds the list for the current type and then appends
 * the bandwidth pair through LmbParameterList. IntegrationTime, NrOfWavelengthPairs and the
 * bandwidth properties read parameters at fixed positions, so they depend on those layouts. The
 * timing properties feed the minimum kinetic interval set by RecalcKineticInterval.
 */
using static Nordanix.ResourceReader.Resources;
using Apex.Device.Cartridges;
using Apex.Device.Filters;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using Apex.Extensibility.Layouts;
using System;

namespace Apex.Device.Methods
{
    public class FretTunableMethodLmb : TunableMethodLmb
    {
        /// <summary>
        /// Only formats bandwidth indexes into the filter command, a call that keeps no state; the
        /// list itself is rebuilt with a fresh instance in MeasType.
        /// </summary>
        protected LmbParameterList mLmbParameterList = new LmbParameterList();

        public FretTunableMethodLmb(string name, FluoroNG instr, Cartridge[] dependingCartridges, string methodLabel) : base(name, instr, dependingCartridges, methodLabel)
        {
            // Only FP and multichromatic are offered; assigning MeasType then runs the override
            // below and builds the FP list.
            _AllTypes = MeasureTypes.FP | MeasureTypes.Multichromatic;

            MeasType = MeasureTypes.FP;
        }

        /// <summary>
        /// One MEAS line built from the translated integration time and the base command helpers.
        /// It differs from the polarization method's line only in the field after speed, which is 0
        /// here.
        /// </summary>
        public override string[] GetCommands(int x, int y, int ordTempl, int ordKin)
        {
            int iTime, speedFromTFS;

            Fluoro.TranslateTime(IntegrationTime, out iTime, out speedFromTFS);

            var commands = new[] {
                string.Format("MEAS {0} {1}{2}0 0 {3} {4} 0 0 0 {5}", MeasCommand, GetCommonCommandIntro(x, y), WLIncrementCommandPars, iTime, speedFromTFS, GetCommonCommandEnd(x, y, ordTempl, ordKin))
            };

            return commands;
        }

        public override MeasureTech MeasTech
        {
            get { return MeasureTech.FluorescencePolarization; }
        }

        /// <summary>
        /// Sends 3, the excitation, first emission and second emission values, then the excitation
        /// bandwidth index plus one and the emission bandwidth index.
        /// </summary>
        protected override string CommandFilterParameters
        {
            get
            {
                return
                    mLmbParameterList.AddBandwithParametersToFiltersCommand(string.Format("3 {0} {1} {2}",
                        Parameters[0].Value,
                        Parameters[1].Value, Parameters[2].Value), this, this);
            }
        }

        protected string MeasCommand
        {
            get { return IsWavelengthScan ? "FISCAN" : "FICONST"; }
        }

        /// <summary>
        /// FP gets the three-wavelength list and multichromatic the dual-emission list. Any other
        /// type keeps the base list, and the bandwidth pair is appended in every case.
        /// </summary>
        public override MeasureTypes MeasType
        {
            set
            {
                base.MeasType = value;

                _allmodes = ProcModes.EndPoint | ProcModes.FastKinetic | ProcModes.Kinetic;
                _bCanKinetic = true;
                _bCanScan = IsScanAvailable();

                switch (_CurrentType)
                {
                    case MeasureTypes.FP:
                        CreateParameters();
                        break;
                    case MeasureTypes.Multichromatic:
                        {
                            var specificParams = GetMultichromDualEmParameters(
                                new MethodParameter("IntegrationTime", "", 0.14, 0.01, 100, 0.000001));
                            CreateParametersList(specificParams);
                            break;
                        }
                }
                _params = new LmbParameterList().CreateParametersList(this);
            }
        }

        /// <summary>
        /// All three wavelengths are tunable from their minimum. Only excitation has a change
        /// handler, and it runs once here so both emission ranges start bounded.
        /// </summary>
        private void CreateParameters()
        {
            CreateParametersList(new MethodParameter("ExcitationFilter", Text.GetText("MethodExcitationWL"), MinEx, MinEx, MaxEx, 1, ExWL_OnChange, MethodAttributes.Tunable),
                new MethodParameter("EmissionFilter", Text.GetText("MethodEmissionWL"), MinEm, MinEm, MaxEm, 1, MethodAttributes.Tunable),
                new MethodParameter("EmissionFilter2", Text.GetText("MethodEmissionWL2"), MinEm, MinEm, MaxEm, 1, MethodAttributes.Tunable),
                new MethodParameter("IntegrationTime", Text.GetText("MethodIntegrationTime"), 0.14, 0.01, 100, 0.000001));

            ExWL_OnChange();
        }

        /// <summary>
        /// Both emission channels get the same floor, excitation truncated to int plus
        /// ExEmMinSpread, and MaxEm as ceiling.
        /// </summary>
        protected void ExWL_OnChange()
        {
            Parameters[1].RefreshRange(((int)Parameters[0]) + ExEmMinSpread, MaxEm);
            Parameters[2].RefreshRange(((int)Parameters[0]) + ExEmMinSpread, MaxEm);
        }

        /// <summary>
        /// Reads by position: index 3 in the single layout and 13 otherwise, so reordering either
        /// list changes what commands, timing and fly mode read.
        /// </summary>
        public MethodParameter IntegrationTime { get { return IsSingle ? Parameters[3] : Parameters[13]; } }
        public override MethodParameter NrOfWavelengthPairs
        {
            get { return IsMultichromatic ? Parameters[12] : null; }
        }

        /// <summary>
        /// Non-scan wells cost 1.7 plus either WellPureTime for a multi-point X area or each
        /// cycle's interval plus 0.0187 and LedExtraTime. The result, scan branch included, is
        /// multiplied by ValuesPerWell: 2 pairs at 3.0 each give 6.0.
        /// </summary>
        public override float WellTime
        {
            get
            {
                double wellTime;
                if (IsWavelengthScan)
                {
                    wellTime = (TuningOverheadTimePerPoint + IntegrationTime + FilterTuningTimePerNM * EmissionIncrement) * (EmissionPoints.Length * ExcitationPoints.Length - NrOfPointInProtectedArea);
                }
                else
                {
                    wellTime = 1.7;
                    if (_detectArea.X > 1)
                        wellTime += WellPureTime;
                    else
                        wellTime += ((double)Kinetic.Interval.Value + 0.0187 + LedExtraTime) * (int)Kinetic.NrCycles.Value;
                }
                return (float)wellTime * ValuesPerWell;
            }
        }

        /// <summary>
        /// Drive time for a row (or its on-the-fly value in FlyMode) plus WellPureTime per layout
        /// column, times ValuesPerWell; ColTime uses the row count instead.
        /// </summary>
        public override float RowTime
        {
            get
            {
                var rowTime = FlyMode ? OTFRowDriveTime : RowDriveTime;
                rowTime += WellPureTime * Layout.GetCols(_CurrentFormat, _lay);
                return (float)rowTime * ValuesPerWell;
            }
        }

        public override float ColTime
        {
            get
            {
                var colTime = FlyMode ? OTFColDriveTime : ColDriveTime;
                colTime += WellPureTime * Layout.GetRows(_CurrentFormat, _lay);
                return (float)colTime * ValuesPerWell;
            }
        }

        /// <summary>
        /// FlyMode uses OTFWellTime, doubled for a multi-point area. Otherwise it uses integration
        /// time plus LedExtraTime; for a multi-point area, that sum plus 0.037 is multiplied by the
        /// X count, or by the Y count when X is 1.
        /// </summary>
        private double WellPureTime
        {
            get
            {
                double wellPureTime = IntegrationTime;
                if (FlyMode)
                {
                    wellPureTime = OTFWellTime;
                    if (_detectArea.X * _detectArea.Y > 1)
                        wellPureTime = 2 * wellPureTime;
                }
                else
                {
                    wellPureTime += LedExtraTime;
                    if (_detectArea.X > 1)
                        wellPureTime = _detectArea.X * (wellPureTime + 0.037);
                    else if (_detectArea.Y > 1)
                        wellPureTime = _detectArea.Y * (wellPureTime + 0.037);
                }

                return (double)wellPureTime;
            }
        }

        /// <summary>
        /// One LoopCountOverhead per whole 1 ms of integration time, at most 100, plus PreMeasTime:
        /// 0.0149 s truncates to 14 steps, and 0.5 s is capped at 100.
        /// </summary>
        private double LedExtraTime
        {
            get
            {
                const double MaxMeasTime = 0.1; //seconds
                const double Step = 0.001;
                var numMeasurementPointsInWell = (int)(IntegrationTime / Step);
                if (numMeasurementPointsInWell >= (MaxMeasTime / Step))
                {
                    return (MaxMeasTime / Step) * LoopCountOverhead + PreMeasTime;
                }
                return numMeasurementPointsInWell * LoopCountOverhead + PreMeasTime;
            }
        }

        public override FilterMeasureTech FilterTech
        {
            get
            {
                return FilterMeasureTech.Fluorescence;
            }
        }

        public override MethodParameter ExcitationBandwidth
        {
            // A fixed index in the single-type list layout; otherwise the pair sits last in the list.
            get { return IsSingle ? Parameters[7] : Parameters[Parameters.Length - 2]; }
        }

        public override MethodParameter EmissionBandwidth
        {
            get { return IsSingle ? Parameters[8] : Parameters[Parameters.Length - 1]; }
        }

        /// <summary>
        /// Fly mode pins integration time at 0.01 read-only; leaving it writes 0.14 back and
        /// discards the earlier value.
        /// </summary>
        protected override void OnFlyModeChanged(bool enabled)
        {
            base.OnFlyModeChanged(enabled);
            if (enabled)
            {
                IntegrationTime.ApplyAttribute(MethodAttributes.ReadOnly);
                IntegrationTime.Value = 0.01;
            }
            else
            {
                IntegrationTime.RemoveAttribute(MethodAttributes.ReadOnly);
                IntegrationTime.Value = 0.14;
            }
        }

        /// <summary>
        /// Sets the interval's lower bound to one plate pass: layout rows or columns times RowTime
        /// or ColTime times the detection Y count, plus 2 and any shake estimate. Fast kinetic uses
        /// the integration time instead, at least FastKineticMinInterval. Nothing happens without a
        /// layout.
        /// </summary>
        protected override void RecalcKineticInterval()
        {
            if (_lay == null) return;
            var ShakeTime = 2;
            // The instrument's shaker is configured here so that EstimTime covers the current
            // shaking settings.
            if (Shaking.Duration > 0 && _instr != null)
            {
                _instr.Shaker.Type = Shaking.Type;
                _instr.Shaker.Intensity = (ShakeIntensity)Shaking.Intensity.Value;
                _instr.Shaker.Duration = (int)Shaking.Duration;
                ShakeTime += (int)_instr.Shaker.EstimTime;
            }
            double Itv;
            switch (ProcessMode)
            {
                case ProcModes.Row:
                default:
                    Itv = (RowTime * (_lay.MaxRow - _lay.MinRow + 1)) * _detectArea.Y;
                    Itv += ShakeTime;
                    break;
                case ProcModes.Column:
                    Itv = (ColTime * (_lay.MaxCol - _lay.MinCol + 1)) * _detectArea.Y;
                    Itv += ShakeTime;
                    break;
                case ProcModes.FastKinetic:
                    if (IntegrationTime < Fluoro.FastKineticMinInterval)
                        Itv = Fluoro.FastKineticMinInterval;
                    else
                        Itv = IntegrationTime;
                    break;
            }

            // Scans are clamped to 65535. Bounds outside fast kinetic are rounded up, so 20.4
            // becomes 21, and a single cycle snaps the interval to the bound.
            if (IsScan && Itv > 65535)
                Itv = 65535;
            if (ProcessMode == ProcModes.FastKinetic)
                Kinetic.Interval.RefreshRange(Itv, 65535.0);
            else
                Kinetic.Interval.RefreshRange(Math.Ceiling(Itv), 65535.0);
            if (Kinetic.NrCycles == 1) Kinetic.Interval.Value = Kinetic.Interval.Min;
        }
    }
}
