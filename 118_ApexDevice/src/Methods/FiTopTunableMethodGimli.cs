/*
 * Defines a top-reading tunable fluorescence method that adds liquid injection and
 * wavelength/filter selection to its base. Injection state and command building go through a
 * FluidInjectionImpl, which calls GetDefaultCommands once per sequence in use. The MeasType setter
 * installs a Gimli parameter list and rebuilds the wavelength selector, refreshing the scan ranges
 * first. The cartridge and filter command parts depend on that selector. It mirrors the bottom
 * variant, but passes true for cartridge selection and keeps the inherited kinetic add-init time.
 */
using System.Collections.Generic;
using System.Linq;
using Nordanix.ResourceReader;
using Apex.Device.Filters;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;

namespace Apex.Device.Methods
{
    /// <summary>
    /// Gimli Top tunable liquid method
    /// </summary>
    public class FiTopTunableMethodGimli : FiTopTunableMethodLmb, IFluidInjection, ICommandBuilder, IAdvancedWavelengthSelection
    {
        /// <summary>
        /// All IFluidInjection members forward to this helper; it also drives GetCommands.
        /// </summary>
        private readonly FluidInjectionImpl mFluidInjection;
        /// <summary>
        /// Stays null until MeasType is first set, so command parts cannot be built before that.
        /// </summary>
        private IAdvancedWavelengthSelector mAdvancedWavelengthSelector;

        public FiTopTunableMethodGimli(string name, FluoroNG instr, Cartridges.Cartridge[] dependingCartridges, string methodLabel)
            : base(name, instr, dependingCartridges, methodLabel)
        {
            // The IntegrationTime parameter must exist at construction, because the helper writes
            // each sequence's integration value into it.
            mFluidInjection = new FluidInjectionImpl(instr, this, GetMethodParameter("IntegrationTime"), 2);
        }

        public override MeasureTypes MeasType
        {
            set
            {
                // The Gimli list replaces the inherited one before the base setter runs. The
                // selector is rebuilt afterwards from the resulting parameters.
                mLmbParameterList = new GimliParameterList();
                base.MeasType = value;
                CreateAWS();
            }
        }

        public override double KineticParkPlateTime { get { return 0; } }

        protected override MethodParameter CreateNewPulsesParameter()
        {
            // Falls back to value 0.14, minimum 0.01, maximum 100 and step 0.000001 when no custom
            // IntegrationTimeLimits parameter is configured.
            var limits = GetCustomParameter("IntegrationTimeLimits", new MethodParameter("IntegrationTimeLimits", "", 0.14, 0.01, 100, .000001));
            // Value, range and step are copied from the limits; the parameter is hidden and
            // service-only and takes RecalcKineticInterval along.
            return new MethodParameter("IntegrationTime", Resources.Text.GetText("MethodIntegrationTime"), limits.Value, limits.Min, limits.Max, limits.Step, RecalcKineticInterval, MethodAttributes.Service | MethodAttributes.Hidden);
        }

        protected override string CommandCartridgeParameters
        {
            get
            {
                // Passes true here, where the bottom variant passes false; it needs the selector
                // created by the MeasType setter.
                return GetSelector().GetCommandPartForCartridgeSelection(true);
            }
        }

        protected override string CommandFilterParameters
        {
            get
            {
                // A scan asks for 2 filter values; otherwise NrOfWavelengthPairs is used, or 1
                // when it is null. For example, 4 pairs ask for 4. Bandwidth text follows with no
                // separator.
                return string.Format("{0}{1}",
                    GetSelector().GetCommandPartForFilterValues(IsWavelengthScan ? 2 : NrOfWavelengthPairs ?? 1, false),
                    CommandParameterBandwidthGimli.GetCommandPartForBandwidth(GetSelector(), MeasTech, false));
            }
        }

        public override int OptimumSpread { get { return 40; } }

        protected override string TimeAndPulsesPars
        {
            get
            {
                var iTime = GetMethodParameter("IntegrationTime");
                // The inherited text is kept when there is no IntegrationTime parameter.
                if (iTime == null)
                {
                    return base.TimeAndPulsesPars;
                }
                int time, scalingUnit;
                // Splits the integration time into a count and a scaling unit; the trailing field
                // is always 1 on this path.
                Fluoro.TranslateTime(iTime, out time, out scalingUnit);
                return string.Format("{0} {1} {2}", time, scalingUnit, 1);
            }
        }

        protected override double IntegrationTime
        {
            get
            {
                var iTime = GetMethodParameter("IntegrationTime");
                // The base value is used only when the parameter is absent; otherwise the
                // parameter is converted to double.
                return iTime == null ? base.IntegrationTime : (double)iTime;
            }
        }

        /// <summary>
        ///     Init-time.
        /// </summary>
        public override float InitTime { get { return PmtGain != null && PmtGain.GainType == PmtGainType.PMT_GAIN_Factor ? 24.5f : 3; } }

        protected override double SingleMeasPointOverhead
        {
            // A factor-type PMT gain makes the overhead linear in integration time. For example,
            // 1.0 gives 0.523290598 + 1.004273504 ≈ 1.528. Other gains keep the base value.
            get { return PmtGain != null && PmtGain.GainType == PmtGainType.PMT_GAIN_Factor ? 0.523290598 + IntegrationTime * 1.004273504 : base.SingleMeasPointOverhead; }
        }

        /// <summary>
        ///     Get the Method parameters for seqnr = 1 or 2.
        /// </summary>
        public IEnumerable<MethodParameter> GetParametersForSequence(int seqnr)
        {
            // Returns an empty list for sequence numbers above the count in use.
            return mFluidInjection.GetParametersForSequence(seqnr);
        }

        /// <summary>
        ///     Generate the AfterInjectShaking for seqnr = 1 or 2.
        /// </summary>
        public IShake GetAfterInjectShaking(int seqnr)
        {
            // Throws for numbers outside 1 to the helper's maximum, even when that sequence is not
            // in use.
            return mFluidInjection.GetAfterInjectShaking(seqnr);
        }

        /// <summary>
        ///     Get the maximum number of possible sequences.
        /// </summary>
        public int MaxNrOfSequencesSupported => mFluidInjection.MaxNrOfSequencesSupported;

        /// <summary>
        ///     Get or set the number of Sequences that are in use.
        /// </summary>
        public int SequencesInUse
        {
            get { return mFluidInjection.SequencesInUse; }
            // Out-of-range counts are dropped by the helper and the old count stays.
            set { mFluidInjection.SequencesInUse = value; }
        }

        /// <summary>
        ///     Flag for Injector into Plate
        ///     TRUE: OutsideInjection
        ///     FALSE: Injection INTO Plate
        /// </summary>
        public bool OutsideInjection
        {
            get { return mFluidInjection.OutsideInjection; }
            set { mFluidInjection.OutsideInjection = value; }
        }

        /// <summary>
        ///     Baseline reads.
        /// </summary>
        public MethodParameter BaselineReads
        {
            get { return mFluidInjection.BaselineReads; }
        }

        protected override string EmbeddedCommand(int x, int y, bool addCommand)
        {
            // Returns empty when no sequence is in use or no command is requested.
            if (SequencesInUse == 0 || !addCommand)
            {
                return string.Empty;
            }
            // The helper reads which sequence is being built from its own flag.
            return mFluidInjection.GenerateEmbeddedInjectCommandBlock(this, _lay, x, y);
        }

        public override string[] GetCommands(int x, int y, int ordTempl, int ordKin)
        {
            // Delegated: the helper calls GetDefaultCommands per sequence and concatenates the
            // results.
            return mFluidInjection.GetCommands(x, y, ordTempl, ordKin);
        }

        public string[] GetDefaultCommands(int x, int y, int ordTempl, int ordKin)
        {
            // Calls the base directly so the helper's callback cannot loop back into the
            // GetCommands override.
            return base.GetCommands(x, y, ordTempl, ordKin);
        }

        /// <summary>
        /// Each sequence in use gives one value per well; zero sequences fall back to the base
        /// count.
        /// </summary>
        public override int ValuesPerWell => SequencesInUse > 0 ? SequencesInUse : base.ValuesPerWell;

        public IAdvancedWavelengthSelector GetSelector()
        {
            return mAdvancedWavelengthSelector;
        }

        private void CreateAWS()
        {
            List<MethodParameter> excitationWlPars;
            List<MethodParameter> emissionWlPars;
            // A scan uses start and end wavelengths. A null pair count uses one pair. Otherwise
            // four pairs are used, even indices for excitation and odd for emission.
            if (IsWavelengthScan)
            {
                // Scan start and end parameters refresh their ranges before they are handed to the
                // new selector.
                ExStartWL.RefreshRange();
                ExEndWL.RefreshRange();
                EmStartWL.RefreshRange();
                EmEndWL.RefreshRange();
                excitationWlPars = new List<MethodParameter> { ExStartWL, ExEndWL };
                emissionWlPars = new List<MethodParameter> { EmStartWL, EmEndWL };
            }
            else if (NrOfWavelengthPairs == null)
            {
                excitationWlPars = new List<MethodParameter> { Parameters[0] };
                emissionWlPars = new List<MethodParameter> { Parameters[1] };
            }
            else
            {
                // Four pairs are always passed here; the number actually requested is given in
                // CommandFilterParameters.
                excitationWlPars = new List<MethodParameter> { Parameters[0], Parameters[2], Parameters[4], Parameters[6] };
                emissionWlPars = new List<MethodParameter> { Parameters[1], Parameters[3], Parameters[5], Parameters[7] };
            }

            mAdvancedWavelengthSelector = AdvancedWavelengthSelector.Generate(
                excitationWlPars,
                emissionWlPars,
                GetMethodParameter("FilterCarrier"),
                FilterMeasureTech.Fluorescence,
                _instr.Config.SupportsSliders,
                false
                );
            // Excitation and emission filters come from the instrument configuration after each
            // rebuild.
            mAdvancedWavelengthSelector.SetFilterSource(_instr.Config.ExcitationFilters, _instr.Config.EmissionFilters);
        }
    }
}
