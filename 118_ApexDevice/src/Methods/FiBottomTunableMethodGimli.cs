/*
 * Defines a bottom-reading tunable fluorescence method that adds liquid injection and
 * wavelength/filter selection to its base. Injection state and command building are handed to a
 * FluidInjectionImpl created in the constructor. That helper calls back into GetDefaultCommands to
 * build the plain commands for each sequence in use. Setting MeasType installs a Gimli parameter
 * list and rebuilds the wavelength selector. The cartridge and filter command parts read that
 * selector, so MeasType must be set before commands are built.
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
    /// Gimli Bottom tunable liquid method
    /// </summary>
    public class FiBottomTunableMethodGimli : FiBottomTunableMethodLmb, IFluidInjection, ICommandBuilder, IAdvancedWavelengthSelection
    {
        /// <summary>
        /// Holds the sequence count, the injector parameters and the after-inject shakers; every
        /// IFluidInjection member here forwards to it.
        /// </summary>
        private readonly FluidInjectionImpl mFluidInjection;
        /// <summary>
        /// Null until the MeasType setter runs CreateAWS; a new selector replaces it each time the
        /// type is set.
        /// </summary>
        private IAdvancedWavelengthSelector mAdvancedWavelengthSelector;

        public FiBottomTunableMethodGimli(string name, FluoroNG instr, Cartridges.Cartridge[] dependingCartridges, string methodLabel)
            : base(name, instr, dependingCartridges, methodLabel)
        {
            // The IntegrationTime parameter is handed to the helper, which overwrites its value
            // with each sequence's setting before building commands; the helper is limited to two
            // sequences.
            mFluidInjection = new FluidInjectionImpl(instr, this, GetMethodParameter("IntegrationTime"), 2);
        }

        public override double KineticAddInitTime { get { return 0; } }

        public override MeasureTypes MeasType
        {
            set
            {
                // The Gimli list is installed before the base setter runs. CreateAWS runs after it
                // so the selector is built from the parameter state left by the new type.
                mLmbParameterList = new GimliParameterList();
                base.MeasType = value;
                CreateAWS();
            }
        }

        protected override MethodParameter CreateNewPulsesParameter()
        {
            // Limits come from a custom IntegrationTimeLimits parameter when one is configured;
            // otherwise the default gives value 0.14, minimum 0.01, maximum 100 and step 0.000001.
            var limits = GetCustomParameter("IntegrationTimeLimits", new MethodParameter("IntegrationTimeLimits", "", 0.14, 0.01, 100, .000001));
            // The new parameter copies value, range and step from the limits, takes
            // RecalcKineticInterval along, and is marked Service and Hidden.
            return new MethodParameter("IntegrationTime", Resources.Text.GetText("MethodIntegrationTime"), limits.Value, limits.Min, limits.Max, limits.Step, RecalcKineticInterval, MethodAttributes.Service | MethodAttributes.Hidden);
        }

        public override double KineticParkPlateTime { get { return 0; } }

        public override int OptimumSpread { get { return 40; } }

        protected override string TimeAndPulsesPars
        {
            get
            {
                var iTime = GetMethodParameter("IntegrationTime");
                // Without an IntegrationTime parameter the inherited time and pulse text is used
                // unchanged.
                if (iTime == null)
                {
                    return base.TimeAndPulsesPars;
                }
                int time, scalingUnit;
                // TranslateTime splits the integration time into a time count and a scaling unit;
                // the third field is fixed at 1.
                Fluoro.TranslateTime(iTime, out time, out scalingUnit);
                return string.Format("{0} {1} {2}", time, scalingUnit, 1);
            }
        }

        protected override string CommandCartridgeParameters
        {
            get
            {
                // Needs the selector that the MeasType setter creates; false is passed here, where
                // the top variant passes true.
                return GetSelector().GetCommandPartForCartridgeSelection(false);
            }
        }

        protected override string CommandFilterParameters
        {
            get
            {
                // Asks for 2 filter values in a wavelength scan (start and end), otherwise for
                // NrOfWavelengthPairs, or 1 when that is null. For example, three pairs ask for 3.
                // The bandwidth part is appended straight after.
                return string.Format("{0}{1}",
                    GetSelector().GetCommandPartForFilterValues(IsWavelengthScan ? 2 : NrOfWavelengthPairs ?? 1, false),
                    CommandParameterBandwidthGimli.GetCommandPartForBandwidth(GetSelector(), MeasTech, false));
            }
        }

        protected override double IntegrationTime
        {
            get
            {
                var iTime = GetMethodParameter("IntegrationTime");
                // The parameter is converted to double explicitly; the base value is used only
                // when the parameter is missing.
                return iTime == null ? base.IntegrationTime : (double)iTime;
            }
        }

        /// <summary>
        ///     Init-time.
        /// </summary>
        public override float InitTime { get { return PmtGain != null && PmtGain.GainType == PmtGainType.PMT_GAIN_Factor ? 24.5f : 3; } }

        protected override double SingleMeasPointOverhead
        {
            // With a factor-type PMT gain the overhead grows linearly with integration time. For
            // example, 0.14 gives 0.523290598 + 0.14 × 1.004273504 ≈ 0.664. Other gain types keep
            // the base overhead.
            get { return PmtGain != null && PmtGain.GainType == PmtGainType.PMT_GAIN_Factor ? 0.523290598 + IntegrationTime * 1.004273504 : base.SingleMeasPointOverhead; }
        }

        /// <summary>
        ///     Get the Method parameters for seqnr = 1 or 2.
        /// </summary>
        public IEnumerable<MethodParameter> GetParametersForSequence(int seqnr)
        {
            // Numbers outside 1 to SequencesInUse give an empty list, so sequence 2 is empty while
            // only one sequence is in use.
            return mFluidInjection.GetParametersForSequence(seqnr);
        }

        /// <summary>
        ///     Generate the AfterInjectShaking for seqnr = 1 or 2.
        /// </summary>
        public IShake GetAfterInjectShaking(int seqnr)
        {
            // Unlike GetParametersForSequence, this checks against the maximum rather than the
            // count in use, and throws for numbers outside 1 to 2.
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
            // The helper ignores values outside 0 to its maximum, leaving the previous count in
            // place.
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
            // No inject block is produced when no sequence is in use or the caller does not ask
            // for one.
            if (SequencesInUse == 0 || !addCommand)
            {
                return string.Empty;
            }
            // The helper picks the sequence from the flag it set during GetCommands.
            return mFluidInjection.GenerateEmbeddedInjectCommandBlock(this, _lay, x, y);
        }

        public override string[] GetCommands(int x, int y, int ordTempl, int ordKin)
        {
            // The helper calls GetDefaultCommands once per sequence in use and joins the results.
            return mFluidInjection.GetCommands(x, y, ordTempl, ordKin);
        }

        public string[] GetDefaultCommands(int x, int y, int ordTempl, int ordKin)
        {
            // Goes to the base implementation, so the helper's callback does not re-enter the
            // overridden GetCommands.
            return base.GetCommands(x, y, ordTempl, ordKin);
        }

        /// <summary>
        /// One value per sequence in use, e.g. two sequences give two values per well; with none
        /// the base count applies.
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
            // There are three layouts. A scan uses start and end wavelengths. A null
            // NrOfWavelengthPairs uses one excitation/emission pair. Otherwise four pairs are
            // used, with even parameter indices for excitation and odd for emission.
            if (IsWavelengthScan)
            {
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
                // All four pairs are handed over whatever the pair count; CommandFilterParameters
                // passes the count separately.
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
            // Filter sources come from the instrument configuration and are set again after every
            // rebuild.
            mAdvancedWavelengthSelector.SetFilterSource(_instr.Config.ExcitationFilters, _instr.Config.EmissionFilters);
        }
    }
}
