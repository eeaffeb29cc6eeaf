/*
 * Extends the tunable luminescence method with one or two injection sequences, implementing the
 * injection interface itself rather than through a helper. GetCommands builds base commands once
 * per sequence in use, copying each sequence's fourth parameter into IntegrationTime first. It
 * also flips a flag that EmbeddedCommand, ShakeParameters and WellTime read to pick the sequence.
 * Scanning is switched off in the constructor and again after every MeasType change. A
 * detection-area change in scan mode drops the sequence count to zero.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Apex.Device.Cartridges;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;

namespace Apex.Device.Methods
{
    using Extensibility.Data;

    internal class LumiFlashTunableMethodLmb : LumiTunableMethodLmb, IFluidInjection
    {
        /// <summary>
        /// Read through CurrentSequence; it is left true after a two-sequence GetCommands, so later
        /// WellTime reads use sequence 2 until the next call.
        /// </summary>
        private bool mSecondSequenceCommand;
        /// <summary>
        /// Starts with one sequence in use, unlike the shared helper, which starts at zero.
        /// </summary>
        private int mSequencesInUse = 1;
        private readonly IEnumerable<MethodParameter> mFirstSequence;
        private readonly IEnumerable<MethodParameter> mSecondSequence;
        private readonly IShake mAfterInjectShakeFirst;
        private readonly IShake mAfterInjectShakeSecond;

        public LumiFlashTunableMethodLmb(string name, FluoroNG instr, Cartridge[] dependingCartridges, string methodLabel)
            : base(name, instr, dependingCartridges, methodLabel)
        {
            // Both parameter sets are created here, so lowering the count keeps the second set's
            // values.
            mFirstSequence = StaticMethodsForInjectCommand.GenerateInjectorParams(IntegrationTime);
            mSecondSequence = StaticMethodsForInjectCommand.GenerateInjectorParams(IntegrationTime);

            _bCanScan = false;
            // A one-by-one detection area; its change event is wired at the end of the
            // constructor.
            _detectArea = new DetectionAreaV2(1, 1, this);
            _AllTypes = MeasureTypes.Fluorescence | MeasureTypes.Injectors;
            BaselineReads = StaticMethodsForInjectCommand.GenerateBaselineParam();

            mAfterInjectShakeFirst = new ShakeMethod(0, instr, AfterInjectShakingChanged);
            mAfterInjectShakeSecond = new ShakeMethod(0, instr, AfterInjectShakingChanged);

            _detectArea.AreaChanged += DetectAreaOnAreaChanged;
        }

        private void DetectAreaOnAreaChanged(object sender, EventArgs eventArgs)
        {
            // No Sequence-Measurements in Scan-Mode, because we have not re-injection option-yet
            if (IsScan)
            {
                // Zero disables inject blocks and per-sequence values until the count is raised
                // again.
                SequencesInUse = 0;
            }
        }

        /// <summary>
        ///     Set/Get data acquisition type.
        /// </summary>
        public override MeasureTypes MeasType
        {
            get { return base.MeasType; }
            set
            {
                base.MeasType = value;
                // Reapplied after the base setter so a type change cannot re-enable scanning.
                _bCanScan = false;
            }
        }

        public override MeasureTech MeasTech { get { return MeasureTech.FluorescenceIntensityTop; } }

        public override bool CanMultiWavelengthScan { get { return false; } }

        public override string[] GetCommands(int x, int y, int ordTempl, int ordKin)
        {
            mSecondSequenceCommand = false;
            int orderFirstSeq;
            int orderSecondSeq;
            // Two sequences with template order 1 swap the orders: the first is built at 2 and the
            // second at 1. Any other case uses ordTempl for both.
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
                // Writes the first sequence's fourth parameter into IntegrationTime before the
                // first base build.
                IntegrationTime.Value = GetParametersForSequence(1).ElementAt(3).Value;
            }
            // CurrentSequence is still 1 during this build.
            var cmd0 = base.GetCommands(x, y, orderFirstSeq, ordKin);

            if (SequencesInUse != 2)
            {
                return cmd0;
            }

            // Switched before the second build so sequence 2's values are used; it stays set
            // afterwards.
            mSecondSequenceCommand = true;
            IntegrationTime.Value = GetParametersForSequence(2).ElementAt(3).Value;
            return cmd0.Concat(base.GetCommands(x, y, orderSecondSeq, ordKin)).ToArray();
        }

        protected override string CommandFilterParameters
        {
            // With the Injectors flag the filter part is the fixed text 1 0, formatted with the
            // invariant culture; otherwise the base text is used.
            get { return MeasType.HasFlag(MeasureTypes.Injectors) ? string.Format(CultureInfo.InvariantCulture, "1 {0}", 0) : base.CommandFilterParameters; }
        }

        protected override string CommandCartridgeParameters
        {
            // A Parameters[0] equal to 0 gives 3 0; any other value gives 1 0.
            get { return Parameters[0] == 0 ? "3 0" : "1 0"; }
        }

        protected override string EmbeddedCommand(int x, int y, bool addCommand)
        {
            // Returns nothing when no sequence is in use, so the element reads below only happen
            // once a count is set.
            if (SequencesInUse == 0 || !addCommand)
            {
                return string.Empty;
            }
            // Volume is element 2 times 1000, truncated to int, e.g. 25.5 gives 25500. Baseline
            // reads appear only for kinetic methods, and the outside option never appears in
            // kinetic process mode.
            return string.Format(" {0} i {1} {2} {3}{4}{5}{6}", // add option o to InjectOutside
                                 // Volume in µL convert to total time in µs
                                 (int)((double)GetParametersForSequence(CurrentSequence).ElementAt(2) * 1e3),
                                 // Speed
                                 GetParametersForSequence(CurrentSequence).ElementAt(1).Value,
                                 // Plunger position
                                 GetParametersForSequence(CurrentSequence).ElementAt(0).Value,
                                 // Baseline reads
                                 IsKinetic ? BaselineReads.Value : 0,
                                 // Option to inject outside
                                 OutsideInjection && ProcessMode != ProcModes.Kinetic ? " o" : string.Empty,
                                 // Shake parameters
                                 ShakeParameters,
                                 // location
                                 StaticMethodsForInjectCommand.RowColStartEndInfo(_lay, x, y)
                )
                ;
        }

        private string ShakeParameters
        {
            // Uses the shaker of the sequence currently being built.
            get { return StaticMethodsForInjectCommand.ShakeParameters(GetAfterInjectShaking(CurrentSequence), _instr, ProcessMode); }
        }

        private int CurrentSequence { get { return !mSecondSequenceCommand ? 1 : 2; } }

        #region IFluidInjection

        /// <summary>Gets the maximum number of possible sequences.</summary>
        public int MaxNrOfSequencesSupported { get { return 2; } }

        /// <summary>Gets or sets the number of Sequences that are in use.</summary>
        public int SequencesInUse
        {
            get { return mSequencesInUse; }
            // Values outside 0 to 2 are ignored and the old count stays.
            set { if (value >= 0 && value <= 2) mSequencesInUse = value; }
        }

        /// <summary>Get the Method parameters for seqnr = 1 or 2.</summary>
        public IEnumerable<MethodParameter> GetParametersForSequence(int seqnr)
        {
            // Numbers beyond the count in use give an empty list, so sequence 2 is empty while one
            // sequence is in use.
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
            // Validates against the maximum of 2, not the count in use, and throws outside it.
            if (seqnr < 1 || seqnr > MaxNrOfSequencesSupported)
            {
                throw new ArgumentException();
            }
            if (seqnr == 1)
            {
                return mAfterInjectShakeFirst;
            }
            return mAfterInjectShakeSecond;
        }

        #endregion IFluidInjection

        public override int ValuesPerWell
        {
            // One value per sequence in use; zero sequences fall back to the base count.
            get { return SequencesInUse > 0 ? SequencesInUse : base.ValuesPerWell; }
        }

        public override float WellTime
        {
            // Adds injector time for the current sequence to the base well time; the sequence is
            // whichever one the last GetCommands left set.
            get { return base.WellTime + StaticMethodsForInjectCommand.CalculateInjectorTime(this, CurrentSequence, 1); }
        }

        private void AfterInjectShakingChanged()
        {
        }
    }
}
