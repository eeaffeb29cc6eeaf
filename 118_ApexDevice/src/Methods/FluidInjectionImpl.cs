/*
 * Holds injection state for a method with a configurable number of sequences and builds its
 * command lines. GetCommands calls the owner's GetDefaultCommands once per sequence in use. Before
 * each call it copies that sequence's fourth parameter into the integration-time parameter. It
 * also sets a flag that tells GenerateEmbeddedInjectCommandBlock whose volume, speed, plunger
 * position and shaker to write. Parameter sets and shakers for both sequences are created up
 * front, so changing the count in use keeps their values.
 */
using System.Collections.Generic;
using System.Linq;
using Nordanix.ResourceReader;
using Apex.Device.Cartridges;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;

namespace Apex.Device.Methods
{
    internal class FluidInjectionImpl
    {
        #region member variables

        /// <summary>
        /// False while the first sequence's commands are built and true for the second; it stays
        /// set after GetCommands returns until the next call resets it.
        /// </summary>
        private bool mSecondSequenceCommand;
        /// <summary>
        /// Starts at 0, so nothing is injected until a count is set.
        /// </summary>
        private int mSequencesInUse;
        private readonly MethodParameter mIntegrationTime;
        private readonly IEnumerable<MethodParameter> mFirstSequence;
        private readonly IEnumerable<MethodParameter> mSecondSequence;
        private readonly IShake mAfterInjectShakeFirst;
        private readonly IShake mAfterInjectShakeSecond;
        private readonly InstrumentBase mInstrument;
        private readonly ICommandBuilder mCommandBuilder;

        #endregion member variables

        #region ctor
        public FluidInjectionImpl(InstrumentBase instrumentBase, ICommandBuilder commandBuilder, MethodParameter integrationTime, int maxNrOfSequences = 2)
        {
            // Bounds only SequencesInUse and GetAfterInjectShaking; the parameter and shaker
            // fields cover two sequences.
            MaxNrOfSequencesSupported = maxNrOfSequences;

            mInstrument = instrumentBase;
            mIntegrationTime = integrationTime;
            mCommandBuilder = commandBuilder;
            mFirstSequence = StaticMethodsForInjectCommand.GenerateInjectorParams(integrationTime);
            mSecondSequence = StaticMethodsForInjectCommand.GenerateInjectorParams(integrationTime);
            BaselineReads = StaticMethodsForInjectCommand.GenerateBaselineParam();

            // Both shakers start at 0; their change callback does nothing.
            mAfterInjectShakeFirst = new ShakeMethod(0, instrumentBase, AfterInjectShakingChanged);
            mAfterInjectShakeSecond = new ShakeMethod(0, instrumentBase, AfterInjectShakingChanged);
        }

        #endregion ctor

        #region IFluidInjection
        /// <summary>Gets the maximum number of possible sequences.</summary>
        public int MaxNrOfSequencesSupported { get; private set; }

        /// <summary>Gets or sets the number of Sequences that are in use.</summary>
        public int SequencesInUse
        {
            get { return mSequencesInUse; }
            // Values outside 0 to the maximum are dropped silently. For example, 3 with a maximum
            // of 2 keeps the old count.
            set { if (value >= 0 && value <= MaxNrOfSequencesSupported) mSequencesInUse = value; }
        }

        /// <summary>Get the Method parameters for seqnr = 1 or 2.</summary>
        public IEnumerable<MethodParameter> GetParametersForSequence(int seqnr)
        {
            // Sequences beyond the count in use yield an empty list; callers read elements only
            // after checking SequencesInUse.
            if (seqnr < 1 || seqnr > SequencesInUse)
            {
                return new List<MethodParameter>();
            }
            if (seqnr == 1)
            {
                return mFirstSequence;
            }
            return mSecondSequence;
        }

        /// <summary>Flag for Injector into Plate. TRUE: OutsideInjection. FALSE: Injection INTO Plate.</summary>
        public bool OutsideInjection { get; set; }

        /// <summary>Baseline reads.</summary>
        public MethodParameter BaselineReads { get; private set; }

        /// <summary>Generate the AfterInjectShaking for seqnr = 1 or 2.</summary>
        public IShake GetAfterInjectShaking(int seqnr)
        {
            // Checks against the maximum rather than the count in use, and throws instead of
            // returning empty.
            if (seqnr < 1 || seqnr > MaxNrOfSequencesSupported)
            {
                throw new System.ArgumentException();
            }
            if (seqnr == 1)
            {
                return mAfterInjectShakeFirst;
            }
            return mAfterInjectShakeSecond;
        }

        #endregion IFluidInjection

        private int CurrentSequence { get { return !mSecondSequenceCommand ? 1 : 2; } }

        public string[] GetCommands(int x, int y, int ordTempl, int ordKin)
        {
            mSecondSequenceCommand = false;
            int orderFirstSeq;
            int orderSecondSeq;
            // Template order 1 with two sequences swaps the orders: the first sequence builds at
            // order 2 and the second at 1. Otherwise both use ordTempl, e.g. 3 and 3.
            if ((ordTempl == 1) && (SequencesInUse == 2))
            {
                orderSecondSeq = 1;
                orderFirstSeq = 2;
            }
            else
            {
                orderSecondSeq = orderFirstSeq = ordTempl;
            }

            if (SequencesInUse > 0)
            {
                // Writes the first sequence's fourth parameter into the integration-time parameter
                // handed in at construction, before the first build.
                mIntegrationTime.Value = GetParametersForSequence(1).ElementAt(3).Value;
            }
            // Uses the builder's default path, not its GetCommands override, so this does not
            // recurse.
            var cmd0 = mCommandBuilder.GetDefaultCommands(x, y, orderFirstSeq, ordKin);

            if (SequencesInUse != 2)
            {
                return cmd0;
            }

            // Set before the second build so inject blocks created during it read sequence 2's
            // parameters and shaker.
            mSecondSequenceCommand = true;
            mIntegrationTime.Value = GetParametersForSequence(2).ElementAt(3).Value;
            // The first sequence's commands come first, followed by the second's.
            return cmd0.Concat(mCommandBuilder.GetDefaultCommands(x, y, orderSecondSeq, ordKin)).ToArray();
        }

        private void AfterInjectShakingChanged()
        {
        }

        internal string GenerateEmbeddedInjectCommandBlock(IDetectMethod meth, ILayout lay, int x, int y)
        {
            // Volume is element 2, multiplied by 1000 and truncated, e.g. 12.3456 gives 12345.
            // Baseline reads are written only for kinetic methods, and the outside option is
            // dropped in kinetic process mode.
            return string.Format(" {0} i {1} {2} {3}{4}{5}{6}", // add option o to InjectOutside
                                 // Volume in µL convert to total time in µs
                                 (int)((double)GetParametersForSequence(CurrentSequence).ElementAt(2) * 1e3),
                                 // Speed
                                 GetParametersForSequence(CurrentSequence).ElementAt(1).Value,
                                 // Plunger position
                                 GetParametersForSequence(CurrentSequence).ElementAt(0).Value,
                                 // Baseline reads
                                 meth.IsKinetic ? BaselineReads.Value : 0,
                                 // Option to inject outside
                                 OutsideInjection && meth.ProcessMode != ProcModes.Kinetic ? " o" : string.Empty,
                                 // Shake parameters
                                 StaticMethodsForInjectCommand.ShakeParameters(GetAfterInjectShaking(CurrentSequence), mInstrument, meth.ProcessMode),
                                 // location
                                 StaticMethodsForInjectCommand.RowColStartEndInfo(lay, x, y)
                )
                ;
        }
    }
}
