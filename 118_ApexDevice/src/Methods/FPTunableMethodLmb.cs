/*
 * Describes a fluorescence polarization measurement for a tunable instrument that can also run as
 * a multichromatic or wavelength-scan measurement. Assigning MeasType builds the parameter list
 * for the current type and then appends an excitation and emission bandwidth pair through
 * LmbParameterList, so properties that read parameters by position depend on that order.
 * GetCommands and CommandFilterParameters turn the parameters into instrument command text. The
 * timing properties feed RecalcKineticInterval, which sets the minimum kinetic interval.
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
    public class FPTunableMethodLmb : TunableMethodLmb
    {
        private readonly LmbParameterList mLmbParameterList = new LmbParameterList();

        public FPTunableMethodLmb(string name, FluoroNG instr, Cartridge[] dependingCartridges, string methodLabel) : base(name, instr, dependingCartridges, methodLabel)
        {
            // Assigning MeasType here runs the override below, which builds the FP list and
            // appends the bandwidth pair.
            _AllTypes = MeasureTypes.FP | MeasureTypes.Multichromatic | MeasureTypes.WavelengthScan;
            MeasType = MeasureTypes.FP;

            MethodParameter p = null;
            // GFactor defaults to 0.65 within 0.10 to 10.00 in steps of 0.05 and is stored under
            // the upper-cased key GFACTOR.
            p = GetCustomParameter("GFactor", new MethodParameter("GFactor", "", 0.65, 0.10, 10.00, 0.05));
            CustomProperties.Add("GFactor".ToUpper(), p);
        }

        /// <summary>
        /// Returns one MEAS line. TranslateTime converts the integration time into the iTime and
        /// speed fields, and the base helpers supply the position-dependent intro, the wavelength
        /// increments and the ending.
        /// </summary>
        public override string[] GetCommands(int x, int y, int ordTempl, int ordKin)
        {
            int iTime, speed;

            Fluoro.TranslateTime(IntegrationTime, out iTime, out speed);

            string[] commands = {
                string.Format("MEAS {0} {1}{2}0 0 {3} {4} 1 0 0 {5}", MeasCommand, GetCommonCommandIntro(x, y), WLIncrementCommandPars, iTime, speed, GetCommonCommandEnd(x, y, ordTempl, ordKin))
            };

            return commands;
        }

        protected string MeasCommand
        {
            get { return IsWavelengthScan ? "FISCAN" : "FICONST"; }
        }

        /// <summary>
        /// base.MeasType is set first so that _CurrentType, which the switch reads, holds the new
        /// type. The mode and kinetic flags are reset on every assignment and narrowed again for
        /// scans.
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
                            // NrOfWavelengthPairs expects this multichromatic layout to hold the
                            // pair count at index 8.
                            var method = GetMultichromParameters(new MethodParameter("IntegrationTime", "", 0.14, 0.01, 100, 0.000001));
                            CreateParametersList(method);
                            break;
                        }
                    case MeasureTypes.WavelengthScan:
                        // Instrument limits and the filter carrier are shown read-only and
                        // integration time is hidden; the start, end and increment parameters
                        // define the scan grid.
                        _params = new[] {
                                new MethodParameter("ExMinWL", Text.GetText("MethodExWLMin"), MinEx, 0, 1000,  1, MethodAttributes.ReadOnly),
                                new MethodParameter("ExMaxWL", Text.GetText("MethodExWLMax"), MaxEx, 0, 1000,  1, MethodAttributes.ReadOnly),
                                new MethodParameter("EmMinWL", Text.GetText("MethodEmWLMin"), MinEm, MinEm, MaxEm, 1, MethodAttributes.ReadOnly),
                                new MethodParameter("EmMaxWL", Text.GetText("MethodEmWLMax"), MaxEm, 0, 1000,  1, MethodAttributes.ReadOnly),
                                new MethodParameter("FilterCarrier", Text.GetText("FilterCarrier"), GetFilterCarrier(false), new object[] {GetFilterCarrier(true)} , MethodAttributes.ReadOnly | MethodAttributes.Sorted),
                                ExStartWL,
                                ExEndWL,
                                EmStartWL,
                                EmEndWL,
                                new MethodParameter("IntegrationTime", Text.GetText("MethodIntegrationTime"), 0.14, 0.01, 100, 0.000001,MethodAttributes.Hidden),
                                ExWLIncrement,
                                EmWLIncrement
                        };
                        ExWLStartParam_OnChange();
                        _allmodes = ProcModes.EndPoint | ProcModes.FastKinetic;
                        _bCanKinetic = false;
                        _bCanScan = IsScanAvailable();
                        break;
                }
                // Always rebuilt last, so the bandwidth pair follows whatever list the switch
                // produced; ExcitationBandwidth and EmissionBandwidth read it from the list's end.
                _params = new LmbParameterList().CreateParametersList(this);
            }
        }

        /// <summary>
        /// Sends 3, the first parameter's value and the second parameter's value twice.
        /// LmbParameterList then appends the excitation bandwidth index plus one and the emission
        /// bandwidth index, so with both bandwidths at their first choice the tail is 1 0.
        /// </summary>
        protected override string CommandFilterParameters
        {
            get
            {
                return mLmbParameterList.AddBandwithParametersToFiltersCommand(string.Format("3 {0} {1} {1}", Parameters[0].Value, Parameters[1].Value), this, this);
            }
        }

        /// <summary>
        /// Without a custom filter set for Label, excitation and emission are choices among the
        /// legal filter-wheel positions, each defaulting to the first. With a custom filter set,
        /// they are tunable ranges starting at MinEx and MinEm.
        /// </summary>
        private void CreateParameters()
        {
            if (!MethodProvider.IsCustomFilterSet(Label))
            {
                string[] exWheel;
                string[] emWheel;
                GetLegalFilterParams(out exWheel, out emWheel);
                CreateParametersList(new MethodParameter("ExcitationFilter", Text.GetText("MethodExcitationWL"), exWheel[0], exWheel),
                    new MethodParameter("EmissionFilter", Text.GetText("MethodEmissionWL"), emWheel[0], emWheel),
                    new MethodParameter("IntegrationTime", Text.GetText("MethodIntegrationTime"), 0.14, 0.01, 100, 0.001));
            }
            else
            {
                CreateParametersList(new MethodParameter("ExcitationFilter", Text.GetText("MethodExcitationWL"), MinEx, MinEx, MaxEx, 1, ExWL_OnChange, MethodAttributes.Tunable),
                         new MethodParameter("EmissionFilter", Text.GetText("MethodEmissionWL"), MinEm, MinEm, MaxEm, 1, MethodAttributes.Tunable),
                         new MethodParameter("IntegrationTime", Text.GetText("MethodIntegrationTime"), 0.14, 0.01, 100, 0.001));
                // Applied once so the emission range already respects the initial excitation value
                // before any edit.
                ExWL_OnChange();
            }
        }

        /// <summary>
        /// Keeps emission at least ExEmMinSpread above excitation; excitation is truncated to int
        /// first. With excitation 485 and a spread of 20, emission may range from 505 to MaxEm.
        /// </summary>
        protected void ExWL_OnChange()
        {
            Parameters[1].RefreshRange(((int)Parameters[0]) + ExEmMinSpread, MaxEm);
        }

        public MethodParameter IntegrationTime { get { return GetMethodParameter("IntegrationTime"); } }

        public override MethodParameter NrOfWavelengthPairs
        {
            get { return IsMultichromatic ? Parameters[8] : null; }
        }

        /// <summary>
        /// A scan charges, for each point outside the protected area, the tuning overhead plus
        /// integration time plus per-nm tuning times the emission increment, and skips the
        /// ValuesPerWell factor. Other types add 1.7 either to WellPureTime for a multi-point X
        /// area or to each cycle's interval plus 0.0187 and LedExtraTime. For example, interval 1
        /// with 3 cycles gives 1.7 + 3 × (1.0187 + LedExtraTime), which is then multiplied by
        /// ValuesPerWell.
        /// </summary>
        public override float WellTime
        {
            get
            {
                double wellTime;
                if (IsWavelengthScan)
                {
                    wellTime = (TuningOverheadTimePerPoint + IntegrationTime + FilterTuningTimePerNM * EmissionIncrement) * (EmissionPoints.Length * ExcitationPoints.Length - NrOfPointInProtectedArea);
                    return (float)wellTime;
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
        /// Drive time for a row (the on-the-fly value in FlyMode) plus WellPureTime for each layout
        /// column, times ValuesPerWell; ColTime mirrors this with the row count.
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
        /// FlyMode ignores integration time and uses OTFWellTime, doubled for a multi-point area.
        /// Otherwise it is integration time plus LedExtraTime. For a multi-point area, that sum
        /// plus 0.037 is multiplied by the X count, or by the Y count when X is 1: 0.14 s over 3 X
        /// points gives 3 × (0.177 + LedExtraTime).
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
        /// Counts integration time in 1 ms steps, truncated and capped at 100, and charges
        /// LoopCountOverhead per step plus PreMeasTime once. For example, 0.05 s gives 50 steps,
        /// while the default 0.14 s is capped at 100.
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

        /// <summary>
        /// The parameter list built in MeasType ends with the bandwidth pair, whatever its layout.
        /// </summary>
        public override MethodParameter ExcitationBandwidth { get { return Parameters[Parameters.Length - 2]; } }

        public override MethodParameter EmissionBandwidth { get { return Parameters[Parameters.Length - 1]; } }
        public override FilterMeasureTech FilterTech { get { return FilterMeasureTech.Polarization; } }

        public override MeasureTech MeasTech
        {
            get { return MeasureTech.FluorescencePolarization; }
        }

        /// <summary>
        /// Leaving fly mode always writes 0.14 back, so a value chosen before entering fly mode is
        /// not kept.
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

        protected override void RecalcKineticInterval()
        {
            // Without a layout nothing is recalculated and the interval range keeps its old
            // bounds.
            if (_lay == null) return;
            // Shake time starts at 2; when shaking is configured, the instrument's shaker is set
            // up here so its estimate can be added.
            var ShakeTime = 2;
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
                    // Row order and any unlisted mode use row time × layout rows × detection Y
                    // count + shake time. For example, 2.3 × 8 × 1 + 2 = 20.4, which becomes a
                    // minimum of 21 below.
                    Itv = (RowTime * (_lay.MaxRow - _lay.MinRow + 1)) * _detectArea.Y;
                    Itv += ShakeTime;
                    break;
                case ProcModes.Column:
                    Itv = (ColTime * (_lay.MaxCol - _lay.MinCol + 1)) * _detectArea.Y;
                    Itv += ShakeTime;
                    break;
                case ProcModes.FastKinetic:
                    // Fast kinetic needs no plate pass: it uses the integration time, never below
                    // FastKineticMinInterval, and adds no shake time.
                    if (IntegrationTime < Fluoro.FastKineticMinInterval)
                        Itv = Fluoro.FastKineticMinInterval;
                    else
                        Itv = IntegrationTime;
                    break;
            }

            if (IsScan && Itv > 65535)
                Itv = 65535;
            // Only fast kinetic keeps a fractional minimum; a single-cycle run then snaps the
            // interval to that minimum.
            if (ProcessMode == ProcModes.FastKinetic)
                Kinetic.Interval.RefreshRange(Itv, 65535.0);
            else
                Kinetic.Interval.RefreshRange(Math.Ceiling(Itv), 65535.0);
            if (Kinetic.NrCycles == 1) Kinetic.Interval.Value = Kinetic.Interval.Min;
        }

        /// <summary>
        /// A scan yields one value per excitation-emission combination and multichromatic one per
        /// wavelength pair; the timing properties scale by this count.
        /// </summary>
        public override int ValuesPerWell
        {
            get
            {
                if (IsWavelengthScan)
                    return ExcitationPoints.Length * EmissionPoints.Length;

                if (IsMultichromatic)
                    return (int)NrOfWavelengthPairs;
                return base.ValuesPerWell;
            }
        }

        /// <summary>
        /// Names follow excitation-major order: excitation 485 and 490 with emission 520 give
        /// Ex485nm/Em520nm, then Ex490nm/Em520nm.
        /// </summary>
        public override string[] NamesForValues
        {
            get
            {
                var names = new string[ValuesPerWell];
                var i = 0;
                if (IsWavelengthScan)
                {
                    foreach (var ex in ExcitationPoints)
                        foreach (var em in EmissionPoints)
                            names[i++] = string.Format("Ex{0}nm/Em{1}nm", ex, em);
                    return names;
                }
                return base.NamesForValues;
            }
        }
    }
}
