/*
 * Extends a bottom-read tunable fluorescence method with up to two injector sequences. Each
 * sequence has its own parameter list and after-inject shake object, both created in the
 * constructor. GetCommands calls the base command builder once per active sequence and sets
 * mSecondSequenceCommand before each call. That flag lets EmbeddedCommand, DelayParameter,
 * ShakeParameters and WellTime read the parameters of the sequence being built. SequencesInUse,
 * from 0 to 2, controls the inject block, the cartridge string and the values per well; choosing
 * absorbance, or a detect area that makes the method a scan, sets it to 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Apex.Device.Cartridges;
using Apex.Device.Filters;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;

namespace Apex.Device.Methods
{
    public class FiInjectBottomTunableMethodLmb: FiBottomTunableMethodLmb, IFluidInjection
    {
        private bool mSecondSequenceCommand;
        private readonly IEnumerable<MethodParameter> mFirstSequence;
        private readonly IEnumerable<MethodParameter> mSecondSequence;
        private readonly IShake mAfterInjectShakeFirst;
        private readonly IShake mAfterInjectShakeSecond;
        /// <summary>
        /// Starts with one injection sequence active.
        /// </summary>
        private int mSequencesInUse = 1;

        public FiInjectBottomTunableMethodLmb(string name, FluoroNG instr, Cartridge[] dependingCartridges, string methodLabel)
            : base(name, instr, dependingCartridges, methodLabel)
        {
            mFirstSequence = StaticMethodsForInjectCommand.GenerateInjectorParams(NrOfPulses);
            mSecondSequence = StaticMethodsForInjectCommand.GenerateInjectorParams(NrOfPulses);
            BaselineReads = StaticMethodsForInjectCommand.GenerateBaselineParam();
            mAfterInjectShakeFirst = new ShakeMethod(0, instr, AfterInjectShakingChanged);
            mAfterInjectShakeSecond = new ShakeMethod(0, instr, AfterInjectShakingChanged);

            // Turns injection off whenever the detect area changes into a scan.
            _detectArea.AreaChanged += DetectAreaOnAreaChanged;
        }

        public override string[] GetCommands(int x, int y, int ordTempl, int ordKin)
        {
            // Resets the flag so the first base call below reads sequence 1.
            mSecondSequenceCommand = false;
            int readWithExtraCmd, readWithoutExtraCmd;

            // With two sequences and a template order of 1, the first base call gets order 2 and
            // the second gets order 1; in every other case both calls get ordTempl unchanged.
            if (ordTempl == 1 && SequencesInUse == 2)
            {
                readWithExtraCmd = 2;
                readWithoutExtraCmd = 1;
            }
            else
            {
                readWithExtraCmd = readWithoutExtraCmd = ordTempl;
            }

            // Copies element 3 of the sequence list into NrOfPulses before the base call, so the
            // base command sees the value for this sequence.
            if (SequencesInUse > 0)
                NrOfPulses.Value = GetParametersForSequence(1).ElementAt(3).Value;  // Retrieve nr. of pulses for embedded command (This value is zero).

            var firstCmds = base.GetCommands(x, y, readWithExtraCmd, ordKin);

            // With zero or one sequence, only the first command set is returned.
            if (SequencesInUse != 2)
                return firstCmds;

            // Sets the flag before the second base call so that CurrentSequence is 2 while that
            // block is formatted.
            mSecondSequenceCommand = true;
            NrOfPulses.Value = GetParametersForSequence(2).ElementAt(3).Value;  // Retrieve nr. of pulses for embedded command (This value is zero).

            // The result lists the sequence 1 commands first, then the sequence 2 commands.
            return firstCmds.Concat(base.GetCommands(x, y, readWithoutExtraCmd, ordKin)).ToArray();
        }

        public override MeasureTypes MeasType
        {
            get { return base.MeasType; }
            set
            {
                base.MeasType = value;
                // Loading a filter carrier that contains "INJECTOR" turns scanning off.
                if(FilterCarriers.Contains("INJECTOR"))
                    _bCanScan = false;
                if(value == MeasureTypes.Absorbance)
                    SequencesInUse = 0;     // Makes this method unusable for this instrument, as only on cartridge is available. Sorry.
            }
        }

        /// <summary>
        /// Uses the fixed cartridge string "13 3" while injection is active, and the base string
        /// otherwise.
        /// </summary>
        protected override string CommandCartridgeParameters => SequencesInUse == 0 ? base.CommandCartridgeParameters : "13 3";

        protected override string EmbeddedCommand(int x, int y, bool addCommand)
        {
            if (SequencesInUse == 0 || !addCommand)
                return string.Empty;

            // The fields are, in order: the delay, element 1, element 0, the baseline reads (only
            // in kinetic mode, 0 otherwise), an empty slot, the shake parameters, and the
            // row/column start and end info.
            return string.Format(" {0} i {1} {2} {3}{4}{5}{6}", DelayParameter,                                                                       // Nr of extra reads, <0 => default, 0: no extra reads
                                                               GetParametersForSequence(CurrentSequence).ElementAt(1).Value,                            // Will be zero
                                                               GetParametersForSequence(CurrentSequence).ElementAt(0).Value,                            // Pulses
                                                               IsKinetic ? BaselineReads.Value : 0, string.Empty, ShakeParameters,   // Nr of read BEFORE injections, always 0 otherwise..., Not used
                                                               StaticMethodsForInjectCommand.RowColStartEndInfo(_lay, x, y));
        }

        /// <summary>
        /// If element 2 times 1000 is effectively zero, the mode is kinetic and there are no shake
        /// parameters, the result is -1 when element 0 is at most 1 and 0 otherwise. In every other
        /// case it is element 2 times 1000, cut to an int; for example, 0.25 becomes 250.
        /// </summary>
        private int DelayParameter => Math.Abs(((double)GetParametersForSequence(CurrentSequence).ElementAt(2))*1000.0)< double.Epsilon && ProcessMode == ProcModes.Kinetic && String.IsNullOrEmpty(ShakeParameters)
            ? (int)GetParametersForSequence(CurrentSequence).ElementAt(0) <= 1 ? -1 : 0
            : (int)((double)GetParametersForSequence(CurrentSequence).ElementAt(2) * 1000);

        private string ShakeParameters => StaticMethodsForInjectCommand.ShakeParameters(GetAfterInjectShaking(CurrentSequence), _instr, ProcessMode);

        private void DetectAreaOnAreaChanged(object sender, EventArgs eventArgs)
        {
            if (IsScan)
                SequencesInUse = 0;
        }

        /// <summary>
        /// Refers to sequence 2 only while the second block of GetCommands is built. After a
        /// two-sequence build it stays 2 until the next GetCommands call resets it.
        /// </summary>
        private int CurrentSequence => mSecondSequenceCommand ? 2 : 1;

        #region Overrides of DetectMethodBase
        public int MaxNrOfSequencesSupported => 2;
        public int SequencesInUse
        {
            get { return mSequencesInUse; }
            set
            {
                // Values outside 0 to 2 are ignored without error; setting 3, for example, keeps
                // the previous value.
                if (value < 0 || value > 2)
                    return;
                mSequencesInUse = value;
            }
        }
        #endregion

        #region IFluidInjection Members

        public IEnumerable<MethodParameter> GetParametersForSequence(int seqnr)
        {
            // The upper bound is SequencesInUse rather than the supported maximum, so when
            // SequencesInUse is 0 even sequence 1 returns an empty list.
            if(seqnr<1 || seqnr>SequencesInUse)
                return new List<MethodParameter>();     // Not valid, return none.

            return seqnr == 1 ? mFirstSequence : mSecondSequence;
        }

        public bool OutsideInjection { get; set; }

        public MethodParameter BaselineReads { get; private set; }

        public IShake GetAfterInjectShaking(int seqnr)
        {
            // Checked against the supported maximum, not against SequencesInUse, so both shake
            // objects stay reachable while their sequence is inactive. Any other number throws.
            if (seqnr < 1 || seqnr > MaxNrOfSequencesSupported)
                throw new ArgumentException();
            return seqnr == 1 ? mAfterInjectShakeFirst : mAfterInjectShakeSecond;
        }

        #endregion

        #region Overrides of DetectMethodBase

        /// <summary>
        /// Returns one value per active sequence, for example 2 with two sequences; with none it
        /// falls back to the base count.
        /// </summary>
        public override int ValuesPerWell => SequencesInUse > 0 ? SequencesInUse : base.ValuesPerWell;

        /// <summary>
        /// Adds the injector time for whichever sequence CurrentSequence points at when this is
        /// read.
        /// </summary>
        public override float WellTime => base.WellTime + (float)StaticMethodsForInjectCommand.CalculateInjectorTime(this,CurrentSequence,1);
        #endregion

        /// <summary>
        /// Change callback given to both shake objects; it has no body.
        /// </summary>
        private void AfterInjectShakingChanged()
        {
        }
    }
}
